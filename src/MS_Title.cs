/*
 * Runs the title scene. It shows the Chinese or English title by system language, and the English
 * title is set to fall after 1.1 s. It also spins the globe. A coroutine runs every 6 seconds to
 * cycle the title texts and, on even steps, the sky and land colours, while switching rain and
 * snow on and off. The Play button is bound after 3 seconds, and its click loads the bus-selection
 * scene once.
 */
using UnityEngine;
using System.Collections;

// 游戏的名称界面(Title)场景管理器
public class MS_Title : MgrScene
{
	// 游戏的地球
	public Transform _Map;
	// 不同语言的标题文字
	public GameObject[] _Ts;
	// 背景色
	public GameObject _Sky;
	// 陆地色
	public GameObject _Land;

	// 中文标题文字
	public GameObject _ChineseTitle;
	// 英文标题文字
	public GameObject _EnglishTitle;

	// 英文标题的刚体
	public Rigidbody2D _TitleRig;

	// 背景色渐变
	public Color[] _SkyColors;
	// 陆地色渐变
	public Color[] _LandColors;

	// 雪花
	public ParticleSystem _Snow;
	// 雨滴
	public ParticleSystem _Rain;

    // 游戏的界面
    public Transform _Car;
    public GameObject _Play;

	// 标题文字切换的索引
	int m_TitleIndex = 0;
	// 背景，陆地色切换的索引
	int m_ColorIndex = 2;

    void Start ()
	{
		// 如果是中文操作系统
		if ( Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified )
		{
			// 切换中文文字图片
			_ChineseTitle.SetActive (true);
			_EnglishTitle.SetActive (false);
		}
		// 否则
		else
		{
			// 切换英文文字图片
			_ChineseTitle.SetActive (false);
			_EnglishTitle.SetActive (true);
			// 激活英文标题的掉落机制
			App.MgrTool.YieldMethod (1.1f, () => 
			{
				_TitleRig.isKinematic = false;
				_TitleRig.constraints = RigidbodyConstraints2D.None;
			});
		}

		// 还原背景色与陆地色
		_Sky.GetComponent<SpriteRenderer> ().color = Color.white;
		_Land.GetComponent<SpriteRenderer> ().color = Color.white;
		// 继续变
		iTween.ColorTo (_Sky, _SkyColors[0], 0.1f);
		// Sky and land start white and fade to palette entry 0. The coroutine starts at
		// m_ColorIndex 2, so its first change goes to entry 1.
		iTween.ColorTo (_Land, _LandColors[0], 0.1f);

		// 继续变
		StartCoroutine (IE_NextT ());

		// 音效
		App.MgrAudio.Play ("sunny-road-trip_loop8_9", true, 1f, 1f);

        // 延时后绑定开始按钮
        App.MgrTool.YieldMethod(3, () =>
        {
            // 绑定点击事件
            UIEventListener.Get(_Play).onClick += (go) =>
            {
                App.MgrAudio.Play("index_truck_press", false, 1f, 1f);
                // Removing the TweenScale first keeps that tween from also driving the button's
                // scale during the shake.
                DestroyImmediate(_Play.GetComponent<TweenScale>());
                App.MgrTool.TweenShake(_Play, 0);
                App.MgrLevel.Load("selectbus", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
                // Clearing onClick here makes this handler respond to a single click.
                UIEventListener.Get(_Play).onClick = null;
            };
        });
    }

	void FixedUpdate ()
	{
		// Turns the globe 30 degrees per second about z.
		_Map.transform.Rotate (new Vector3(0, 0, 30) * Time.fixedDeltaTime);
	}
		
	// 协程更换背景色及陆地色
	private IEnumerator IE_NextT()
	{
		// 延时
		yield return new WaitForSeconds (6f);
		// 索引为偶数时，切换下一个背景色及陆地色
		if ( m_ColorIndex % 2 == 0 )
		{
			// 背景色变下一个
			iTween.ColorTo (_Sky, _SkyColors[m_ColorIndex / 2], 6f);
			// 陆地色也变下一个
			iTween.ColorTo (_Land, _LandColors[m_ColorIndex / 2], 6f);
		}

		// 如果是雨天树
		if ( m_ColorIndex == 4 )
		{
			// 激活雨滴
			_Rain.emissionRate = 80f;
		}
		// 如果是雪天树
		else if ( m_ColorIndex == 6 )
		{
			// 激活雪花
			_Snow.emissionRate = 30f;
			// 取消雨滴
			_Rain.emissionRate = 0f;
		}
		else if ( m_ColorIndex == 0 )
		{
			// 取消雪花
			_Snow.emissionRate = 0;
		}
		
		// 当前标题（文字）关闭
		_Ts [ m_TitleIndex ].SetActive (false);
		// 下一个标题（文字）激活
		_Ts [ (m_TitleIndex + 1) % 8 ].SetActive (true);
		// 如果已经到最后的标题
		if ( m_TitleIndex == 7 )
		{
			// 循环
			m_TitleIndex = 0;
		}
		// 标题向后一个
		else
		{
			// Both indices wrap from 7 to 0, so _Ts needs 8 entries.
			m_TitleIndex ++;
		}
		// 如果背景
		if ( m_ColorIndex == 7 )
		{
			// 循环
			m_ColorIndex = 0;
		}
		// 背景向后一个
		else
		{
			// m_ColorIndex runs from 0 to 7, and colours change only on even values: 0, 2, 4 and 6
			// pick entries 0, 1, 2 and 3. Rain starts at 4, snow starts and rain stops at 6, and
			// snow stops at 0. Each pass starts a new copy of this coroutine.
			m_ColorIndex ++;
		}

		// 延时后回到循环方法
		StartCoroutine (IE_NextT ());
	}
}
