/*
 * Knocks the obstacle away when the bus hits it and moves it to the IgronBus layer.
 */
using UnityEngine;

public class Obstacles : MonoBehaviour 
{
	private Collider2D m_Co;
	
	void Start()
	{
		m_Co = GetComponent<Collider2D>();
		
		Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate(GameObject go, Collision2D other)
		{
			if (other.transform.CompareTag("Bus"))
			{
				int forceX = 2;
				// Random.Range with ints excludes the upper bound, so the upward impulse is 7, 8
				// or 9 against a fixed sideways 2.
				int forceY = Random.Range(7,10);
				
				App.MgrAudio.RandomPlay(new string[] { "hit_1", "hit_2" });
				
				transform.GetComponent<Rigidbody2D>().AddForce(new Vector2(forceX, forceY),ForceMode2D.Impulse);
				
				gameObject.layer = LayerMask.NameToLayer("IgronBus");
			}
		};
	}
}
