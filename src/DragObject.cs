/*
 * Drags an object using UICamera's OnPress and OnDrag messages. A press records the touch id and a
 * plane facing the camera through the hit point. Each drag raycasts the touch onto that plane and
 * moves the object by the change since the last point, scaled per axis by _DragScale in local
 * space.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/DragObject")]
[RequireComponent(typeof(Collider2D))]
public class DragObject : MonoBehaviour {
	
	public Vector2 _DragScale = Vector2.one;
	[HideInInspector]
	public Vector3 _CurrentPos = Vector3.zero;

	protected Transform m_Transform;
	protected Plane m_Plane;
	protected bool m_Started;
	protected bool m_Pressed;
	protected Vector3 m_LastPos;
	protected int m_TouchID;
	
	protected virtual void OnEnable()
	{
		m_Transform = transform;
	}

	protected virtual void OnDisable()
	{
		// Clearing m_Started turns the first drag after re-enabling into a zero move, so a stale
		// m_LastPos cannot make the object jump.
		m_Started = false;
	}

	protected virtual void OnPress(bool isDown)
	{
		if(isDown)
		{
			// A second touch while one is held is ignored, and a release counts only from the
			// touch that started the press.
			if (!m_Pressed)
			{
				m_TouchID = UICamera.currentTouchID;

				m_Pressed = true;
				m_Started = false;
				Transform cameraTransform = UICamera.currentCamera.transform;
				// The plane's normal points back toward the camera, so dragged points stay in a
				// plane parallel to the view through the pressed point.
				m_Plane = new Plane(cameraTransform.rotation * Vector3.back, UICamera.lastWorldPosition);
			}
		}
		else if (m_Pressed && m_TouchID == UICamera.currentTouchID)
			m_Pressed = false;
	}
	
	protected virtual void OnDrag(Vector2 delta)
	{
		if (m_Pressed && m_TouchID == UICamera.currentTouchID && enabled)
		{
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
			
			if (m_Plane.Raycast(ray, out dist))
			{
				_CurrentPos = ray.GetPoint(dist);
				Vector3 movePos = _CurrentPos - m_LastPos;
				m_LastPos = _CurrentPos;

				if (!m_Started)
				{
					m_Started = true;
					// The first sample only seeds m_LastPos, because the difference from an old
					// m_LastPos would be arbitrary.
					movePos = Vector3.zero;
				}

				if (movePos.x != 0f ||movePos.y != 0f)
				{
					// The delta is scaled along the object's local axes; e.g. _DragScale (1,0)
					// limits motion to local x. The cast gives z = 0, which also drops local z
					// motion.
					movePos = m_Transform.InverseTransformDirection(movePos);
					movePos.Scale((Vector3)_DragScale);
					movePos = m_Transform.TransformDirection(movePos);
				}
				
				m_Transform.position += movePos;
			}
		}
	}
}
