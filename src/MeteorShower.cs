/*
 * Fires shooting stars while the bus is inside this trigger. On entry it picks a push direction
 * from the side the bus is on and starts calling ShootingStar every 0.5 s; on exit it cancels the
 * calls. Each call either reuses the first star in _StarLists whose m_isRestore is true, or
 * instantiates a new one from _StarPre. It then places the star at a random local x and pushes it
 * sideways with an impulse. m_isReturn links calls: after a reuse, the next call that finds
 * nothing to reuse returns without spawning.
 */
using UnityEngine;
using System.Collections.Generic;
public class MeteorShower : MonoBehaviour
{
    public GameObject _StarPre;
    List<ShootStar> _StarLists = new List<ShootStar>();

    bool m_isReturn;
    bool m_Left = true;
    void Start()
    {
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go, other) =>
        {
            if (other.CompareTag("Bus"))
            {
                // If the bus is right of the area's centre (offset > 0), stars are pushed right.
                // An offset of exactly 0 counts as left.
                float offset = other.transform.position.x - transform.position.x;
                if (offset>0)
                {
                    m_Left = false;
                }else
                {
                    m_Left = true;
                }

                // The delay 0 fires the first star immediately, then one every 0.5 s.
                InvokeRepeating("ShootingStar", 0, 0.5f);
            }
        };



        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += (go, other) =>
        {
            if (other.CompareTag("Bus"))
            {

                // CancelInvoke stops every pending ShootingStar repeat on this component.
                CancelInvoke("ShootingStar");
            }
        };
    }

    void ShootingStar()
    {
        if (_StarLists.Count > 0)
        {
            for (int i = 0; i < _StarLists.Count; i++)
            {
                if (_StarLists[i].m_isRestore)
                {
                    // The int overload of Random.Range excludes the maximum, so x falls in -25..25
                    // and the impulse in 2..4.
                    int randX12 = Random.Range(-25, 26);
                    int randForce = Random.Range(2, 5);
                    _StarLists[i].Restore();
                    _StarLists[i].transform.localPosition = new Vector3(randX12, 0, 0);

                    if (m_Left)
                    {
                        _StarLists[i].GetComponent<Rigidbody2D>().AddForce(-Vector2.right * randForce, ForceMode2D.Impulse);
                    }else
                    {
                        _StarLists[i].GetComponent<Rigidbody2D>().AddForce(Vector2.right * randForce, ForceMode2D.Impulse);
                    }

                    m_isReturn = true;
                    // Returning here reuses at most one star per call.
                    return;
                }
            }
        }
        // This flag makes a reuse followed by a call with no free star skip one spawn.
        if (m_isReturn)
        {
            m_isReturn = false;
            return;
        }
        // The pool grows by one each time no star is free. This class never removes entries from
        // _StarLists.
        GameObject go = Instantiate(_StarPre);
        _StarLists.Add(go.GetComponent<ShootStar>());
        go.transform.parent = transform;

        int randX = Random.Range(-25, 26);
        int randForc = Random.Range(2, 5);

        App.MgrTool.YieldMethod(0.5f, () =>
       {
           // Random.value > 0.5 gives roughly even odds of playing the whoosh 0.5 s after
           // spawning.
           if (Random.value>0.5f)
           {
               App.MgrAudio.MultPlay("whoosh-slide-swing-sweep");
           }
       });

        go.transform.localPosition = new Vector3(randX, 0, 0);
        if (m_Left)
        {
            go.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * randForc, ForceMode2D.Impulse);
        }
        else
        {
            go.GetComponent<Rigidbody2D>().AddForce(Vector2.right * randForc, ForceMode2D.Impulse);
        }
    }

}
