/*
 * Damps the bus on both axes while it stays inside, applying minus velocity times _LimitVelocity
 * times mass on every physics step.
 */
using UnityEngine;

public class LimitVelocity : MonoBehaviour {
	public float _LimitVelocity = 0.4f;

	void Start(){
		Collider2DEvent.Get (gameObject).Event_TriggerStay2D += (go, other) => {
			if(other.CompareTag("Bus")){
				Vector2 forceLimit = -other.GetComponent<Rigidbody2D>().velocity*_LimitVelocity*other.GetComponent<Rigidbody2D>().mass;
				other.GetComponent<Rigidbody2D>().AddForce(forceLimit);
			}
		};
	}
}
