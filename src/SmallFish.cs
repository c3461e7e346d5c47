/*
 * Moves a small fish to random points near the marker that its BigFish places at its own
 * destination, so the school roughly follows the big fish. Each move starts after a short random
 * delay. A point more than 100 units away is jumped to at once; otherwise the fish turns and
 * tweens there over 8 s. A random sorting order and size are picked at start.
 */
using UnityEngine;

public class SmallFish : MonoBehaviour {

	public enum Direction
	{
		Left ,
		Right
	}
	private Direction m_Dir;
	
	public int _ScaleMin = 3;
	public int _ScaleMax = 8;
	
	public BigFish _BigFish ;
	
	private Vector3 m_Target ;
	private Transform m_Transform ;
	private Animator m_SmallFishAni;
	
	private int m_DirX = 0 ;
	private int m_DirY = 0 ;
	private float m_DistX = 0 ;
	private float m_DistY = 0 ;
	
	private Vector3 m_Offset = Vector3.zero ;
	
	float m_RandomValue;
	float m_MoveTime = 8;
	
	public int _MinLayer;
	public int _MaxLayer;
	float m_RandomTime;
	int m_SortingOrder;
	SpriteRenderer m_Sp;
	
	void Start () {
		m_Transform = transform;
		m_Sp = GetComponent<SpriteRenderer>();
		// Int Range excludes the max, so the order is _MinLayer to _MaxLayer - 1, and the scale
		// below is 0.3 to 0.7.
		m_SortingOrder = Random.Range(_MinLayer , _MaxLayer);
		m_Sp.sortingOrder = m_SortingOrder;
		m_Dir = Direction.Left ;
		m_SmallFishAni = GetComponent<Animator>() ;
		m_RandomValue = Random.Range(_ScaleMin , _ScaleMax) * 0.1f ;
		transform.localScale = new Vector3(m_RandomValue , m_RandomValue , m_RandomValue);
		
		VisibleEvent.Get(this.gameObject).Event_BecameVisible += () => {
			SmallFishMove();
		};
	}
	
	public Direction _Dir
	{
		get
		{
			return m_Dir;
		}
		set
		{
			// As in BigFish, the fish turns only on a change, flipping its x scale 0.3 s after the
			// turn animation starts.
			if(value != m_Dir)
			{
				switch(value)
				{
					case Direction.Left:
						m_SmallFishAni.Play("Fish_Turn");
						App.MgrTool.YieldMethod(0.3f , () => {
							m_Transform.localScale = new Vector3(m_RandomValue , m_RandomValue , m_RandomValue);
						});
						break;
					case Direction.Right:
						m_SmallFishAni.Play("Fish_Turn");
						App.MgrTool.YieldMethod(0.3f , () => {
							m_Transform.localScale = new Vector3(-m_RandomValue , m_RandomValue , m_RandomValue);					
						});
						break;
				}
				
				m_Dir = value;
			}
		}
	}
	
	public void SmallFishMove()
	{
		// A delay of 0 to 0.8 s keeps the school from moving in step.
		m_RandomTime = Random.Range(0 , 9) * 0.1f ;
		App.MgrTool.YieldMethod(m_RandomTime , () => {
			m_DirX = App.MgrTool.RandomExcept(-1 , 2 , 0);
			m_DirY = App.MgrTool.RandomExcept(-1 , 2 , 0);
			
			// 10 to 19 times 0.1 gives distances of 1.0 to 1.9 units.
			m_DistX = Random.Range(10 , 20) * 0.1f;
			m_DistY = Random.Range(10 , 20) * 0.1f;
			
			m_Offset = new Vector3(m_DistX * m_DirX , m_DistY * m_DirY  , 0);
			
			// With no marker there is nothing to follow, so the fish stays put.
			if(!_BigFish._TargetGo)
			{
				return;
			}
			
			m_Target = _BigFish._TargetGo.transform.localPosition + m_Offset ;
			
			float distance = Vector3.Distance(m_Target , m_Transform.localPosition);
			
			// A jump of more than 100 units is made at once rather than tweened.
			if(Mathf.Abs(distance) > 100)
			{
				m_Transform.localPosition = m_Target;
			}
			else
			{
				if(m_Transform.localPosition.x > m_Target.x)
				{
					_Dir = Direction.Left;
				}
				else
				{
					_Dir = Direction.Right ;
				}
				
				TweenPosition.Begin(this.gameObject , m_MoveTime , m_Target);
			}
		});
	}
}
