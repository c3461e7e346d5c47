/*
 * The first click sets the ship Driving, plays a sound and flag animation, and clears the click
 * handler. The YieldMethod callback then disables TweenPosition and sets m_Move, so FixedUpdate
 * moves the ship right until a Stop-tagged trigger halts it and disables its collider.
 */
using UnityEngine;

public class OnClickShip : MonoBehaviour {

	public enum ShipState{
		Idle,
		Driving
	}
	public Animator _ShipFalg;

	private ShipState m_ShipState;
	private Transform m_transform;
	private TweenPosition m_Tp;
	private bool m_Move;
	// Use this for initialization
	void Start () {
		m_transform = transform;
		m_Tp = GetComponent<TweenPosition> ();
		UIEventListener.Get (gameObject).onClick += (GameObject go) => {
			if (m_ShipState == ShipState.Idle){
				m_ShipState = ShipState.Driving;
				App.MgrAudio.Play("parachute-open",false,1,1);
				_ShipFalg.Play("Ship_FlagOpen_2");
				App.MgrTool.YieldMethod(0.6f,()=>{
					m_Tp.enabled = false;
					m_Move = true;
				});
				UIEventListener.Get (gameObject).onClick = null;

			}
		};
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Stop")){
				m_Move = false;
				_ShipFalg.Play("Ship_FlagClose");
				gameObject.GetComponent<Collider2D>().enabled = false;
			}
		};

	}
	void FixedUpdate(){
		if (m_Move){
			// Translate uses local space by default. At 10 units per second, a 0.02 step moves the
			// ship 0.2 per tick.
			m_transform.Translate(Vector3.right * Time.fixedDeltaTime *10);
		}
	}

}
