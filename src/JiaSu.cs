/*
 * When the bus enters this trigger, the parent collider becomes a trigger so the bus passes
 * through it, and this trigger is disabled; after five seconds both colliders return to normal.
 */
using UnityEngine;

public class JiaSu : MonoBehaviour
{
	void Start ()
	{
		Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go,Collider2D other)
		{
			if (other.CompareTag("Bus"))
			{
				transform.parent.GetComponent<Collider2D>().isTrigger = true;

                transform.GetComponent<Collider2D>().enabled = false;

				App.MgrTool.YieldMethod(5, delegate 
				{
                    transform.parent.GetComponent<Collider2D>().isTrigger = false;

                    transform.GetComponent<Collider2D>().enabled = true;
				});
            }
		};
	}
}
