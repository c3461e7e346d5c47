/*
 * Every two seconds, after a four-second delay, puts a TestSnow at this object's origin. It reuses
 * the first pooled ball whose _isRestore is set and otherwise instantiates a new one. _SnowList is
 * never shrunk here, so the pool grows to the number of balls needed at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class InitSnow : MonoBehaviour
{

    public GameObject _Stop;
    public GameObject _Snow;
    private bool m_isReturn;
    private List<TestSnow> _SnowList = new List<TestSnow>();

    // Use this for initialization
    void Start()
    {
        InvokeRepeating("InitSnowLoop", 4, 2);
    }

    void InitSnowLoop()
    {
        // An empty pool always spawns, since the loop below would find nothing to reuse.
        if (_SnowList.Count <= 0)
        {
            GameObject snownew = Instantiate(_Snow);
            snownew.transform.parent = transform;
            snownew.transform.localPosition = new Vector3(0,0,0);
            _SnowList.Add(snownew.GetComponent<TestSnow>());
        }
        else
        {
            m_isReturn = false;

            for (int i = 0; i < _SnowList.Count; i++)
            {
                if (_SnowList[i]._isRestore == true)
                {
                    _SnowList[i]._isRestore = false;
                    // Reparenting and zeroing the local position put the reused ball back at the
                    // spawn point before Rest turns its physics and sprite back on.
                    _SnowList[i].transform.parent = transform;
                    _SnowList[i].transform.localPosition = new Vector3(0, 0, 0);
                    _SnowList[i].Rest();
                    m_isReturn = true;
                    return;

                }
            }


            if (m_isReturn == true)
            {
                m_isReturn = false;
                return;
            }

            GameObject snownew = Instantiate(_Snow);
            snownew.transform.parent = transform;
            snownew.transform.localPosition = new Vector3(0, 0, 0);
            _SnowList.Add(snownew.GetComponent<TestSnow>());

        }
    }

}
