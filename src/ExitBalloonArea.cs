/*
 * When the bus enters this trigger while the scene is lifted, it bursts every QiQiu under the
 * bus's balloon anchor and clears _LiftUp. It also gives the bus's _Up body a negative gravity
 * scale and then deactivates that body.
 */
using UnityEngine;

public class ExitBalloonArea : MonoBehaviour {

    void Start()
    {
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go, other) =>
        {
            if (other.CompareTag("Bus"))
            {
                var bus = (App.MgrScene as Mgr_Exp)._Bus;
                // If the bus crosses without balloons, _LiftUp is false and nothing changes.
                if ((App.MgrScene as Mgr_Exp)._LiftUp)
                {
                    // The childCount check skips the component search when no balloon is attached.
                    if (bus._QiQiuPos.childCount != 0)
                    {
                        var QiQius = bus._QiQiuPos.GetComponentsInChildren<QiQiu>();
                        foreach (var item in QiQius)
                        {
                            item.BalloomExplosion();
                        }
                    }
        
                    ( App.MgrScene as Mgr_Exp)._LiftUp = false;
                    bus._Up.gravityScale = -1;
                    bus._Up.gameObject.SetActive(false);
                }
            }
        };


    }

}
