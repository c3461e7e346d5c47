/*
 * While the bus is inside _Trigger, drops snowballs around it. A timer fires once a second, and
 * each tick starts a coroutine that waits 0.2 to 0.5 s and then spawns _SnowNum balls 0.12 to 0.28
 * s apart. Each ball is placed _InitY above the bus, shifted sideways according to the bus's
 * driving direction, and taken from the TestSnow pool when one has _isRestore set. Leaving the
 * trigger cancels the timer, but coroutines already started still finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class RandomDropSnow : MonoBehaviour
{

    public GameObject _SnowPre;
    public GameObject _Trigger;

    public int _InitY = 15;
    public int _SnowNum = 2;
    private GameObject m_Snow;
    private Vector3 m_SpawnPos;
    private List<TestSnow> _SnowList = new List<TestSnow>();
    private Bus m_Bus;
    private bool m_isReturn;
    private int randX;

    // Use this for initialization
    void Start()
    {
        m_Bus = (App.MgrScene as Mgr_Exp)._Bus;

        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus") == true)
            {
                // An unset m_Bus is looked up again from the scene manager on entry.
                if (m_Bus == false)
                {

                    m_Bus = (App.MgrScene as Mgr_Exp)._Bus;
                }

                InvokeRepeating("DownSnow", 0, 1f);
            }
        };

        Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus") == true)
            {

                CancelInvoke("DownSnow");
            }
        };

        

    }

    void DownSnow()
    {
        StartCoroutine(IE_DownSnow());
    }

    IEnumerator IE_DownSnow()
    {
        // Random.Range with ints excludes the maximum, so 2..5 times 0.1 gives a 0.2 to 0.5 s
        // delay.
        float randtime = UnityEngine.Random.Range(2, 6) * 0.1f;
        yield return new WaitForSeconds(randtime);
       for(int i=0;i< _SnowNum; i++)
       {
            InitSnowBall();
            // 3..7 times 0.04 gives 0.12 to 0.28 s between balls.
            float t = UnityEngine.Random.Range(3, 8) * 0.04f;
            yield return new WaitForSeconds(t);
       }
    }

    void InitSnowBall()
    {
        // Forword picks offsets 0, 4, ..., 20, Back picks -20 to 4 in steps of 4, and any other
        // state -20 to 20 in steps of 5. Example: Forword with a Range result of 3 puts the ball
        // 12 units right of the bus.
        if (m_Bus._BusState == Bus.BusState.Forword)
            randX = UnityEngine.Random.Range(0, 6)*4;
        else if (m_Bus._BusState == Bus.BusState.Back)
            randX = UnityEngine.Random.Range(-5, 2)*4;
        else
            randX = UnityEngine.Random.Range(-4, 5)*5;

            m_SpawnPos = new Vector3(m_Bus.transform.position.x+randX,m_Bus.transform.position.y + _InitY,m_Bus.transform.position.z);

        if (_SnowList.Count <= 0)
        {
            GameObject snownew = Instantiate(_SnowPre);
            snownew.transform.parent = transform;
            snownew.transform.position = m_SpawnPos;
            // gravityScale 4 is set on every spawn and reuse, so pooled balls fall as fast as new
            // ones.
            snownew.GetComponent<Rigidbody2D>().gravityScale = 4;
            _SnowList.Add(snownew.GetComponent<TestSnow>());
        }
        else
        {
            for (int i = 0; i < _SnowList.Count; i++)
            {
                if (_SnowList[i]._isRestore == true)
                {
                    _SnowList[i].transform.parent = transform;
                    _SnowList[i].transform.position = m_SpawnPos;
                    _SnowList[i].GetComponent<Rigidbody2D>().gravityScale = 4;
                    _SnowList[i].Rest();
                    m_isReturn = true;
                    return;

                }
            }


            // If an earlier call reused a pooled ball, m_isReturn is still true. A later call that
            // finds no free ball then only clears the flag and spawns nothing; the call after that
            // instantiates.
            if (m_isReturn == true)
            {
                m_isReturn = false;
                return;
            }

            GameObject snownew = Instantiate(_SnowPre);
            snownew.transform.parent = transform;
            snownew.transform.position = m_SpawnPos;
            snownew.GetComponent<Rigidbody2D>().gravityScale = 4;
            _SnowList.Add(snownew.GetComponent<TestSnow>());
        }


    }

}
