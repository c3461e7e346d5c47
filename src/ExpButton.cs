using UnityEngine;
using Spine.Unity;

// 载具参观类型图标
public class ExpButton : MonoBehaviour
{
	// 按钮
	public GameObject _Button;
	// Dino 动画 Object
	public GameObject _Dino;
    // 锁图片
    public GameObject _Lock;
	// 参观类型的 ID
	public int _ID;
	// 按下跳转的场景
	public string _ExpName;
	// Dino 叫声
	public string _DinoAudioName;
	// 标识该按钮是否默认为不上锁的
	public bool _IsFree;
	// 碰撞器
	[HideInInspector]
	public Collider2D _Collider;

	// Spine 动画控制器
	private SkeletonAnimation m_DinoSkeAni;
	// Spine 动画控制器
	private SkeletonAnimation m_CircleSkeAni;

	/// <summary>
	/// The delay grows 0.1 s per ID, so ID 3 appears after 0.3 s and the buttons come in one after
	/// another.
	/// </summary>
	void Start ()
	{
		// 延时执行
		App.MgrTool.YieldMethod (_ID * 0.1f, () => 
		{
			// 如果按钮设定为不需要解锁的
			if ( _IsFree )
			{
				// Init must run before m_DinoSkeAni or _Collider is used. Both stay null until
				// this delayed callback has run.
				_Dino.SetActive (true);
                // 初始化
                Init();
				// 主角的出现动画
				// 这句话不是执行入场动画，而是恢复了原来转换场景的状态而已，切换场景的时候已经切换成 Play 动画
				// 保险起见，这里加多一次 Play
				m_DinoSkeAni.state.SetAnimation (0, "chuxian", false);
				// 循环动画
				m_DinoSkeAni.state.AddAnimation (0, "dengdai", true, 0);

				// 绑定 Dino 的点击事件
				UIEventListener.Get (_Dino).onClick += OnClick;

				// 随机执行动画
				App.MgrTool.RandomMethod (gameObject, () => 
				{
					// 播放等待动画
					UnLockAni ();
				}, 5f, 10f);
			}
			// 如果已经解锁
			else if ( App.MgrUnlock.CheckUnlock () )
			{
                // Unlocked buttons get the same setup as free ones.
                _Dino.SetActive(true);
                Init();
                m_DinoSkeAni.state.SetAnimation(0, "chuxian", false);
                m_DinoSkeAni.state.AddAnimation(0, "dengdai", true, 0);

                UIEventListener.Get(_Dino).onClick += OnClick;

                App.MgrTool.RandomMethod(gameObject, () =>
                {
                    UnLockAni();
                }, 5f, 10f);
            }
			// 如果是上锁状态
			else
			{
				_Dino.SetActive (true);
                Init();

                // 加锁状态下的物体有所不同，不需要绑定 Dino_1, Dino_2, Dino_3，因为如果有 Dino3 的话，会盖住 1 , 2；如果没有 Dino3，点击 Dino3 居然也会触发 1 或 2 的事件。总之做成 Dino_1 即可
                UIEventListener.Get (_Dino).onClick += OnClick;
				// Locked buttons play the "2" variants and get no random idle animation. The click
				// handler is still bound so a tap on a locked button still reacts.
				m_DinoSkeAni.AnimationName = "chuxian2";
				m_DinoSkeAni.state.AddAnimation (0, "dengdai2", true, 0);
			}
		});
	}

    // 初始化
    private void Init()
    {
        // 获得 Spine 动画控制器
        m_CircleSkeAni = transform.GetComponent<SkeletonAnimation>();
        // 获得 Spine 动画控制器
        m_DinoSkeAni = _Dino.GetComponent<SkeletonAnimation>();
        // 获得碰撞器
        _Collider = _Dino.GetComponent<Collider2D>();
    }

    // 按钮事件
    private void OnClick(GameObject go)
	{
		// 处理动画
		// 如果是不需要解锁或已经解锁的按钮
		if ( _IsFree || App.MgrUnlock.CheckUnlock() )
		{
			// The one-shot animation plays first, then dengdai is queued with zero delay to loop.
			m_DinoSkeAni.state.SetAnimation (0, "dianjixiaoguo", false);
			m_DinoSkeAni.state.AddAnimation (0, "dengdai", true, 0);
		}
		// 如果是上锁的按钮
		else
		{
			m_DinoSkeAni.state.SetAnimation (0, "dianjixiaoguo2", false);
			m_DinoSkeAni.state.AddAnimation (0, "dengdai2", true, 0);
		}

		// 播放 Dino 对话
		App.MgrAudio.Play (_DinoAudioName, false, 1f, 1f);

		// 执行按钮动画
		App.MgrTool.TweenShake (_Button, 0);

		// 循环的圆环出现动画
		m_CircleSkeAni.state.SetAnimation (0, "animation3", false);

		// 播放参观类型按钮的音效
		App.MgrAudio.Play ("stage_select", false, 1f, 1f);

		// 其余参观类型按钮不再被点击
		var ExpButtons = 	FindObjectsOfType<ExpButton>();
        // This disables every ExpButton's collider, this one included, so only the first tap moves
        // on to the next scene. It is taken from the dino, since _Collider stays null until a
        // button's delayed setup has run.
        foreach ( var target in ExpButtons )
		{
			target._Dino.GetComponent<Collider2D>().enabled = false;
		}

		// 1 秒后执行
		App.MgrTool.YieldMethod (1, () => 
		{
            // 播放完音效再跳转场景
            App.MgrPrefab.PreLoad("bus-" + App.MgrData._Bus._ID, (prefab) =>
            {
                // The prefab name comes from the bus chosen on the vehicle screen: ID 2 loads
                // "bus-2". App.MgrData._Bus must be set before this runs.
                App.MgrData._BusPre = prefab;
                // 切换下一场景
                App.MgrLevel.Load(_ExpName, 0.5f, LoadType.LoadingCacheStreamFadeInAsync);
            }, PrefabFrom.Auto);
        });

		// 不再被点击
		UIEventListener.Get (_Dino).onClick = null;
	}

    // 上锁
    public void Lock()
    {
        // Free buttons never show a lock. Unlock hides it for every button, free or not.
        if (_IsFree)
        {
            return;
        }
        _Lock.SetActive(true);
    }

    // 开锁
    public void Unlock()
    {
        _Lock.SetActive(false);
    }

    /// <summary>
    /// 随机播放参观类型的循环动画
    /// </summary>
    private void UnLockAni()
	{
		// Random.value lies in [0, 1], so each variant plays about half the time.
		if ( UnityEngine.Random.value > 0.5f )
		{
			m_DinoSkeAni.state.SetAnimation (0, "changshijiandengdai1", false);
			m_DinoSkeAni.state.AddAnimation (0, "dengdai", true, 0);
		}
		else
		{
			m_DinoSkeAni.state.SetAnimation (0, "changshijiandengdai2", false);
			m_DinoSkeAni.state.AddAnimation (0, "dengdai", true, 0);
		}
	}
}
