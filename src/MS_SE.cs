using UnityEngine;
using Spine.Unity;

// 场景列表（参观类型）场景管理器
public class MS_SE : MgrScene 
{
	/// <summary>
	/// Dino 动画对象
	/// 此对象的第一级子类只保留使用相同骨骼的 Spine 动画
	/// 也就是，只保留一个。
	/// 不要在第二级子类使用 Spine 动画
	/// 用来输入 Dino 的 Spine 对象
	/// </summary>
	public GameObject _Dino;
	// 遮罩
	public GameObject _Mask;

	// Dino 的 Spine 动画控制器
	private SkeletonAnimation m_SkeAni;

	void Start () 
	{
		// 获得 Dino 的 Spine 动画控制器
		m_SkeAni = _Dino.GetComponent<SkeletonAnimation> ();

		// 播放背景音乐
		App.MgrAudio.Play ("loop10_sunny-road-trip", true, 1f, 1f).volume = 0.5f;

		// 延时执行
		App.MgrTool.YieldMethod (1f, () => 
		{
			// The Dino appears one second after Start. The landing sound and the appearance
			// animation start together.
			_Dino.SetActive(true);
			// 执行动画
			PlayDinoAni ();
		});
    }

	/// <summary>
	/// 执行 Dino 动画
	/// </summary>
	private void PlayDinoAni()
	{
		// 播放落地音效
        App.MgrAudio.Play("jump", false, 1f, 1f);

        // 这句话不是执行入场动画，而是恢复了原来转换场景的状态而已，切换场景的时候已经切换成 Play 动画
        // 保险起见，这里加多一次 Play
        m_SkeAni.state.SetAnimation(0, "chuxian", false);
        // 循环动画
        m_SkeAni.state.AddAnimation(0, "dengdai", true, 0);

        // 随机执行动画
        App.MgrTool.RandomMethod (gameObject, () => 
		{
			// 播放等待动画
			switch ( UnityEngine.Random.Range (0, 5) )
			{
			// 第一个动画
			case 0:
				// 动画 + 动画音效 + 动画说话
				m_SkeAni.state.SetAnimation (0, "a", false);
				// Integer Random.Range excludes 5, so cases 0 to 4 each come up one time in five.
				// Every case queues dengdai to loop again after its one-shot animation.
				m_SkeAni.state.AddAnimation (0, "dengdai", true, 0);
				App.MgrAudio.Play ("m_aha_3", false, 1f, 1f);
				break;
			// 第二个动画
			case 1:
				m_SkeAni.state.SetAnimation (0, "dengdaizhayan", false);
				m_SkeAni.state.AddAnimation (0, "dengdai", true, 0);
				break;
			// 第三个动画
			case 2:
				m_SkeAni.state.SetAnimation (0, "jiao", false);
				m_SkeAni.state.AddAnimation (0, "dengdai", true, 0);
				App.MgrAudio.RandomPlay (new string[]{"m_aha_1", "m_aha_2", "m_aha_3", "m_aha_4", "m_aha_7", "m_aha_8"}, false);
				break;
			// 第四个动画
			case 3:
				m_SkeAni.state.SetAnimation (0, "xiangshangkan", false);
				m_SkeAni.state.AddAnimation (0, "dengdai", true, 0);
				App.MgrAudio.RandomPlay (new string[]{"er_1", "er_2"}, false);
				break;
			// 第五个动画
			case 4:
				m_SkeAni.state.SetAnimation (0, "zuoyoukan", false);
				m_SkeAni.state.AddAnimation (0, "dengdai", true, 0);
				App.MgrAudio.RandomPlay (new string[]{"en_3", "en_2"}, false);
				break;
			}

		}, 5, 10);
	}

    // 锁场景
    public override void Lock()
    {
        // 继续锁场景
        base.Lock();

        // 出现遮罩
        _Mask.SetActive(true);

        // 获得场景内所有的参观类型按钮
        var ExpButtons = FindObjectsOfType<ExpButton>();

        // 循环参观类型按钮并且锁住
        foreach (var target in ExpButtons)
        {
            // The mask is shown before the buttons lock. Only active ExpButtons are found and
            // locked.
            target.Lock();
        }
    }

    // 开锁场景
	public override void Unlock()
	{
        // 继续开场景
        base.Unlock ();

		// 遮罩消失
		_Mask.SetActive (false);

        // 获得场景内所有的参观类型按钮
        var ExpButtons = FindObjectsOfType<ExpButton>();

        // 循环参观类型按钮并且不锁住
        foreach (var target in ExpButtons)
        {
            // Unlock hides every lock, including on free buttons.
            target.Unlock();
        }
    }
}
