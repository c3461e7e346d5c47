/*
 * Runs the bus-selection scene. It starts the looping music and passes the base Lock and Unlock on
 * to every CarButton found in the scene. Each frame it places the background layers by parallax
 * from the move target's x. It also holds m_OnClick, which CarButton uses to block repeat clicks.
 */
using UnityEngine;
using Spine.Unity;

// 场景列表（选择载具）场景管理器
public class MS_SC : MgrScene
{
	// 场景移动的目标物体
	public GameObject _MoveTarget;
	// 海的物体
	public GameObject _Sea;
	// 中景1
	public GameObject _01;
	// 远景2
	public GameObject _02;
	// 远景3
	public GameObject _03;
	// 远景4
	public GameObject _04;

	/// <summary>
	/// 辅助编辑器变量坐标
	/// </summary>
	private float m_TargetX;

    // 标识是否该按钮已被单击并且未切换场景
    // 即防止单击一次按钮后再次单击按钮的情况
    [HideInInspector]
    public bool m_OnClick = false;

	void Start () 
	{
		// 播放背景音乐
		App.MgrAudio.Play("sunny-road-trip_loop10", true, 1f, 1f);
	}

    /// <summary>
    /// 锁场景
    /// </summary>
    public override void Lock()
    {
        // 继续锁场景
        base.Lock();

        // 获得场景内所有的载具按钮
        var CarButtons = FindObjectsOfType<CarButton>();

        // 循环载具按钮并且锁住
        foreach (var target in CarButtons)
        {
            target.Lock();
        }
    }

    /// <summary>
    /// 开锁场景
    /// </summary>
	public override void Unlock()
	{
		// 继续开场景
		base.Unlock();

		// 获得场景内所有的载具按钮
		var CarButtons = FindObjectsOfType<CarButton> ();

		// 循环所有载具按钮并且不锁住
		foreach ( var target in CarButtons )
		{
			target.Unlock ();
		}
	}

	void Update () 
	{
		Move ();
	}

	/// <summary>
	/// 移动背景
	/// </summary>
	private void Move()
	{
		// Each layer's x is the target's x times a factor, and lower factors follow less. With the
		// target at x = 10, the layers sit at 9, 8, 7, 5 and 3. The y value is kept, and the
		// two-argument Vector3 sets z to 0.
		m_TargetX = _MoveTarget.transform.position.x;
		_01.transform.position = new Vector3 (m_TargetX * 0.9f, _01.transform.position.y);
		_Sea.transform.position = new Vector3 (m_TargetX * 0.8f, _Sea.transform.position.y);
		_02.transform.position = new Vector3 (m_TargetX * 0.7f, _02.transform.position.y);
		_03.transform.position = new Vector3 (m_TargetX * 0.5f, _03.transform.position.y);
		_04.transform.position = new Vector3 (m_TargetX * 0.3f, _04.transform.position.y);
	}
}
