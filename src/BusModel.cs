/*
 * Sets up the car in the painting scene: it moves the 2D rigidbody's center of mass and loads the
 * saved body texture, or a copy of the paint area's own texture, into the paint area. It also
 * spawns the painter character, whose Spine animations react to idle time, drags and scene events.
 * Update keeps m_StopTime at the last frame with any touch, and a random timer reads it to play
 * idle reactions once 8 s pass without touches. MS_Builder calls BindingAction after a sticker is
 * stamped and EndAction when creation ends.
 */
using UnityEngine;

/// <summary>
/// 汽车模型
/// </summary>
public class BusModel : MonoBehaviour
{
    /// <summary>
    /// 汽车重心位置
    /// </summary>
    public Transform _GCenter;
    /// <summary>
    /// 绘图区域
    /// </summary>
    public AreaPaint _AreaPaint;
    /// <summary>
    /// 主角喷漆工人
    /// </summary>
    public GameObject _DinoPrefab;
    /// <summary>
    /// 创建主角的位置
    /// </summary>
    public Transform _DinoPos;
    /// <summary>
    /// 汽车摇杆
    /// </summary>
    public GameObject _Rocker;
    /// <summary>
    /// 轮毂中心点
    /// </summary>
    public GameObject _Body;
    /// <summary>
    /// 主角骨骼动画
    /// </summary>
    private Spine.Unity.SkeletonAnimation m_SkeletonAni;
    /// <summary>
    /// 场景管理器
    /// </summary>
    private MS_Builder m_MgrScene;
    /// <summary>
    /// 静止时间
    /// </summary>
    private float m_StopTime;

    /// <summary>
    /// Time of the last drag reaction; starting it at scene start means no reaction plays in the
    /// first 1.3 s.
    /// </summary>
    private float m_LastDragTime;
    // Use this for initialization
    void Start()
    {
        //改汽车重心
        GetComponent<Rigidbody2D>().centerOfMass = _GCenter.localPosition;
        //记录位置
        m_StopTime = Time.time;
        m_LastDragTime = Time.time;
        m_MgrScene = App.MgrScene as MS_Builder;
        // Init runs before initDino; the texture setup and fade-in don't depend on the character.
        Init();
        initDino();
    }
    /// <summary>
    /// 初始化主角
    /// </summary>
    void initDino()
    {
        // The copy is parented to _DinoPos with zero local offset, so it is placed wherever that
        // anchor is.
        GameObject copy = Instantiate(_DinoPrefab);
        copy.transform.parent = _DinoPos;
        copy.transform.localPosition = Vector3.zero;
        m_SkeletonAni = copy.GetComponent<Spine.Unity.SkeletonAnimation>();
        App.MgrAudio.RandomPlay(new string[] { "m_aha_1", "m_aha_2", "m_aha_3", "m_aha_4", "m_aha_7", "m_aha_8" });
        // The greeting plays once, then the looping idle is queued on track 0 with no delay.
        m_SkeletonAni.state.SetAnimation(0, "dazhaohu", false);
        m_SkeletonAni.state.AddAnimation(0, "daiji1", true, 0);
        //主角随机动画
        App.MgrTool.RandomMethod(gameObject, dur =>
        {
            // Example: with the last touch at 10 s, a timer firing at 17 s does nothing, while one
            // at 19 s plays a reaction (19 - 10 = 9 > 8).
            if (Time.time - m_StopTime > 8f)
            {
                // A running drag reaction is not interrupted by idle reactions.
                if (m_SkeletonAni.AnimationName == "dapengti")
                    return;
                // dur comes from the 3 to 7 range passed to RandomMethod, so longer waits get the
                // daiji3 reaction and shorter ones daiji2.
                if (dur > 5)
                {

                    App.MgrAudio.RandomPlay(new string[] { "er_1", "er_2" });
                    m_SkeletonAni.state.SetAnimation(0, "daiji3", false);
                }
                else
                {
                    App.MgrAudio.RandomPlay(new string[] { "haqian_1", "haqian_2", "haqian_3" });
                    m_SkeletonAni.state.SetAnimation(0, "daiji2", false);
                }
            }
        }, 3, 7);
        //点击主角
        UIEventListener.Get(copy).onDragOver += go =>
        {
            // Reacts only in paint mode while the paint area allows painting, and drags 1.3 s or
            // less after the last reaction are ignored.
            if (m_MgrScene._BuilderMode == BuilderMode.Paint && m_MgrScene._AreaPaint._CanPaint
                && Time.time - m_LastDragTime > 1.3f)
            {
                m_LastDragTime = Time.time;
                // The voice starts 0.5 s after the animation begins.
                App.MgrTool.YieldMethod(0.5f, () =>
                {

                    App.MgrAudio.RandomPlay(new string[] { "aqie_3", "aqie_5", "aqie_6", "aqie_7", "aqie_8" });
                });
                m_SkeletonAni.state.SetAnimation(0, "dapengti", false);
                m_SkeletonAni.state.AddAnimation(0, "daiji1", true, 0);
            }
        };
        UIEventListener.Get(_Body).onDragOver += go =>
        {
            // A drag reaching the car body stops further color picking for the current press on
            // the color bar.
            if (m_MgrScene._BuilderMode == BuilderMode.Paint)
                m_MgrScene._ColorBar.StopSelect();
        };
    }

    // Update is called once per frame
    void Update()
    {
        //记录点击时间
        if (FingerGestures.Touches.Count != 0)
            m_StopTime = Time.time;
    }
    /// <summary>
    /// 贴贴纸反馈
    /// </summary>
    public void BindingAction()
    {
        App.MgrAudio.RandomPlay(new string[] { "m_aha_1", "m_aha_2", "m_aha_3", "m_aha_4", "m_aha_7", "m_aha_8" });
        m_SkeletonAni.state.SetAnimation(0, "zhujiaokaixin", false);
        m_SkeletonAni.state.AddAnimation(0, "daiji1", true, 0);
    }
    /// <summary>
    /// 涉笔结束反馈
    /// </summary>
    public void EndAction()
    {
        App.MgrAudio.RandomPlay(new string[] { "m_aha_1", "m_aha_2", "m_aha_3", "m_aha_4", "m_aha_7", "m_aha_8" });
        m_SkeletonAni.state.SetAnimation(0, "zhujiaokaixin", false);
        m_SkeletonAni.state.AddAnimation(0, "daiji1", true, 0);
    }
    /// <summary>
    /// Builds a new RGBA32 texture sized like the paint area's texture, so the paint area draws on
    /// its own copy. The saved body texture must hold the same number of pixels for SetPixels32 to
    /// accept it.
    /// </summary>
    void Init()
    {
        //修改汽车皮肤
        Texture2D data = new Texture2D(_AreaPaint._PaintTex.width, _AreaPaint._PaintTex.height, TextureFormat.RGBA32, false);
        if (string.IsNullOrEmpty(App.MgrData._Bus._BodyName))
        {
            data.SetPixels32(_AreaPaint._PaintTex.GetPixels32());
            data.Apply();
        }
        else
        {
            data.SetPixels32(App.MgrData._BusBodyTex.GetPixels32());
            data.Apply();
        }

        _AreaPaint.SetPaintTexture(data);
        // The scene fades in only after the paint texture is in place.
        FadeScene.FadeIn();
    }
}
