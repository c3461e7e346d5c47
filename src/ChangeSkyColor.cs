/*
 * Fades _Sky with TweenAlpha depending on which side of this trigger the Bus is on. It goes to
 * alpha 1 when the Bus enters from the left or exits on the right, and to 0 in the mirror cases.
 * So crossing left to right ends with the sky shown, and crossing right to left ends with it
 * hidden.
 */
using UnityEngine;

public class ChangeSkyColor : MonoBehaviour {

	public GameObject _Sky;
	// Use this for initialization
	void Start () {
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (other.transform.position.x < transform.position.x){
					TweenAlpha.Begin(_Sky, 1, 1);
				}else{
					TweenAlpha.Begin(_Sky, 1, 0);
				}
			}
		};
		Collider2DEvent.Get (gameObject).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (other.transform.position.x < transform.position.x){
					TweenAlpha.Begin(_Sky, 1, 0);
				}else{
					TweenAlpha.Begin(_Sky, 1, 1);
				}
			}
		};

	}
	

}
