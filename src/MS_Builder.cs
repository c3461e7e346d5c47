/*
 * Runs the car painting scene, which has three modes: painting, placing stickers and ending.
 * Setting _BuilderMode does each mode's work: the conveyor slides to that mode's center, with sky
 * and houses following more slowly behind it. The left and right buttons fade and toggle their
 * colliders, and the next-level button moves and scales. Each button handler clears all three
 * handlers after one click, and OnCarryMoveEnd adds them back, so no second move can start
 * mid-slide. On End the car's tilt is stored and the next level loads, and SaveBus copies the
 * painted texture into shared data before loading.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 创作模式枚举
/// </summary>
public enum BuilderMode
{
    /// <summary>
    /// 绘画
    /// </summary>
    Paint,
    /// <summary>
    /// 贴贴纸
    /// </summary>
    Paster,
    /// <summary>
    /// 结束创作
    /// </summary>
    End
}

public class MS_Builder : MgrScene
{
    /// <summary>
    /// 当前模式
    /// </summary>
    [SerializeField]
    private BuilderMode m_BuilderMode;
    /// <summary>
    /// Assigning the current mode does nothing. The field is written after the switch, so the
    /// transition code still sees the old mode.
    /// </summary>
    public BuilderMode _BuilderMode
    {
        get { return m_BuilderMode; }
        set
        {
            if (value == m_BuilderMode)
                return;
            switch (value)
            {
                case BuilderMode.Paint:
                    // Resets the paint drag range, then reselects the last used brush, or the
                    // first button if none was picked.
                    _PaintDrag.RePos();
                    if (_CurrentBrush)
                        _CurrentBrush.SelectBrush();
                    else
                        _BrushButtons[0].SelectBrush();
                    TweenAlpha.Begin(_LeftModeButton, 0.5f, 0);
                    _LeftModeButton.GetComponent<Collider2D>().enabled = false;
                    // The right button fades in 0.7 s late, after the left fade and the 0.2 s
                    // delayed next-level tweens are under way.
                    TweenAlpha.Begin(_RightModeButton, 0.5f, 1).delay = 0.7f;
                    _RightModeButton.GetComponent<Collider2D>().enabled = true;
                    // In paint mode the next-level button sits 6.6 units above the right button at
                    // 0.7 scale; in sticker mode it takes the right button's spot at full scale.
                    TweenPosition.Begin(_NextLevel, 0.5f, new Vector3(_RightModeButton.transform.localPosition.x, 6.6f, 0)).delay = 0.2f;
                    TweenScale.Begin(_NextLevel, 0.5f, Vector3.one * 0.7f).delay = 0.2f;
                    // Target is the conveyor position minus the mode center, plus 6.2 units down;
                    // for example, conveyor x 0 and center x 8 give target x -8.
                    var pos = _Carry.transform.position - _ModeCenters[0].position + new Vector3(0, -6.2f, 0);
                    CarryMove(pos);
                    break;
                case BuilderMode.Paster:
                    // The paint area's draw mode is cleared in sticker mode, so it stops drawing.
                    _AreaPaint._DrawMode = DrawMode.None;
                    TweenAlpha.Begin(_LeftModeButton, 0.5f, 1);
                    _LeftModeButton.GetComponent<Collider2D>().enabled = true;
                    TweenAlpha.Begin(_RightModeButton, 0.5f, 0);
                    _RightModeButton.GetComponent<Collider2D>().enabled = false;
                    TweenPosition.Begin(_NextLevel, 0.5f, _RightModeButton.transform.localPosition).delay = 0.2f;
                    TweenScale.Begin(_NextLevel, 0.5f, Vector3.one).delay = 0.2f;
                    pos = _Carry.transform.position - _ModeCenters[1].position + new Vector3(0, -6.2f, 0);
                    CarryMove(pos);
                    break;
                case BuilderMode.End:
                    //汽车动作
                    _CarModel.EndAction();
                    // Stored in the range -180 to 180; for example, a z angle of 350 becomes -10.
                    App.MgrData._Incline = _CarModel.transform.rotation.eulerAngles.z;
                    if (App.MgrData._Incline > 180)
                        App.MgrData._Incline -= 360;
                    App.MgrLevel.Load("select_exp", 0.5f, LoadType.LoadingCacheStreamFadeAsync);
                    break;
            }
            m_BuilderMode = value;
        }
    }

    /// <summary>
    /// 汽车模型
    /// </summary>
    public BusModel _CarModel;
    /// <summary>
    /// 模式中心点
    /// </summary>
    public Transform[] _ModeCenters;

    /// <summary>
    /// 左模式按钮
    /// </summary>
    public GameObject _LeftModeButton;

    /// <summary>
    /// 右模式按钮
    /// </summary>
    public GameObject _RightModeButton;

    /// <summary>
    /// 输送带
    /// </summary>
    public GameObject _Carry;

    public GameObject _Sky;

    public GameObject _House;

    /// <summary>
    /// 进入下一个环节的按钮
    /// </summary>
    public GameObject _NextLevel;
    /// <summary>
    /// 中间绘画区域允许拖动的范围物体
    /// </summary>
    public DragRangeObject _PaintDrag;

    /// <summary>
    /// 当前绘制笔刷
    /// </summary>
    [HideInInspector]
    public BrushButton _CurrentBrush;

    /// <summary>
    /// 色条
    /// </summary>
    public ColorBar _ColorBar;

    /// <summary>
    /// 绘制区域
    /// </summary>
    public AreaPaint _AreaPaint;

    /// <summary>
    /// 笔刷按钮数
    /// </summary>
    public BrushButton[] _BrushButtons;

    /// <summary>
    /// 大马预制体
    /// </summary>
    public GameObject[] _BusModelsPrefabs;

    /// <summary>
    /// Stays zero unless the iPhone X callback repositions the buttons.
    /// </summary>
    private Vector3 m_RightButtonPos = Vector3.zero;
    /// <summary>
    /// 输送带碰撞体
    /// </summary>
    private Collider2D[] m_CarryColliders;

    /// <summary>
    /// Creating the car in OnEnable sets _CarModel and _AreaPaint before Start runs.
    /// </summary>
    void OnEnable()
    {
        InitCarModel();
        App.MgrLevel.Event_BeforeLoad += SaveBus;
    }

    /// <summary>
    /// 保存汽车信息
    /// </summary>
    void SaveBus(string level)
    {
        App.MgrData._BusBodyTex = _AreaPaint.GetPaintTexture();
        // Unsubscribes itself, so the texture is saved once per visit.
        App.MgrLevel.Event_BeforeLoad -= SaveBus;
    }

    // Use this for initialization
    void Start()
    {
        AdapterIphoneX();
        InitModeButton();
        App.MgrAudio.Play("196_loop6_sunny-road-trip_0012", true, 1f, 1f).volume = 0.2f;
        // The first brush is selected at start so a draw mode is active before any mode change.
        _BrushButtons[0].SelectBrush();
    }

    /// <summary>
    /// 初始化汽车样式
    /// </summary>
    void InitCarModel()
    {
        // The saved bus _ID must be a valid index into _BusModelsPrefabs.
        var go = Instantiate(_BusModelsPrefabs[App.MgrData._Bus._ID]);
        _CarModel = go.GetComponentInChildren<BusModel>();
        _AreaPaint = go.GetComponentInChildren<AreaPaint>();
    }

    /// <summary>
    /// 适配iphoneX下的按钮位置
    /// </summary>
    void AdapterIphoneX()
    {
        Detection.DetectionDeviceModel(gameObject, () =>
        {
            // Mirrored layout: right button at x -3.82, left at x 3.82, and next-level 6.6 units
            // above the right one.
            m_RightButtonPos = new Vector3(-3.82f, 0, 0);
            _RightModeButton.transform.localPosition = m_RightButtonPos;
            _LeftModeButton.transform.localPosition = -m_RightButtonPos;
            _NextLevel.transform.localPosition = m_RightButtonPos + new Vector3(0, 6.6f, 0);
        });
    }
    /// <summary>
    /// 初始化左右模式按钮
    /// </summary>
    void InitModeButton()
    {
        // The right button only moves paint mode to sticker mode; the left button does the
        // reverse.
        UIEventListener.Get(_RightModeButton).onClick += go =>
        {
            App.MgrTool.TweenPress(_RightModeButton);
            switch (_BuilderMode)
            {
                case BuilderMode.Paint:
                    _BuilderMode = BuilderMode.Paster;
                    break;
                case BuilderMode.Paster:
                    break;
                case BuilderMode.End:
                    break;
                default:
                    break;
            }
            App.MgrAudio.Play("press_instudio");
            // Assigning null removes every subscriber of that event, not just the lambdas added
            // here.
            UIEventListener.Get(_RightModeButton).onClick = null;
            UIEventListener.Get(_LeftModeButton).onClick = null;
            UIEventListener.Get(_NextLevel).onClick = null;
        };
        UIEventListener.Get(_LeftModeButton).onClick += go =>
        {
            App.MgrTool.TweenPress(_LeftModeButton);
            switch (_BuilderMode)
            {
                case BuilderMode.Paint:
                    break;
                case BuilderMode.Paster:
                    _BuilderMode = BuilderMode.Paint;
                    break;
                case BuilderMode.End:
                    break;
                default:
                    break;
            }
            App.MgrAudio.Play("press_instudio");
            UIEventListener.Get(_LeftModeButton).onClick = null;
            UIEventListener.Get(_RightModeButton).onClick = null;
            UIEventListener.Get(_NextLevel).onClick = null;
        };
        UIEventListener.Get(_NextLevel).onClick += go =>
        {
            // The scale tween is removed at once so it stops changing the button during the shake.
            DestroyImmediate(_NextLevel.GetComponent<TweenScale>());
            App.MgrTool.TweenShake(_NextLevel);
            _BuilderMode = BuilderMode.End;
            App.MgrAudio.Play("press");
            UIEventListener.Get(_LeftModeButton).onClick = null;
            UIEventListener.Get(_RightModeButton).onClick = null;
            UIEventListener.Get(_NextLevel).onClick = null;
        };
    }
    /// <summary>
    /// 输送带移动
    /// </summary>
    /// <param name="pos">需要移动的位置</param>
    void CarryMove(Vector3 pos)
    {
        // All three moves scale their speed by this ratio.
        float speedRatio = 1.5f;
        App.MgrAudio.MultPlay("conveyor_short");
        m_CarryColliders = _Carry.GetComponentsInChildren<Collider2D>();
        for (int i = 0; i < m_CarryColliders.Length; i++)
        {
            // Colliders on that one named layer stay on; all others are off while the conveyor
            // moves.
            if (m_CarryColliders[i].gameObject.layer == LayerMask.NameToLayer("Fuck"))
                continue;
            m_CarryColliders[i].enabled = false;
        }
        Hashtable carryArgs = new Hashtable();
        carryArgs.Add("position", pos);
        // iTween speed mode makes duration equal distance divided by speed. For a pure x move of
        // 12 units, each part takes 0.4 s: conveyor 12/30, sky 0.6/1.5, houses 1.2/3.
        carryArgs.Add("speed", 20 * speedRatio);
        carryArgs.Add("easetype", iTween.EaseType.linear);
        carryArgs.Add("ignoretimescale", false);
        // Only the conveyor tween calls back, sending OnCarryMoveEnd to this object; sky and
        // houses have no callback.
        carryArgs.Add("oncomplete", "OnCarryMoveEnd");
        carryArgs.Add("oncompletetarget", gameObject);
        iTween.MoveTo(_Carry, carryArgs);
        // The sky moves a twentieth and the houses a tenth of the conveyor's x distance, giving a
        // parallax effect.
        float skyOffset = (pos.x - _Carry.transform.position.x) / 20;
        var skyPos = new Vector3(_Sky.transform.position.x + skyOffset, _Sky.transform.position.y, _Sky.transform.position.z);
        Hashtable skyArgs = new Hashtable();
        skyArgs.Add("position", skyPos);
        skyArgs.Add("speed", 1 * speedRatio);
        skyArgs.Add("easetype", iTween.EaseType.linear);
        skyArgs.Add("ignoretimescale", false);
        iTween.MoveTo(_Sky, skyArgs);
        float houseOffset = (pos.x - _Carry.transform.position.x) / 10;
        var housePos = new Vector3(_House.transform.position.x + houseOffset, _House.transform.position.y, _House.transform.position.z);
        Hashtable houseArgs = new Hashtable();
        houseArgs.Add("position", housePos);
        houseArgs.Add("speed", 2 * speedRatio);
        houseArgs.Add("easetype", iTween.EaseType.linear);
        houseArgs.Add("ignoretimescale", false);
        iTween.MoveTo(_House, houseArgs);

    }

    void OnCarryMoveEnd()
    {
        for (int i = 0; i < m_CarryColliders.Length; i++)
        {
            // The check skips colliders destroyed during the move.
            if (m_CarryColliders[i])
                m_CarryColliders[i].enabled = true;
        }
        // Button handlers return only here, once the conveyor has stopped.
        InitModeButton();
    }
    /// <summary>
    /// 上锁当前场景
    /// </summary>
    public override void Lock()
    {
        // After the base lock, every BrushButton found in the scene is locked, and free ones
        // ignore the call.
        base.Lock();
        BrushButton[] bs = FindObjectsOfType<BrushButton>();
        foreach (BrushButton item in bs)
        {
            item.Lock();
        }
    }

    /// <summary>
    /// 解锁当前场景
    /// </summary>
    public override void Unlock()
    {
        base.Unlock();
        BrushButton[] bs = FindObjectsOfType<BrushButton>();
        foreach (BrushButton item in bs)
        {
            item.Unlock();
        }
    }
}
