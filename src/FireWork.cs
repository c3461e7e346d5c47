/*
 * Shows _FireWork and plays a random firework sound when a Bus enters. m_Open blocks repeats until
 * the YieldMethod callback (3.5) hides it again. With Sea placement, this object's TweenPosition
 * runs only while the object is visible.
 */
using UnityEngine;

public class FireWork : MonoBehaviour {

	public enum PosInfo{
		Land,
		Sea
	}

	public PosInfo _Pos = PosInfo.Sea;
	public GameObject _FireWork;

	private TweenPosition m_TP;
	private bool m_Open = true;

	// Use this for initialization
	void Start () {
		_FireWork.SetActive (false);
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (m_Open){
					App.MgrAudio.RandomPlay(new string[]{"fireworks_1","fireworks_2","fireworks_3"}, false);
					_FireWork.SetActive(true);
					m_Open = false;
					App.MgrTool.YieldMethod(3.5f,()=>{
						_FireWork.SetActive(false);
						m_Open = true;
					});
				}
			}

		};
		// Land placement never fetches or toggles a TweenPosition.
		if (_Pos == PosInfo.Sea) {
			m_TP = this.GetComponent<TweenPosition> ();
			VisibleEvent.Get (gameObject).Event_BecameInvisible += () => {
				m_TP.enabled = false;
			};
			VisibleEvent.Get (gameObject).Event_BecameVisible += () => {
				m_TP.enabled = true;
			};
		}

	}
	

}
