/*
 * Moves a bird away when the bus enters a trigger and moves it back when the bus leaves. Awake
 * caches the bird's Animator and starting local position. Start subscribes trigger-enter and
 * trigger-exit handlers that play the up or down animation and tween the bird over 0.5 seconds.
 */
using UnityEngine;

// 管理停在门口的小鸟
public class Birds : MonoBehaviour
{
	// 小鸟物体
	public GameObject _Bird;
	// 检测游览车的触发器物体
	public GameObject _Trigger;
	// 飞行的终点
	public Transform _Target;

	// 小鸟自己的动画控制器
	private Animator m_BirdAni;
	// 最初的本地坐标
	private Vector3 m_OriginsPos = Vector3.zero;

    // 初始化
    void Awake()
    {
		m_BirdAni = _Bird.GetComponent<Animator>();
		m_OriginsPos = _Bird.transform.localPosition;
    }

    void Start ()
	{
		// 绑定触发器
		Collider2DEvent.Get (_Trigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => 
		{
            if ( other.CompareTag(TagName._Bus) && _Bird) // 如果是游览车碰触的话
			{
				App.MgrAudio.MultPlay("wing_flaps", 1f, 1f);

				// 播放小鸟动画
				m_BirdAni.Play ("Bird_Up");
				TweenPosition.Begin(_Bird, 0.5f, _Target.localPosition);
			}
		};

		Collider2DEvent.Get (_Trigger).Event_TriggerExit2D += (GameObject go, Collider2D other) => 
		{
            if ( other.CompareTag(TagName._Bus) && _Bird )
			{
				// 小鸟的动画
				m_BirdAni.Play ("Bird_Down");
				// The return target is the position cached in Awake, before any tween has moved
				// the bird.
				TweenPosition.Begin(_Bird, 0.5f, m_OriginsPos);
			}
		};
	}
}
