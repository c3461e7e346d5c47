/*
 * Plays impact sounds for this wheel based on what it hits: hard landings on Land, obstacles hit
 * while moving sideways faster than 2, and AD objects hit with relative speed above 6. Qualifying
 * landings also call the bus's RandomPlayDinoState with false.
 */
using UnityEngine;

public class WheelsHitAudo : MonoBehaviour 
{
    private float m_LastLandTime;

    private Bus m_Bus;

    void Start()
    {
        Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate(GameObject go, Collision2D hit)
        {
            if (hit.transform.CompareTag("Land"))
            {
                // Both conditions are needed: relative speed above 10, and more than one second
                // since the wheel last landed with a sound or left Land. Leaving at 3.0 s and
                // landing at 3.6 s plays nothing.
                if (hit.relativeVelocity.magnitude > 10 && Time.time - m_LastLandTime > 1)
                {
                    App.MgrAudio.MultPlay("car_falldown_hit");

                    m_LastLandTime = Time.time;

                    m_Bus = (App.MgrScene as Mgr_Exp)._Bus;

                    m_Bus.RandomPlayDinoState(false);
                }
            }

            if (hit.transform.CompareTag("Obs"))
            {
                if (gameObject.GetComponent<Rigidbody2D>().velocity.x > 2 || gameObject.GetComponent<Rigidbody2D>().velocity.x < -2)
                {
                    App.MgrAudio.MultPlay("car_falldown_hit");
                }
            }

			if (hit.transform.CompareTag("AD"))
			{
                if(hit.relativeVelocity.magnitude > 6)
                {
				    App.MgrAudio.MultPlay("cartoon_squash_hit");
                }
			}
		};

        Collider2DEvent.Get(gameObject).Event_ColliderExit2D += delegate(GameObject go, Collision2D other)
        {
            if (other.transform.CompareTag("Land"))
            {
                m_LastLandTime = Time.time;
            }
        };
    }
}
