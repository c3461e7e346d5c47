/*
 * Makes a row of gravel pieces crumble one after another the first time a left wheel enters
 * _Trigger. A coroutine walks _Gravels 0.3 s apart. Each piece shows its first child and jitters
 * through four short position tweens. It then becomes a falling trigger body, fades from one
 * second, and is destroyed two seconds after release. m_CrackParity is shared across pieces so the
 * crack sound alternates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GravelBridge : MonoBehaviour
{
    public GameObject[] _Gravels;
    public GameObject _Trigger;
    private int m_CrackParity = 0;

	void Start ()
    {
        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("LeftWheel") == true)
            {
                StartCoroutine(IE_GravelDrop());
                // Clearing the whole handler makes the collapse run only once, even if wheels
                // enter again.
                Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D = null;
            }
        };


    }

    IEnumerator IE_GravelDrop()
    {
       for(int i = 0; i < _Gravels.Length; i++)
        {
            Gravel(_Gravels[i]);

            yield return new WaitForSeconds(0.3f);


        }
    }

    void Gravel(GameObject g)
    {
        g.transform.GetChild(0).gameObject.SetActive(true);
        // Each tween starts from the position at the moment it runs, so the offsets add up: +0.08,
        // -0.15, +0.1, -0.08 in x and a total drop of 0.18 in y.
        TweenPosition.Begin(g, 0.05f, new Vector3(g.transform.localPosition.x+0.08f, g.transform.localPosition.y-0.02f,g.transform.localPosition.z));
       App.MgrTool.YieldMethod(0.05f, delegate ()
        {
            TweenPosition.Begin(g, 0.05f, new Vector3(g.transform.localPosition.x - 0.15f, g.transform.localPosition.y -0.03f, g.transform.localPosition.z));

        });
       App.MgrTool.YieldMethod(0.1f, delegate ()
        {
            TweenPosition.Begin(g, 0.05f, new Vector3(g.transform.localPosition.x + 0.1f, g.transform.localPosition.y - 0.05f, g.transform.localPosition.z));
        });
        App.MgrTool.YieldMethod(0.15f, delegate ()
        {
            TweenPosition.Begin(g, 0.05f, new Vector3(g.transform.localPosition.x - 0.08f, g.transform.localPosition.y - 0.08f, g.transform.localPosition.z));

        });

        App.MgrTool.YieldMethod(1f, delegate ()
        {
            TweenAlpha.Begin(g, 0.5f, 0);

        });

        // m_CrackParity alternates between 1 and 0, so the crack sound plays for every other gravel.
        App.MgrTool.YieldMethod(0.1f, delegate ()
       {
           m_CrackParity++;
           m_CrackParity = m_CrackParity % 2;
           if (m_CrackParity == 1)
               App.MgrAudio.MultPlay("rock_crack");

            // Turning off kinematic and making the collider a trigger lets the piece fall under
            // gravity through whatever is below it.
            g.GetComponent<Rigidbody2D>().isKinematic = false;
           g.GetComponent<Collider2D>().isTrigger = true;
           Destroy(g, 2f);
       });

    }


}
