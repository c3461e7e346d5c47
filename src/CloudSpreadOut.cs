/*
 * Runs a bouncy cloud. When both wheels touch it, the landing collider turns into a trigger, the
 * bus gets a soft suspension and a weightless phase, and the cloud animates. When the bus leaves
 * the landing collider above the cloud, the collider turns solid again, wheel gravity is raised
 * and the riders are startled. When a wheel then lands on top, player control comes back. m_Open
 * and m_Across keep these steps in order.
 */
using UnityEngine;

public class CloudSpreadOut : MonoBehaviour {
	public Collider2D _CloudLandCo ;
	public Animator _CloudAni;
	public Animator _CenterCloudAni;
	public ParticleSystem _PS;
	private bool m_isLeft;
	private bool m_isRight;
	private bool m_Across;
	private bool m_Open = true;

	void Start () {
		Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go , other) =>
		{
			if(other.CompareTag("LeftWheel"))
			{
				m_isLeft = true ;
			}
			if(other.CompareTag("RightWheel"))
			{
				m_isRight = true ;
			}
			
			if(m_isLeft && m_isRight)
			{
				// As a trigger, the landing collider lets the bus pass through it.
				_CloudLandCo.isTrigger = true ;
				_CloudAni.Play("Cloud1");
				App.MgrAudio.MultPlay("slider_1" , 1 , 1);
				// Cleared at once, so this fires again only after both wheels re-enter.
				m_isLeft = false;
				m_isRight = false;
				JointSuspension2D suspension ;
				suspension = new JointSuspension2D();
				suspension.frequency = 10 ;
				suspension.dampingRatio = 0.7f ;
				suspension.angle = 90 ;
				
				Bus bus = (App.MgrScene as Mgr_Exp)._Bus;
				bus.SettingJointSus(suspension);
				// RestoreDefult and RestoreJointSus undo both the weightless phase and the
				// suspension 1.6 s later.
				bus.Weightlessness(2 , 0.5f , 2);
				
				App.MgrTool.YieldMethod(1.6f , () => {
					bus.RestoreDefult();
					bus.RestoreJointSus();	
				});
				
				App.MgrTool.YieldMethod(1 , () => {
					m_Open = true;
				});
			}
		};
		
		Collider2DEvent.Get(gameObject).Event_TriggerExit2D += (go , other) =>
		{
			if(other.CompareTag("LeftWheel"))
			{
				m_isLeft = false ;
			}
			if(other.CompareTag("RightWheel"))
			{
				m_isRight = false ;
			}
		};
		
		Collider2DEvent.Get(_CloudLandCo.gameObject).Event_TriggerExit2D += (go , other) =>
		{
			if(other.CompareTag("Bus"))
			{
				float offsetY = other.transform.position.y - this.gameObject.transform.position.y;

				// offsetY > 0 means the bus is above the cloud's centre. m_Open is cleared inside
				// the delayed call, so this runs once until the wheel trigger sets it again 1 s
				// after a bounce.
				if(offsetY > 0 && m_Open)
				{
					App.MgrTool.YieldMethod(0.5f , () => {
						_CloudLandCo.isTrigger = false;

						m_Across = true ;
						
						Bus bus = (App.MgrScene as Mgr_Exp)._Bus;
						
						bus._BusState = Bus.BusState.Idle ;
						bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
						bus.RestoreJointSus();
						
						for (int i = 0; i < bus._Wheels.Length; i++) {
							bus._Wheels[i].GetComponent<Rigidbody2D>().gravityScale = 3;
						}
						
						for (int i = 0; i < bus._Seats.Length; i++) {
							if(bus._Seats[i]._DinoID != -1)
							{
								bus._Seats[i]._Dino._DinoState = Dino.DinoState.Suprise;
							}
						}
						
						m_Open = false;
					});
					
				}
			}
		};
		
		Collider2DEvent.Get(_CloudLandCo.gameObject).Event_TriggerEnter2D += (go , other) =>
		{
			if(other.CompareTag("Bus"))
			{
				float offsetY = other.transform.position.y - this.gameObject.transform.position.y;
				// Only an entry from below plays the centre cloud effect and the particles.
				if(offsetY < 0)
				{
					_CenterCloudAni.Play("Cloud2");
					App.MgrAudio.MultPlay("slider_1" , 1 , 1); 
					_PS.Play();
					// Stops the particles after their duration.
					App.MgrTool.YieldMethod(_PS.duration , () => {
						_PS.Stop();
					});
				}
			}
		};
		
		Collider2DEvent.Get(_CloudLandCo.gameObject).Event_ColliderEnter2D += (go , other) =>
		{
			if(other.transform.CompareTag("LeftWheel") || other.transform.CompareTag("RightWheel"))
			{
				// m_Across is set only after the bus has left the landing collider above the
				// cloud, and it is cleared on the first wheel landing from above. This hands
				// control back once per pass.
				if(m_Across)
				{
					float offsetY = other.transform.position.y - this.gameObject.transform.position.y;
					
					if(offsetY > 0)
					{
						m_Across = false;
						Bus bus = (App.MgrScene as Mgr_Exp)._Bus;
						bus._ControlState = Bus.ControlState.PlayerControl;
					}
				}
			}
		};
	}
}
