/*
 * Gives the bus a one-off speed boost while both of its wheels are inside a trigger collider. Stay
 * events set a flag for each wheel tag and exit events clear it. Once both flags are set while the
 * bus drives forward, the boost fires and the trigger switches off for two seconds.
 */
using UnityEngine;

public class AddVectory : MonoBehaviour 
{
	public GameObject _Trigger;

    public int _AddForce = 4;

    private bool m_isLeft;

    private bool m_isRight;

    private Bus m_Bus;

    private Collider2D m_Collider;

    void Start()
    {
        m_Collider = _Trigger.GetComponent<Collider2D>();
        
		m_Bus = (App.MgrScene as Mgr_Exp)._Bus;
        
		Collider2DEvent.Get(_Trigger).Event_TriggerStay2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("LeftWheel"))
            {
                m_isLeft = true;
            }

            if (other.CompareTag("RightWheel"))
            {
                m_isRight = true;
            }

            // Both wheels must be inside at the same time and the bus must be in the Forword
            // state; with the default _AddForce of 4, AccForce receives 4.
            if (m_isRight && m_isLeft && m_Bus._BusState == Bus.BusState.Forword)
            {
                m_Bus.AccForce(_AddForce);

                App.MgrAudio.Play("engine_rev");
				
				m_isLeft = false;
				
				m_isRight = false;
				
				// Disabling the collider stops further stay events, so the boost cannot repeat on
				// every physics step while the wheels stay inside.
				m_Collider.enabled = false;

                m_Bus.RandomPlayDinoState(true);

                // After two seconds the flags are cleared again and the trigger is re-enabled,
                // which re-arms the boost.
                App.MgrTool.YieldMethod(2, delegate
                {
                    m_isLeft = false;

                    m_isRight = false;

                    m_Collider.enabled = true;
                });
            }
        };
		
		Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("LeftWheel"))
            {
                m_isLeft = false;
            }

            if (other.CompareTag("RightWheel"))
            {
                m_isRight = false;
            }
        };
    }
}
