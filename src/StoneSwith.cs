/*
 * Breaks a stone when the bus's right wheel strikes it while moving forward, on about half of such
 * hits. Breaking turns off this collider, makes _Gan a trigger, moves _LandCollider to the
 * IgronBus layer, hides _Stones and shows a particle effect for three seconds.
 */
using UnityEngine;



public class StoneSwith : MonoBehaviour
{
	
	public GameObject _StonePs;	
	
	public GameObject _Stones;
	
	public Collider2D _Gan;
	
	public GameObject _LandCollider;
	
	Collider2D m_Collider2D;
		
	void Start()
	{
		m_Collider2D = GetComponent<Collider2D>();
		
		Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate(GameObject go, Collision2D other)
		{
			if (other.transform.CompareTag("RightWheel"))
			{
				if (other.relativeVelocity.magnitude > 8)
				{
					App.MgrAudio.Play("car_falldown_hit");
				}
				
				// Hits from a wheel moving left (negative x) still play the impact sound but never
				// break the stone.
				if (other.transform.GetComponent<Rigidbody2D>().velocity.x < 0)
				{
					return;
				}
				
				if (Random.value > 0.5f)
				{
					StoneFracture();
					// Clearing the delegate after the break stops later hits from running this
					// handler again.
					Collider2DEvent.Get(gameObject).Event_ColliderEnter2D = null;
				}
				
			}
		};
	}
	
	void StoneFracture()
	{
		m_Collider2D.enabled = false;
		
		_Gan.isTrigger = true;
		
		App.MgrAudio.Play("rock_crack");
		
		_LandCollider.layer = LayerMask.NameToLayer("IgronBus");
		
		(App.MgrScene as Mgr_Exp)._Bus.RandomPlayDinoState(true);
		
		GameObject go = Instantiate(_StonePs);
		go.transform.parent = transform;
		
		go.transform.localPosition = new Vector3(0, 0, 0);
		
		App.MgrTool.YieldMethod(3,delegate {
			
			if (go)
			{
				go.SetActive(false);
			}
		});
		
		_Stones.SetActive(false);
	}
}
