/*
 * Draggable sticker used in sticker mode. Pressing lifts it above other sprites and grows it to
 * full scale, and releasing either stamps its texture onto the paint area or sends it back.
 * Trigger contact with an object named Body sets m_CanPaster, which chooses the release path. When
 * stamping, after 0.2 s the paint area receives the texture at the sticker's world position and
 * the car reacts. At 0.25 s the sticker reappears at its start spot, growing from zero to 0.7
 * scale.
 */
using UnityEngine;

public class Paster : DragObject
{
    /// <summary>
    /// 贴图
    /// </summary>
    public Texture2D _Texture;
    /// <summary>
    /// 场景管理器
    /// </summary>
    private MS_Builder m_MgrScene;
    /// <summary>
    /// 起始位置
    /// </summary>
    private Vector3 m_StartPos;
    /// <summary>
    /// 贴纸图片
    /// </summary>
    private SpriteRenderer m_Sprite;

    /// <summary>
    /// True while the sticker overlaps a collider named Body.
    /// </summary>
    private bool m_CanPaster;

    // Use this for initialization
    void Start()
    {
        m_MgrScene = App.MgrScene as MS_Builder;
        // Local start position, used as the return point on every release.
        m_StartPos = m_Transform.localPosition;
        m_Sprite = GetComponent<SpriteRenderer>();
    }

    protected override void OnPress(bool isDown)
    {
        if (isDown)
        {
            App.MgrAudio.MultPlay("sticker_pulloff", 1, 1);
            // Raised by 10 on press and lowered by 10 in each release path, so the order ends
            // where it began.
            m_Sprite.sortingOrder += 10;
            TweenScale.Begin(gameObject, 0.2f, Vector3.one);
        }
        else
        {
            if (m_CanPaster)
            {
                App.MgrTool.TweenPress(gameObject);
                //贴贴纸音效
                App.MgrTool.YieldMethod(0.2f, () =>
                {
                    App.MgrAudio.MultPlay("sticker_pullup", 1, 1);
                    m_MgrScene._AreaPaint.UsePaster(_Texture);
                    // Uses the position 0.2 s after release; the reset to the start spot comes at
                    // 0.25 s, after this stamp.
                    m_MgrScene._AreaPaint.Paster(m_Transform.position);
                    m_MgrScene._CarModel.BindingAction();
                });
                //贴贴纸
                App.MgrTool.YieldMethod(0.25f, () =>
                 {
                     
                     m_Transform.localPosition = m_StartPos;
                     m_Transform.localScale = Vector3.zero;
                     TweenScale.Begin(gameObject, 0.2f, Vector3.one * 0.7f);
                     m_Sprite.sortingOrder -= 10;
                 });



            }
            else
            {
                TweenPosition.Begin(gameObject, 0.3f, m_StartPos);
                TweenScale.Begin(gameObject, 0.3f, Vector3.one * 0.7f);
                App.MgrTool.YieldMethod(0.3f, () =>
                {
                    m_Sprite.sortingOrder -= 10;
                });
            }
        }
        // Base drag handling runs after the sticker's own press logic.
        base.OnPress(isDown);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //判断是否可以贴贴纸
        if (other.gameObject.name == "Body")
            m_CanPaster = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        //判断是否可以贴贴纸
        if (other.gameObject.name == "Body")
            m_CanPaster = false;
    }
}
