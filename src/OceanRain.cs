/*
 * Drops balls while the bus is in the zone: Rain runs every 0.5 seconds between enter and exit.
 * Each call places a ball at a random X from -12 to 12 in steps of 4. It reuses an inactive pooled
 * ball first and otherwise instantiates the prefabs in turn.
 */
using UnityEngine;
using System.Collections.Generic;

public class OceanRain : MonoBehaviour {
	public GameObject[] _Oceans;

	private int m_PrefabIndex = 0;
	private bool m_isInstance;
	private List<GameObject> m_OceanList = new List<GameObject>();

	void Start(){
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (go, other) => {
			if(other.CompareTag("Bus")){
				InvokeRepeating("Rain",0.1f,0.5f);
			}
		};

		Collider2DEvent.Get (gameObject).Event_TriggerExit2D += (go, other) => {
			if(other.CompareTag("Bus")){
				CancelInvoke("Rain");
			}
		};
	}

	void Rain(){
		int offsetX = Random.Range (-3, 4) * 4;
		if (m_OceanList.Count > 0) {
			for (int i = 0; i < m_OceanList.Count; i++) {
				if(!m_OceanList [i].activeSelf)
				{
					m_isInstance=true;
					m_OceanList [i].SetActive(true);
					m_OceanList [i].GetComponent<Rigidbody2D>().isKinematic=false;
					TweenAlpha.Begin(m_OceanList [i],0.1f,1);
					m_OceanList [i].transform.localPosition = new Vector3(offsetX, 0, 0);  
					return;
				}
			}
		}
		// After a reuse, the next call that finds no inactive ball spawns nothing and only clears
		// the flag.
		if(m_isInstance)
		{
			m_isInstance=false;
			return;
		}
		m_PrefabIndex %= _Oceans.Length;
		GameObject go = Instantiate (_Oceans [m_PrefabIndex]);
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = new Vector3 (offsetX, 0, 0);
		m_OceanList.Add (go);
		m_PrefabIndex++;
	}
}
