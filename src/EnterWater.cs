/*
 * Switches the linked Water into Animation mode with its collider off when a Bus-tagged collider
 * enters this trigger from the side chosen by _TriggerDir. It switches the Water back into
 * Interaction mode with its collider on when the Bus leaves on that same side.
 */
using UnityEngine;
public class EnterWater : MonoBehaviour {
	public enum EnterDir{
		Left,
		Right
	}

	public EnterDir _TriggerDir;
	public Water _Water;

	void Start () {
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			// Left counts only a Bus whose x is less than this object's, and Right only one whose
			// x is greater. A Bus on the other side changes nothing.
			if (_TriggerDir == EnterDir.Left){
				if (other.CompareTag("Bus")){
					if (other.transform.position.x < transform.position.x){
						if (_Water){
							_Water._Type = Water.Type.Animation;
							_Water.GetComponent<Collider2D>().enabled = false;
						}
					}
				}
			}else if (_TriggerDir == EnterDir.Right){
				if (other.CompareTag("Bus")){
					if (other.transform.position.x > transform.position.x){
						if (_Water){
							_Water._Type = Water.Type.Animation;
							_Water.GetComponent<Collider2D>().enabled = false;
						}
					}
				}

			}
			
		};

		// Exits use the same side test. A Bus that passes through and leaves on the far side
		// leaves the Water in Animation mode.
		Collider2DEvent.Get (gameObject).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (_TriggerDir == EnterDir.Left){
				if (other.CompareTag("Bus")){
					if (other.transform.position.x < transform.position.x){
						if (_Water){
							_Water._Type = Water.Type.Interaction;
							_Water.GetComponent<Collider2D>().enabled = true;
						}
					}
				}
			}else if (_TriggerDir == EnterDir.Right){
				if (other.CompareTag("Bus")){
					if (other.transform.position.x > transform.position.x){
						if (_Water){
							_Water._Type = Water.Type.Interaction;
							_Water.GetComponent<Collider2D>().enabled = true;
						}
					}
				}
			}
		};
	}
	

}
