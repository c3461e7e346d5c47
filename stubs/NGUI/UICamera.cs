// Stands in for NGUI's UICamera (written from the game's calls and NGUI's documented behaviour,
// not NGUI's code): turns the pointer (UnityEngine.Input) or a host tap into NGUI's messages
// (OnPress, OnClick, OnDragStart, OnDrag, OnDragOver) sent by SendMessage to the 2D collider under
// it, and sets the statics while each is sent.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None = 0, Always = 1, BasedOnDelta = 2 }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    // Pixels the pointer must move before a press becomes a drag, and past which it is no click
    // (NGUI's touch thresholds).
    const float DragThreshold = 4f, ClickThreshold = 40f;

    public bool allowMultiTouch = true;

    public static Camera currentCamera;
    // The object of the touch in progress: the receiver while a message is sent, else the pressed
    // object until the frame after the release (null between touches).
    public static GameObject currentObject;
    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch;
    public static Vector3 lastWorldPosition;

    static UICamera s_Active;
    GameObject m_Pressed, m_Over;
    bool m_Down, m_Dragging;
    Vector2 m_PressPos, m_LastPos;

    // Runs before the game's scripts, so a finger handler in the same frame sees currentObject.
    static UICamera() { Engine.SetExecutionOrder(typeof(UICamera), -1000); }

    Camera cam
    {
        get { Camera c = GetComponent<Camera>(); return c != null ? c : Camera.main; }
    }

    // Stand-in only: a click on go, as NGUI delivers it (OnPress(true), OnClick, OnPress(false)).
    public static void Tap(GameObject go)
    {
        // NGUI only reaches an object through an enabled collider.
        Collider2D[] cols = go.GetComponents<Collider2D>();
        if (cols.Length > 0 && !System.Array.Exists(cols, c => c.enabled)) return;
        currentCamera = s_Active ? s_Active.cam : Camera.main;
        lastWorldPosition = go.transform.position;
        currentTouch = new MouseOrTouch();
        if (currentCamera) currentTouch.pos = currentCamera.WorldToScreenPoint(lastWorldPosition);
        currentTouchID = -1;
        currentObject = go;
        go.SendMessage("OnPress", true);
        go.SendMessage("OnClick");
        go.SendMessage("OnPress", false);
        currentObject = null;
    }

    void Update()
    {
        if (s_Active != this && s_Active && s_Active.isActiveAndEnabled) return;
        s_Active = this;
        Camera c = cam;
        bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
        if (!m_Down && !down) currentObject = null;
        if (!c) return;
        currentCamera = c;
        Vector2 pos = Input.mousePosition;
        if (down)
        {
            m_Down = true;
            m_Dragging = false;
            m_PressPos = m_LastPos = pos;
            currentTouch = new MouseOrTouch { pos = pos };
            m_Pressed = m_Over = Hit(c, pos);
            Send(m_Pressed, "OnPress", true);
        }
        if (!m_Down) return;
        Vector2 delta = pos - m_LastPos;
        if (delta != Vector2.zero)
        {
            GameObject over = Hit(c, pos);
            if (!m_Dragging && (pos - m_PressPos).magnitude > DragThreshold)
            {
                m_Dragging = true;
                delta = pos - m_PressPos;
                Send(m_Pressed, "OnDragStart", null);
            }
            m_LastPos = pos;
            currentTouch.pos = pos;
            if (m_Dragging)
            {
                Send(m_Pressed, "OnDrag", delta);
                // Sent when the object under the dragged pointer changes.
                if (over != m_Over) Send(over, "OnDragOver", m_Pressed);
                m_Over = over;
            }
            if ((pos - m_PressPos).magnitude > ClickThreshold) currentTouch.clickNotification = ClickNotification.None;
        }
        if (up)
        {
            GameObject over = Hit(c, pos);
            m_Down = false;
            Send(m_Pressed, "OnPress", false);
            ClickNotification n = currentTouch.clickNotification;
            if (over == m_Pressed && n != ClickNotification.None && (!m_Dragging || n == ClickNotification.Always
                || (pos - m_PressPos).magnitude < DragThreshold))
                Send(m_Pressed, "OnClick", null);
        }
        currentObject = m_Pressed;
    }

    void Send(GameObject go, string message, object arg)
    {
        currentObject = go;
        currentTouchID = -1;
        go.SendMessage(message, arg);
    }

    // The enabled 2D collider under the screen point: the nearest to the camera (smallest z),
    // then the last made; sets lastWorldPosition.
    GameObject Hit(Camera c, Vector2 pos)
    {
        Vector3 w = c.ScreenToWorldPoint(new Vector3(pos.x, pos.y, -c.transform.position.z));
        Collider2D best = null;
        foreach (Collider2D col in FindObjectsOfType<Collider2D>())
            if (col.enabled && col.OverlapPoint(w) && (best == null || col.transform.position.z <= best.transform.position.z))
                best = col;
        lastWorldPosition = best != null ? new Vector3(w.x, w.y, best.transform.position.z) : w;
        return best != null ? best.gameObject : gameObject;
    }
}
