/*
 * Sets the main camera's Rain emission to zero, or back to its starting rate, as a Bus crosses
 * this trigger. With Left, crossing left to right zeroes the emission on both entry and exit, and
 * crossing right to left restores it. Right is the mirror.
 */
using UnityEngine;

public class RainStop : MonoBehaviour {
	public enum Dir{
		Left,
		Right,
	}
	public Dir _Dir;
	private ParticleSystem m_RainPs;
	private float m_EmissionRate;
	// Use this for initialization
	void Start () {
		// This requires a child named Rain under Camera.main at Start.
		m_RainPs =   Camera.main.transform.Find("Rain").GetComponent<ParticleSystem>();
		// The rate is captured once here, so every restore returns to the rate the Rain had at
		// Start.
		m_EmissionRate = m_RainPs.emissionRate;
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				// A negative dirNum means the Bus is left of this trigger, and a positive one
				// means it is right of it.
				float dirNum = other.transform.position.x - transform.position.x;
				switch (_Dir) {
				case Dir.Left:
					if (dirNum < 0){
						if (m_RainPs){
							m_RainPs.emissionRate =0;
						}
					}else{
						if (m_RainPs){
							m_RainPs.emissionRate =m_EmissionRate;
						}
					}
					break;
				case Dir.Right:
					if (dirNum > 0){
						if (m_RainPs){
							m_RainPs.emissionRate =0;
						}
					}else{
						if (m_RainPs){
							m_RainPs.emissionRate =m_EmissionRate;
						}
					}
					break;
				default:
					break;
				}
			
			}
		};
		Collider2DEvent.Get (gameObject).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				float dirNum = other.transform.position.x - transform.position.x;
				switch (_Dir) {
				case Dir.Left:
					if (dirNum > 0){
						if (m_RainPs){
							m_RainPs.emissionRate =0;
						}
					}else{
						if (m_RainPs){
							m_RainPs.emissionRate =m_EmissionRate;
						}
					}
					break;
				case Dir.Right:
					if (dirNum < 0){
						if (m_RainPs){
							m_RainPs.emissionRate =0;
						}
					}else{
						if (m_RainPs){
							m_RainPs.emissionRate =m_EmissionRate;
						}
					}
					break;
				default:
					break;
				}

			}
		};
	}
	

}
