using UnityEngine;

/// <summary>
/// Background fish that swims to random nearby points and leads its school of SmallFish.
/// </summary>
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
	public int _ScaleMin = 10;
	public int _ScaleMax = 14;
	public SmallFish[] _SmallFishs;
	
	private Transform m_Transform ;
	private Animator m_FishAni ;
	
	/// <summary>
	/// Each direction is -1 or 1; 0 is excluded so the fish always moves on both axes.
	/// </summary>
	private int X_Dir = 0;
	private int Y_Dir = 0;
	private float X = 0;
	private float Y = 0;
	
	private Vector2 m_MinPos = new Vector2(4 , 1);
	private Vector2 m_MaxPos = new Vector2(7 , 3);
	
	private Vector3 m_v3 = Vector3.zero;

	float m_RandomValue;
	
	public Direction _Dir
	{
		get
		{
			return m_Dir;
		}
		set
		{
			if(value != m_Dir)
			{
				switch(value)
				{
					case Direction.Left:
						m_FishAni.Play("Fish_Turn");
						App.MgrTool.YieldMethod(0.3f , () => {
							// The flip waits 0.3 s so it lines up with the turn animation.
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
		m_Dir = Direction.Left ;
		m_FishAni = GetComponent<Animator>() as Animator;

		// Int Random.Range excludes the upper bound; with the defaults the scale is 1.0..1.3.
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
		m_v3 = Vector3.zero ;
		X_Dir = App.MgrTool.RandomExcept(-1 , 2 , 0);
		Y_Dir = App.MgrTool.RandomExcept(-1 , 2 , 0);
		
		X = Random.Range(m_MinPos.x , m_MaxPos.x);
		Y = Random.Range(m_MinPos.y , m_MaxPos.y);
		
		// Example: X=5, X_Dir=-1, Y=2, Y_Dir=1 gives an offset of (-5, 2).
		m_v3 = new Vector3(X * X_Dir , Y * Y_Dir  , 0);
		
		_Target = m_Transform.localPosition + m_v3;
		
		// Limit writes the clamped point back into _Target.
		Limit(_Target);
		
		float distance = Vector3.Distance(_Target , m_Transform.localPosition);
		
		// Targets closer than 3 units are redrawn.
		if(Mathf.Abs(distance) < 3)
		{
			RandomPos();
		}
		else
		{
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
			
			// The small fish pick their targets around _TargetGo, so it has to be moved before
			// they are told to move.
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
