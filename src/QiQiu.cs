/*
 * Controls one balloon. When the bus touches _QiQiu, the balloon either drops free (roughly 30% of
 * the time) or is attached to the bus's _QiQiuPos. The first attached balloon starts the bus lift
 * and surprises the seated dinos. A click, or a BalloomExplosion call from ExitBalloonArea, plays
 * the burst clip, frees the balloon from its hinge and parent, and hides _QiQiu 2 s later.
 */
using UnityEngine;

public class QiQiu : MonoBehaviour {

    Mgr_Exp m_Exp;
    public GameObject _QiQiu;
    public Animator _QiQiuAni;
    HingeJoint2D m_HingeJoint2D;

	// Use this for initialization
	void Start ()
    {
        m_Exp = App.MgrScene as Mgr_Exp;
        m_HingeJoint2D = GetComponent<HingeJoint2D>();
        // The animator stays off so the burst clip can't start until a click or explosion enables
        // it.
        _QiQiuAni.enabled = false;
        Collider2DEvent.Get(_QiQiu).Event_TriggerEnter2D += (go, other) =>
        {
            if (other.CompareTag("Bus"))
            {

                App.MgrAudio.MultPlay("balloon_fly");
                if (Random.value > 0.7f)
                {
                    // Making the body dynamic hands this balloon to physics instead of attaching
                    // it to the bus.
                    transform.GetComponent<Rigidbody2D>().isKinematic = false;
                }else
                {
                    // The balloon is reparented first so that tweening its local position to zero
                    // slides it onto the anchor over 1 s.
                    transform.parent = m_Exp._Bus._QiQiuPos;
                    TweenPosition.Begin(gameObject, 1, Vector3.zero);
                    // Only the balloon that finds _LiftUp false lifts the bus; later ones just
                    // join the anchor. ExitBalloonArea clears the flag again.
                    if (!m_Exp._LiftUp)
                    {
                        m_Exp._LiftUp = true;
                        Bus bus =  m_Exp._Bus;
                        bus.BusLiftUp();
                        for (int i = 0; i < bus._Seats.Length; i++)
                        {
                            if (bus._Seats[i]._DinoID != -1)
                            {
                                bus._Seats[i]._Dino._DinoState = Dino.DinoState.Suprise;
                            }
                        }
                        App.MgrTool.YieldMethod(2f, () =>
                        {
                            bus.CheckBusState();
                        });
                    }                  
                }
                // Nulling the event makes each balloon react to the bus once.
                Collider2DEvent.Get(_QiQiu).Event_TriggerEnter2D = null;
            }
        };

        UIEventListener.Get(_QiQiu).onClick += (go) =>
          {
              _QiQiuAni.enabled = true;
              _QiQiuAni.Play("Balloom 1");
              // The hinge is disabled before the body goes dynamic and is unparented, so the
              // balloon falls freely.
              m_HingeJoint2D.enabled = false;              
              gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
              gameObject.transform.parent = null;
              App.MgrAudio.MultPlay("balloon_fly");
              App.MgrTool.YieldMethod(2f, () =>
              {
                  _QiQiu.SetActive(false);
              });
              UIEventListener.Get(_QiQiu).onClick = null;
          };
    }
    
    public void BalloomExplosion()
    {
        // A random delay of 0.1 to 0.5 s makes balloons burst at different moments when
        // ExitBalloonArea triggers them all in one loop.
        float randomTime = Random.Range(0.1f, 0.5f);
        App.MgrTool.YieldMethod(randomTime, () =>
         {
             _QiQiuAni.enabled = true;
             _QiQiuAni.Play("Balloom 1");
             App.MgrAudio.MultPlay("ballon_break");
             // Freezing rotation keeps the falling balloon upright.
             gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
             m_HingeJoint2D.enabled = false;
             gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
             gameObject.transform.parent = null;
             App.MgrTool.YieldMethod(2f, () =>
             {
                 _QiQiu.SetActive(false);
             });
         });  

        // Clicks are cleared immediately, not after the delay, so the balloon can't be clicked
        // while it waits to burst.
        UIEventListener.Get(_QiQiu).onClick = null;

    }

}
