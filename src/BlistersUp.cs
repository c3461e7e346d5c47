/*
 * Lifts the bus while both of its wheels are inside _Trigger. The bus is levelled, stripped of
 * horizontal speed and player control, and pushed upward every physics step until both wheels have
 * left, when control returns. A separate pair of visibility handlers fades a looping bubble sound
 * in or out.
 */
using UnityEngine;

public class BlistersUp : MonoBehaviour {
	public GameObject _Trigger;
	public GameObject _Visible;
	public Animator[] _CloudAnis;
	private Bus m_Bus;
	private bool m_Left;
	private bool m_Right;
	private bool m_Up;
	private float m_UpSpeed = 18;
	private float m_Volume = 0.2f;

	void Start () {
		m_Bus = (App.MgrScene as Mgr_Exp)._Bus;
		
		Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += (go , other) => {
			if(other.CompareTag("LeftWheel"))
			{
				m_Left = true;
			}
			if(other.CompareTag("RightWheel"))
			{
				m_Right = true;
			}
			
			// Fires on whichever wheel enters second. m_Left and m_Right are cleared by the exit
			// handler, not here.
			if(m_Left && m_Right)
			{
				for (int i = 0; i < _CloudAnis.Length; i++) {
					_CloudAnis[i].Play("Idle");
				}
				
				float eulerZ = m_Bus.transform.localRotation.eulerAngles.z;
				// Euler z runs from 0 to 360. Values over 180 become negative so the bus rotates
				// the short way: 350 becomes -10, and a +10 rotation brings it level.
				if(eulerZ > 180f)
				{
					eulerZ -= 360;
				}
				iTween.RotateAdd(m_Bus.gameObject , new Vector3(0 , 0 , -eulerZ) , 0.5f);
				
				m_Bus.GetComponent<Rigidbody2D>().velocity = new Vector2(0 , m_Bus.GetComponent<Rigidbody2D>().velocity.y);
				
				App.MgrTool.YieldMethod(0.1f , () => {
					m_Up = true ;
					m_Bus._ControlState = Bus.ControlState.LostControl;
					m_Bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
					m_Bus._BusState = Bus.BusState.Idle;
					m_Bus.RandomPlayDinoState(false);
					// BusUp then sets the upward velocity to m_UpSpeed once per fixed step.
					InvokeRepeating("BusUp" , 0 , Time.fixedDeltaTime);			
				});
				
			}
		};
		
		Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += (go , other) => {
			if(other.CompareTag("LeftWheel"))
			{
				m_Left = false;
			}
			if(other.CompareTag("RightWheel"))
			{
				m_Right = false;
			}
			
			// m_Up makes the release run only after a lift has started, and only once both wheels
			// are out.
			if(m_Up && !m_Left && !m_Right)
			{
				m_Bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None ;
				(App.MgrScene as Mgr_Exp)._Bus._ControlState = Bus.ControlState.PlayerControl ;
				m_Up = false;
				App.MgrAudio.Play("soft_falling_down" , false ,1, 1);
				
				CancelInvoke("BusUp");
			}
		};
		
		VisibleEvent.Get(_Visible).Event_BecameInvisible += () =>
		{
			InvokeRepeating("SubtractAudio" , 0 , Time.fixedDeltaTime);
			// Each handler stops the opposite ramp, so only one ramp runs at a time.
			CancelInvoke("AddAudio");
		};
		
		VisibleEvent.Get(_Visible).Event_BecameVisible += () =>
		{
			InvokeRepeating("AddAudio" , 0 , Time.fixedDeltaTime);
			CancelInvoke("SubtractAudio");
		};
	}
	void BusUp()
	{
		m_Bus.GetComponent<Rigidbody2D>().velocity = new Vector2(0 , m_UpSpeed);
	}
	
	void AddAudio()
	{
		// The volume applied is the value before this step. Starting from 0.2, it reaches 1 after
		// about 16 steps and is then held there.
		App.MgrAudio.Play("water-bubble_loop" , true , 1 , 1).volume = m_Volume;

		m_Volume += 0.05f;
		
		if(m_Volume >= 1)
		{
			m_Volume = 1;
		}
	}
	void SubtractAudio()
	{
		App.MgrAudio.Play("water-bubble_loop" , true , 1 , 1).volume = m_Volume;

		m_Volume -= 0.05f;
		
		if(m_Volume <= 0)
		{
			m_Volume = 0;
		}	
	}
}
