/*
 * Drives a fish that swims to random points inside a fixed box. RandomPos picks an offset, Limit
 * clamps the point into the box, a move that is too short is drawn again, and a tween carries the
 * fish there over _MoveTime seconds. The chosen point is copied to _TargetGo, and each SmallFish
 * in _SmallFishs then picks its own point around that marker, so the school follows. The _Dir
 * property turns the sprite by flipping the sign of its x scale.
 */
using UnityEngine;

public class BigFish : MonoBehaviour {
	
	public enum Direction
	{
		Left ,
		Right
	}
	private Direction m_Dir;
	
	[HideInInspector]
	public Vector3 _Target = Vector3.zero;
	
	public GameObject _TargetGo ;
	public float m_LimitMinX = -15;
	public float m_LimitMaxX = 12;
	public float m_LimitMinY = -2;
	public float m_LimitMaxY = 2;	
	public float _MoveTime = 8;
	/// <summary>
	/// Random.Range on ints excludes the upper bound, so 10 and 14 give 10 to 13, a uniform scale
	/// of 1.0 to 1.3.
	/// </summary>
	public int _ScaleMin = 10;
	public int _ScaleMax = 14;
	public SmallFish[] _SmallFishs;
	
	private Transform m_Transform ;
	private Animator m_FishAni ;
	
	private int m_DirX = 0;
	private int m_DirY = 0;
	private float m_DistX = 0;
	private float m_DistY = 0;
	
	private Vector2 m_MinPos = new Vector2(4 , 1);
	private Vector2 m_MaxPos = new Vector2(7 , 3);
	
	private Vector3 m_Offset = Vector3.zero;

	float m_RandomValue;
	
	public Direction _Dir
	{
		get
		{
			return m_Dir;
		}
		set
		{
			// Turns only on a real change. The turn animation plays at once and the scale flips
			// 0.3 s later, positive x for Left and negative x for Right.
			if(value != m_Dir)
			{
				switch(value)
				{
					case Direction.Left:
						m_FishAni.Play("Fish_Turn");
						App.MgrTool.YieldMethod(0.3f , () => {
							m_Transform.localScale = new Vector3(m_RandomValue , m_RandomValue , m_RandomValue);
						});
						break;
					case Direction.Right:
						m_FishAni.Play("Fish_Turn");
						App.MgrTool.YieldMethod(0.3f , () => {
							m_Transform.localScale = new Vector3(-m_RandomValue , m_RandomValue, m_RandomValue);
						});
						break;
				}
				
				m_Dir = value;
			}
		}
	}

	void Start () {
		m_Transform = transform;
		// Set on the field, not the property, so the first frame plays no turn animation.
		m_Dir = Direction.Left ;
		m_FishAni = GetComponent<Animator>();

		m_RandomValue = Random.Range(_ScaleMin , _ScaleMax) * 0.1f ;
		m_Transform.localScale  = new Vector3(m_RandomValue , m_RandomValue , m_RandomValue);

		BigFishMove();

		App.MgrTool.RandomMethod(this.gameObject , BigFishMove , _MoveTime , _MoveTime);

		VisibleEvent.Get(this.gameObject).Event_BecameVisible += () => {
			BigFishMove();
		};
	}
	
	void BigFishMove()
	{
		RandomPos();
	}
	
	void RandomPos()
	{
		m_Offset = Vector3.zero ;
		m_DirX = App.MgrTool.RandomExcept(-1 , 2 , 0);
		m_DirY = App.MgrTool.RandomExcept(-1 , 2 , 0);
		
		m_DistX = Random.Range(m_MinPos.x , m_MaxPos.x);
		m_DistY = Random.Range(m_MinPos.y , m_MaxPos.y);
		
		// Example: m_DistX=5, m_DirX=-1, m_DistY=2, m_DirY=1 gives an offset of (-5, 2).
		m_Offset = new Vector3(m_DistX * m_DirX , m_DistY * m_DirY  , 0);
		
		_Target = m_Transform.localPosition + m_Offset;
		
		// Limit writes the clamped point back into _Target itself, because the argument is a copy.
		Limit(_Target);
		
		float distance = Vector3.Distance(_Target , m_Transform.localPosition);
		
		// Clamping can shrink the move: from (11, 0), an offset of (5, 2) gives (16, 2), which is
		// clamped to (12, 2). That is about 2.2 away, so another point is drawn.
		if(Mathf.Abs(distance) < 3)
		{
			RandomPos();
		}
		else
		{
			// The marker must move before the small fish are told to move, because they aim at its
			// position.
			_TargetGo.transform.localPosition = _Target ;
			
			if(_Target.x > m_Transform.localPosition.x)
			{
				_Dir = Direction.Right;
			}
			else
			{
				_Dir = Direction.Left;
			}
			
			TweenPosition.Begin(this.gameObject , _MoveTime , _Target);
			
			for (int i = 0; i < _SmallFishs.Length; i++) {
				_SmallFishs[i].SmallFishMove();
			}
		}
	}
	
	void Limit(Vector3 v3)
	{
		if(v3.x < m_LimitMinX)
			v3.x = m_LimitMinX;
		if(v3.x > m_LimitMaxX)
			v3.x = m_LimitMaxX;
		if(v3.y < m_LimitMinY)
			v3.y = m_LimitMinY;
		if(v3.y > m_LimitMaxY)
			v3.y = m_LimitMaxY;
		
		_Target = v3 ;
	}
}
