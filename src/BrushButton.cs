/*
 * Selectable painting tool button: pressing it sets a drawing mode on the scene's paint area based
 * on _ID. It tilts itself while straightening the scene's other brush buttons, and records itself
 * as the scene's current brush. Buttons not marked free go through the unlock manager first, and
 * painting stays paused until one of its callbacks resumes it. The color bar tints _ColorSprites
 * through ChangeColor, and the scene manager shows or hides the lock overlay through Lock and
 * Unlock.
 */
using UnityEngine;

public class BrushButton : MonoBehaviour
{
    /// <summary>
    /// 跟随颜色改变的图片
    /// </summary>
    public SpriteRenderer[] _ColorSprites;

    /// <summary>
    /// 画笔类型序号
    /// </summary>
    public int _ID;

    /// <summary>
    /// 笔刷贴图
    /// </summary>
    public Texture2D[] _Brushes;

    /// <summary>
    /// 是否免费开启
    /// </summary>
    public bool _IsFree;

    /// <summary>
    /// 上锁状态显示的图片
    /// </summary>
    public GameObject _Lock;

    /// <summary>
    /// 笔刷黑影
    /// </summary>
    public GameObject _Shadow;

    /// <summary>
    /// 场景管理器
    /// </summary>
    private MS_Builder m_MgrScene;

    // Use this for initialization
    void Start()
    {
        // Cached once here; SelectBrush and OnPress both read it, so they rely on Start having run
        // first.
        m_MgrScene = App.MgrScene as MS_Builder;
    }

    /// <summary>
    /// 改变显示颜色
    /// </summary>
    /// <param name="color">暂用颜色</param>
    public void ChangeColor(Color32 color)
    {
        // Each renderer gets the exact color, alpha included.
        foreach (SpriteRenderer sprite in _ColorSprites)
        {
            sprite.color = color;
        }
    }

    /// <summary>
    /// 开始喷涂后关闭
    /// </summary>
    void OnPress(bool isDown)
    {
        // Free buttons select right away; for both kinds only press-down acts, and release is
        // ignored.
        if (_IsFree)
        {
            if (isDown)
            {
                SelectBrush();
                App.MgrAudio.MultPlay("touch_press", 1, 1);
            }

        }
        else
        {
            if (isDown)
            {
                // A true result means the brush is usable now; otherwise painting pauses until a
                // callback runs. The first callback resumes painting and replays the press, which
                // asks CheckUnlock again; the second only resumes painting.
                if (App.MgrUnlock.CheckUnlock(() =>
                {
                    m_MgrScene._AreaPaint.Resume();
                    OnPress(true);
                },
                () =>
                {
                    m_MgrScene._AreaPaint.Resume();
                }))
                {
                    SelectBrush();
                    App.MgrAudio.MultPlay("touch_press", 1, 1);
                }
                else
                    m_MgrScene._AreaPaint.Pause();
            }
        }
    }

    /// <summary>
    /// 选择画笔
    /// </summary>
    public void SelectBrush()
    {
        //画笔按钮自身位置
        foreach (BrushButton button in m_MgrScene._BrushButtons)
        {
            // Only this button turns to -45 degrees over 0.2 s, and every other listed button
            // returns to zero, so a single tilted button marks the selection.
            if (button == this)
                iTween.RotateTo(button.gameObject, new Vector3(0, 0, -45), 0.2f);
            else
                iTween.RotateTo(button.gameObject, Vector3.zero, 0.2f);
        }
        // An _ID outside 1 to 11 sets no mode but still becomes the current brush. Cases passing
        // _Brushes[0] need at least one texture, and scatter cases read the color bar's sub colors
        // as they are at selection time.
        switch (_ID)
        {
            case 1:
                m_MgrScene._AreaPaint.UsePencil(5);
                break;
            case 2:
                m_MgrScene._AreaPaint.UseBrush(_Brushes[0]);
                break;
            case 3:
                m_MgrScene._AreaPaint.UseSpray(_Brushes[0]);
                break;
            case 4:
                m_MgrScene._AreaPaint.UseScatterPro(_Brushes[0], m_MgrScene._ColorBar.GetSelectSubColors());
                break;
            case 5:
                m_MgrScene._AreaPaint.UseWipe(_Brushes[0], 20);
                break;
            case 6:
                m_MgrScene._AreaPaint.UseScatterPro(_Brushes, m_MgrScene._ColorBar.GetSelectSubColors());
                break;
            case 7:
                // Cases 7 and 8 pass an extra 0 to UseScatterPro, unlike cases 4 and 6.
                m_MgrScene._AreaPaint.UseScatterPro(_Brushes[0], m_MgrScene._ColorBar.GetSelectSubColors(), 0);
                break;
            case 8:
                m_MgrScene._AreaPaint.UseScatterPro(_Brushes, m_MgrScene._ColorBar.GetSelectSubColors(), 0);
                break;
            case 9:
                m_MgrScene._AreaPaint.UseScatterPro(_Brushes, m_MgrScene._ColorBar.GetSelectSubColors());
                break;
            case 10:
                m_MgrScene._AreaPaint.UseScatterPro(_Brushes, m_MgrScene._ColorBar.GetSelectSubColors());
                break;
            case 11:
                m_MgrScene._AreaPaint.UseWipe(_Brushes[0], 20);
                break;
        }
        // Stored so that returning to paint mode in MS_Builder reselects this brush.
        m_MgrScene._CurrentBrush = this;
    }

    /// <summary>
    /// 上锁
    /// </summary>
    public void Lock()
    {
        // Free buttons never show the lock overlay or shadow.
        if (_IsFree)
            return;
        _Lock.SetActive(true);
        _Shadow.SetActive(true);
    }

    /// <summary>
    /// 解锁
    /// </summary>
    public void Unlock()
    {
        if (_IsFree)
            return;
        _Lock.SetActive(false);
        _Shadow.SetActive(false);
    }
}
