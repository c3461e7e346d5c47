/*
 * Handles a cotton candy obstacle that reacts to bus collisions by count. A first hit from the
 * left plays a recoil and shoves the bus back. A hit from the right, or any second hit, disperses
 * the candy, disables its collider and startles the riders. Once dispersed, it restores itself the
 * next time it goes off screen.
 */
using UnityEngine;
using Spine.Unity;

public class CottonCandy : MonoBehaviour {
	public enum CottonCandyState
	{
		None ,
		Idle , 
		Hit
	}
	private CottonCandyState m_CottonCandyState ;
	public ParticleSystem _CottonCandyRobotePs;
	public GameObject _CottonCandy;	
	public float _AddForce = 10;
	public int _HitCount = 2;
	
	private SkeletonAnimation m_CottonCandySkeletonAni;
	private Collider2D m_CottonCandyCo;
	private Transform m_Transform;
	private bool m_Rest;
	private int m_HitCount;
	
	/// <summary>
	/// Only Idle plays an animation, the looping "huxi"; Hit just records the state.
	/// </summary>
	public CottonCandyState _CottonCandyState
	{
		get
		{
			return m_CottonCandyState ;
		}
		set
		{
			if(value != m_CottonCandyState)
			{
				switch(value)
				{
					case CottonCandyState.Idle :
						m_CottonCandySkeletonAni.state.SetAnimation(0 , "huxi" , true);
						break;
					case CottonCandyState.Hit :
						break;
				}
				
				m_CottonCandyState = value ; 
			}
		}
	}
	 
	void Start () 
	{
		Init();
		
		Collider2DEvent.Get(_CottonCandy).Event_ColliderEnter2D += (go , other) => {
			if(other.transform.CompareTag("Bus"))
			{
				m_HitCount ++ ;
				App.MgrAudio.MultPlay("stone_hit" , 1 , 1);
				if(m_HitCount == 1)
				{
					_CottonCandyState = CottonCandyState.Hit;
					
					float offsetX = other.transform.position.x - m_Transform.position.x ;
					
					// offsetX > 0 means the bus is to the right of the candy, so the candy
					// disperses on the first hit.
					if(offsetX > 0)
					{
						m_Rest = true ;
						m_CottonCandyCo.enabled = false;
						HitDissipate();
					}
					else
					{
						HitAni();
						
						// With _AddForce at 10, the push is 100000, or 110000 when the bus ID is
						// 4.
						if(App.MgrData._Bus._ID == 4)
						{
							other.transform.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * _AddForce * 11000);
						}
						else
						{
							other.transform.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * _AddForce * 10000);
						}
						
					}
				}
				else if(m_HitCount == 2)
				{
					m_Rest = true ;
					// With the collider off, no further hits arrive until Reset.
					m_CottonCandyCo.enabled = false;
					HitDissipate();
				}
			}
		};
		
		VisibleEvent.Get(_CottonCandy).Event_BecameInvisible += () => 
		{
			if(m_Rest)
			{
				Reset();				
			}
		};
	}
	
	void Init()
	{
		m_CottonCandyCo = _CottonCandy.GetComponent<Collider2D>();
		m_CottonCandySkeletonAni = _CottonCandy.GetComponent<SkeletonAnimation>();
		
		m_Transform = transform;
		
		// The field starts as None, so this change plays the idle loop.
		_CottonCandyState = CottonCandyState.Idle ;
	}
	
	void HitAni()
	{
		m_CottonCandySkeletonAni.state.SetAnimation(0 , "2" , false);
		// After the one-shot "2" animation, the breathing loop resumes.
		m_CottonCandySkeletonAni.state.AddAnimation(0 , "huxi" , true , 0);
	}
	
	void HitDissipate()
	{
		_CottonCandyRobotePs.emissionRate = 0 ;
		App.MgrAudio.MultPlay("monkeys_slide_down" , 1 , 1);
		m_CottonCandySkeletonAni.state.SetAnimation(0 , "sankai" , false);
		
		Bus bus = (App.MgrScene as Mgr_Exp)._Bus;
		bus.RandomPlayDinoState(true);
	}
	
	void Reset()
	{
		// Restores the count, collider, particle emission and loop, so the next hit counts as the
		// first.
		m_HitCount = 0 ;
		m_CottonCandyCo.enabled = true ;
		_CottonCandyRobotePs.emissionRate = 2 ;
		m_CottonCandySkeletonAni.state.SetAnimation(0 , "huxi" , true);
		m_Rest = false ;
	}
}
