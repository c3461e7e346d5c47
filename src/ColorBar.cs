/*
 * Palette for the painting scene. Pressing a swatch selects its color, and while the press is
 * held, dragging over other swatches keeps selecting. Each selection moves the marker, sends the
 * main color and its sub-color set to the paint area, and tints every brush button. It also saves
 * the index to PlayerPrefs so the choice returns on the next visit. Painting pauses while the bar
 * is pressed and resumes on release, and BrushButton reads GetSelectSubColors for scatter brushes.
 */
using UnityEngine;

/// <summary>
/// 子颜色集合
/// </summary>
[System.Serializable]
public class SubColor
{
    /// <summary>
    /// 颜色集合
    /// </summary>
    public Color32[] _Colors;
}

public class ColorBar : MonoBehaviour
{
    /// <summary>
    /// 颜色按钮集合
    /// </summary>
    public GameObject[] _ColoItems;
    /// <summary>
    /// 颜色值集合
    /// </summary>
    public Color32[] _Colors;
    /// <summary>
    /// 子颜色集合（笔刷使用时）
    /// </summary>
    public SubColor[] _SubColors;
    /// <summary>
    /// 当前颜色号码按钮
    /// </summary>
    public GameObject _CurrentItem;
    /// <summary>
    /// 当前颜色
    /// </summary>
    public Color32 _CurrentColor;
    /// <summary>
    /// 此次按下能否拖动选取颜色
    /// </summary>
    private bool m_CanSelect;

    /// <summary>
    /// One index into _Colors, _ColoItems and _SubColors, so the three arrays must line up entry
    /// for entry.
    /// </summary>
    private int m_CurrentID;

    /// <summary>
    /// 场景管理器
    /// </summary>
    private MS_Builder m_MgrScene;

    /// <summary>
    /// 当前选择颜色旋转对象
    /// </summary>
    private Transform m_CurrentRot;

    // Use this for initialization
    void Start()
    {
        m_MgrScene = App.MgrScene as MS_Builder;
        //当前选择颜色旋转对象
        m_CurrentRot = _CurrentItem.transform.GetChild(0);
        //颜色值集合
        for (int i = 0; i < _Colors.Length; i++)
        {
            // Alpha is forced to 255 so every picked color is opaque whatever the inspector holds.
            _Colors[i].a = 255;
        }
        foreach (GameObject item in _ColoItems)
        {
            UIEventListener.Get(item).onDragOver += go =>
            {
                //是否能选取颜色
                if (m_CanSelect)
                {
                    // The index is the second space-separated word of the swatch name; for
                    // example, "Item 3" selects 3. A name without a space or a number there
                    // throws.
                    int id = System.Convert.ToInt32(go.name.Split(' ')[1]);
                    SelectColor(id);
                    App.MgrAudio.MultPlay("touch_clolor", 1, 1);
                    m_MgrScene._AreaPaint.Pause();
                }
            };
            UIEventListener.Get(item).onPress += (go, isDown) =>
            {
                if (isDown)
                {
                    // Drag selection is on only for a press that starts on a swatch, until release
                    // or StopSelect.
                    m_CanSelect = true;
                    int id = System.Convert.ToInt32(go.name.Split(' ')[1]);
                    SelectColor(id);
                    App.MgrAudio.MultPlay("touch_clolor", 1, 1);
                    m_MgrScene._AreaPaint.Pause();
                }
                else
                {
                    m_CanSelect = false;
                    m_MgrScene._AreaPaint.Resume();
                }
            };
        }
        // Presses on the bar itself, including gaps between swatches, also pause painting.
        UIEventListener.Get(gameObject).onPress += (go, isDown) =>
        {
            //在颜色条上按下避免新的绘制
            if (isDown)
                m_MgrScene._AreaPaint.Pause();
            else
                m_MgrScene._AreaPaint.Resume();
        };
        // Restores the saved index; with nothing saved, GetInt returns 0, the first color.
        SelectColor(PlayerPrefs.GetInt("ColorBar_ColorID"));
    }
    /// <summary>
    /// 选择颜色
    /// </summary>
    /// <param name="id">颜色序号</param>
    void SelectColor(int id)
    {
        m_CurrentID = id;
        _CurrentColor = _Colors[id];
        _CurrentItem.transform.position = _ColoItems[id].transform.position;
        // The sub-color set uses the same index as the main color.
        m_MgrScene._AreaPaint.SetColor(_CurrentColor, _SubColors[m_CurrentID]._Colors);
        foreach (BrushButton brush in m_MgrScene._BrushButtons)
        {
            brush.ChangeColor(_CurrentColor);
        }
        // Saved on every selection, drag selections included.
        PlayerPrefs.SetInt("ColorBar_ColorID", id);
    }
    /// <summary>
    /// 获取当前颜色的字颜色集合
    /// </summary>
    public Color32[] GetSelectSubColors()
    {
        return _SubColors[m_CurrentID]._Colors;
    }

    public void StopSelect()
    {
        m_CanSelect = false;
    }

    /// <summary>
    /// Spins the marker's first child at 180 degrees per second, independent of frame rate.
    /// </summary>
    void Update()
    {
        //旋转当前颜色指示
        m_CurrentRot.transform.Rotate(new Vector3(0, 0, 180) * Time.deltaTime);
    }
}
