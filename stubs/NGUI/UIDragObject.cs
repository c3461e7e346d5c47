// Stands in for NGUI's UIDragObject (written from the game's calls and NGUI's documented
// behaviour, not NGUI's code): while enabled, moves the target with the pointer that drags it.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
    public Transform target;

    void OnDrag(Vector2 delta)
    {
        Camera cam = UICamera.currentCamera;
        if (!cam) cam = Camera.main;
        if (!enabled || !target || !cam || UICamera.currentTouch == null) return;
        // A real drag is not a click (as the game's own DragObject does).
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
        Vector2 p = UICamera.currentTouch.pos;
        float z = target.position.z - cam.transform.position.z;
        target.position += cam.ScreenToWorldPoint(new Vector3(p.x, p.y, z)) - cam.ScreenToWorldPoint(new Vector3(p.x - delta.x, p.y - delta.y, z));
    }
}
