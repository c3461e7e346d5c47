/*
 * A car that knocks the bus. Entering _AddTrigger takes control of the bus and surprises the
 * dinos. Through FixedUpdate, it launches the bus at _Vectory for 0.5 seconds while this car
 * drives left at 10 units per second. After 3 seconds, control returns to the player. The car
 * destroys itself once its body leaves the view.
 */
using UnityEngine;

public class HitCar : MonoBehaviour
{
	public bool _Move;
	public Vector2 _Vectory = new Vector2 (30, 3);

	public GameObject _AddTrigger;
	public GameObject _HitCarBody;
	public GameObject[] _Wheels;

	private Transform m_Transform;
	private Bus m_Bus;
	private bool m_isFly;

	void Start ()
	{
		m_Transform = transform;
		m_Bus = (App.MgrScene as Mgr_Exp)._Bus;

		// Only a car that is moving is destroyed on going invisible, so one still waiting off
		// screen stays.
		VisibleEvent.Get (_HitCarBody).Event_BecameInvisible += () => {
			if (_Move) {
				Collider2DEvent.Get (_AddTrigger).Event_TriggerEnter2D = null;
				_Move = false;
				Destroy (gameObject);
			}
		};

		Collider2DEvent.Get (_AddTrigger).Event_TriggerEnter2D += (go, other) => {
			if (other.CompareTag ("Bus")) {
				m_isFly = true;
				_Move = true;
				m_Bus._ControlState = Bus.ControlState.SystemControl;
				m_Bus._BusState = Bus.BusState.Forword;

				for(int i = 0; i < m_Bus._Seats.Length; i++){
					if (m_Bus._Seats [i]._DinoID != -1) {
						m_Bus._Seats [i]._Dino._DinoState = Dino.DinoState.Suprise;	
					}
				}

				App.MgrTool.YieldMethod (0.5f, () => {
					m_isFly = false;
				});

				App.MgrTool.YieldMethod (3, () => {
					m_Bus.GetComponent<Rigidbody2D> ().angularDrag = 0.05f;
					m_Bus._ControlState = Bus.ControlState.PlayerControl;
					m_Bus.CheckBusState ();
				});
			}
		};
	}

	void FixedUpdate ()
	{
		if (_Move) {
			m_Transform.GetComponent<Rigidbody2D> ().isKinematic = false;
			m_Transform.GetComponent<Rigidbody2D> ().velocity = new Vector2(-10, m_Transform.GetComponent<Rigidbody2D> ().velocity.y);
		}
		if (m_isFly) {
				m_Bus.GetComponent<Rigidbody2D> ().velocity = _Vectory;
		}
	}
}
