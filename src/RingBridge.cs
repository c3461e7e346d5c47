/*
 * Runs a loop-the-loop ring. A center trigger swings the _Gan arm between two positions. Side
 * triggers put the bus under system control with stiff suspension, while AccDriver pushes it
 * around the ring in the direction stored in m_Dir. Exit handlers give control back to the player
 * and pick a drive state from the current touch. One second after Start, the bus stops colliding
 * with the ring and with every collider under _Gan.
 */
using UnityEngine;

public class RingBridge : MonoBehaviour 
{
	public GameObject _Gan;
	
	public GameObject _Center;
	
	public GameObject _Left;
	
	public GameObject _Right;
	
	public GameObject _Ring;
	
	public int _AddForce = 50;
	
	private Bus bus;
	
	private bool m_Right = true;
	
	private int m_Dir = 1;

    void Start()
    {
		bus =  (App.MgrScene as Mgr_Exp)._Bus;

		Collider2DEvent.Get(_Center).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            // m_Right flips only one second later, so on a single entry only one of the two
            // branches runs, because the second check still sees the old value.
            if (other.CompareTag("Bus") && m_Right)
            {
				bus.RandomPlayDinoState(true);
				
				// Each swing rotates by 121.6 degrees over half a second, and the opposite branch
				// rotates back by the same amount.
				iTween.RotateAdd(_Gan, new Vector3(0,0,115f + 6.6f), 0.5f);
				
				App.MgrTool.YieldMethod(1f, delegate {
					m_Right = false;
				});
            }
			
			if (other.CompareTag("Bus") && !m_Right)
            {
				bus.RandomPlayDinoState(true);
				
				iTween.RotateAdd(_Gan, new Vector3(0,0,-115f - 6.6f), 0.5f);
				
				App.MgrTool.YieldMethod(1f, delegate {
					m_Right = true;
				});
            }
        };
		
		Collider2DEvent.Get(_Left).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus"))
            {
                // Entry from the left counts only while the bus moves right (positive x velocity)
                // and sets m_Dir to -1. The right trigger mirrors this with negative velocity and
                // m_Dir 1.
                if (bus.transform.GetComponent<Rigidbody2D>().velocity.x > 0)
                {
                    bus._ControlState = Bus.ControlState.SystemControl;
                    bus._BusState = Bus.BusState.RingBridge;

                    bus.Weightlessness(0.1f, 0.05f, 0);

                    JointSuspension2D js = new JointSuspension2D();
                    js.frequency = 7;
                    js.dampingRatio = 0.7f;
                    js.angle = 90;

                    bus.SettingJointSus(js);
					
					m_Dir = -1;
					
					App.MgrTool.YieldMethod(1, delegate {
						App.MgrAudio.MultPlay("big_circle");
					});
					
					// AccDriver repeats at the fixed timestep interval until an exit handler
					// cancels it.
					InvokeRepeating("AccDriver",0,Time.fixedDeltaTime);
                }
            }
        };
		
		Collider2DEvent.Get(_Right).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
		{
			if (other.CompareTag("Bus"))
			{
				if (bus.transform.GetComponent<Rigidbody2D>().velocity.x < 0)
				{
					bus._ControlState = Bus.ControlState.SystemControl;

					bus._BusState = Bus.BusState.RingBridge;
				
					bus.Weightlessness(0.1f, 0.05f, 0);
				
					JointSuspension2D js = new JointSuspension2D();
					js.frequency = 7;
					js.dampingRatio = 0.7f;
					js.angle = 90;

					bus.SettingJointSus(js);
					
					m_Dir = 1;
					
					App.MgrTool.YieldMethod(1, delegate {
						App.MgrAudio.MultPlay("big_circle");
					});

					InvokeRepeating("AccDriver", 0, Time.fixedDeltaTime);
				}
			}
		};
		
		Collider2DEvent.Get(_Left).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus"))
            {
                // Control is restored only when the bus leaves this trigger moving left, the
                // reverse of the direction checked on entering it; the right trigger mirrors this.
                if (bus.transform.GetComponent<Rigidbody2D>().velocity.x < 0)
                {
                    bus.RestoreDefult();

                    bus.RestoreJointSus();

                    bus._ControlState = Bus.ControlState.PlayerControl;
					
					TouchNum(bus);
					
					CancelInvoke("AccDriver");
                }
            }
        };
		
		Collider2DEvent.Get(_Right).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
		{
			if (other.CompareTag("Bus"))
			{
				if (bus.transform.GetComponent<Rigidbody2D>().velocity.x > 0)
				{
					bus.RestoreDefult();

					bus.RestoreJointSus();

					bus._ControlState = Bus.ControlState.PlayerControl;
					
					TouchNum(bus);
					
					CancelInvoke("AccDriver");
				}
			}
		};
		
		// GetComponentsInChildren also returns a collider on _Gan itself, so the arm's own
		// collider is ignored along with its children's.
		App.MgrTool.YieldMethod(1, delegate	{
			
			Physics2D.IgnoreCollision(bus.gameObject.GetComponent<Collider2D>(), _Ring.GetComponent<Collider2D>());
			
			foreach(Collider2D c in _Gan.GetComponentsInChildren<Collider2D>())
			{
				Physics2D.IgnoreCollision(bus.gameObject.GetComponent<Collider2D>(), c);
			}
		});
    }
	
	/// <summary>
	/// Picks the drive state from the first touch. On a 1080-pixel-wide screen, a touch at x 700 is
	/// past 540 and gives Forword, a touch at 300 gives Back, and no touch gives Idle.
	/// </summary>
	void TouchNum(Bus bus)
	{
		if (FingerGestures.Touches.Count > 0)
		{
			if (FingerGestures.Touches[0].Position.x > Screen.width * 0.5f)
			{
				bus._BusState = Bus.BusState.Forword;
			}
			else
			{
				bus._BusState = Bus.BusState.Back;
			}
		}
		else
		{
			bus._BusState = Bus.BusState.Idle;
		}
	}
	
	void AccDriver()
	{
		// The push along the bus's local down axis is applied on every call; only the AccRing step
		// is skipped once speed exceeds 20.
		bus.GetComponent<Rigidbody2D>().AddRelativeForce(-Vector2.up * 300,ForceMode2D.Force);
		
		if (bus.GetComponent<Rigidbody2D>().velocity.magnitude > 20)
		{
			return;
		}
		
		bus.AccRing(m_Dir);
	}
}
