/*
 * Extends DragObject with a clamped drag. On each enable, Init computes X and Y limits from
 * _MoveRange, the orthographic view size and _CenterPos. The OnDrag override repeats the base
 * plane raycast but clamps the new position into those limits. OnDrawGizmosSelected fills
 * _CenterPos from the position plus _FixCenter, and Init reads that stored value. RePos restores
 * the local position captured at the end of the last Init.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/DragRangeObject")]
[RequireComponent(typeof(BoxCollider2D))]
public class DragRangeObject : DragObject
{
	public enum Side
	{
		Center,
		Left,
		Right,
	}

	public Side _Side;
	
	public Vector2 _MoveRange;

	public Vector2 _FixCenter;

	[HideInInspector]
	public Vector3 _CenterPos;
	

	private Vector2 m_XMoveRange;

	private Vector2 m_YMoveRange;

	private Vector3 m_Pos;

	private Vector3 m_RePos;

	private bool m_Shifted;
	
	protected override void OnEnable()
	{
		base.OnEnable();
        Init();
	}

	private void Init()
	{
		if(!Camera.main.orthographic)
		{
			Debug.LogWarning("Main camera is not orthographic camera!");			
		}
		
		// Height and width are the world-space extent the orthographic main camera shows.
		float height = Camera.main.orthographicSize * 2;
		
		float width  = Camera.main.aspect * Camera.main.orthographicSize * 2;
		
		
		float offsetWidth =  (_MoveRange.x - width) * 0.5f;

		// A range narrower than the view pins x to _CenterPos.x. Otherwise x may travel half the
		// excess each way: _MoveRange.x 30 with a view width of 20 gives limits of _CenterPos.x
		// plus or minus 5.
		if(_MoveRange.x < width)
		{
			m_XMoveRange = new Vector2(_CenterPos.x,_CenterPos.x);
		}
		else
		{
			// Left or Right shifts the object by half the slack, on the first enable only, but the
			// limits still come from _CenterPos.
			switch(m_Shifted ? Side.Center : _Side)
			{
			case Side.Left:
				m_Transform.position = new Vector2(m_Transform.position.x + offsetWidth , m_Transform.position.y);
				break;
			case Side.Right:
				m_Transform.position = new Vector2(m_Transform.position.x - offsetWidth , m_Transform.position.y);
				break;
			}
			m_Shifted = true;
			m_XMoveRange = new Vector2(_CenterPos.x - (_MoveRange.x - width)*0.5f,_CenterPos.x + (_MoveRange.x - width)*0.5f);
		}



		// Same rule for y: a range shorter than the view height leaves no vertical movement.
		if(_MoveRange.y < height)
		{
			m_YMoveRange = new Vector2(_CenterPos.y,_CenterPos.y);
		}
		else
		{
			m_YMoveRange = new Vector2(_CenterPos.y - (_MoveRange.y - height)*0.5f , _CenterPos.y + (_MoveRange.y - height)*0.5f);
		}
		// Recorded after any side shift and again on every enable, so RePos returns to the
		// position current at the latest enable.
		m_Pos = m_Transform.position;
		m_RePos = m_Transform.localPosition;
	}

	public void RePos()
	{
		m_Transform.localPosition = m_RePos;
	}

	protected override void OnDrag(Vector2 delta)
	{
		if (m_Pressed && m_TouchID == UICamera.currentTouchID && enabled)
		{
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
			
			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
			
			if (m_Plane.Raycast(ray, out dist))
			{
				Vector3 currentPos = ray.GetPoint(dist);
				Vector3 movePos = currentPos - m_LastPos;
				m_LastPos = currentPos;
				
				if (!m_Started)
				{
					m_Started = true;
					movePos = Vector3.zero;
				}
				
				if (movePos.x != 0f ||movePos.y != 0f)
				{
					movePos = m_Transform.InverseTransformDirection(movePos);
					movePos.Scale((Vector3)_DragScale);
					movePos = m_Transform.TransformDirection(movePos);
				}
				// Starting from the transform's current position means moves made elsewhere are
				// kept before clamping.
				m_Pos = m_Transform.position;
				
				m_Pos += movePos ;
				m_Pos.x = Mathf.Clamp(m_Pos.x, m_XMoveRange.x , m_XMoveRange.y);
				m_Pos.y = Mathf.Clamp(m_Pos.y, m_YMoveRange.x , m_YMoveRange.y);
				m_Transform.position = m_Pos;
			}
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		// Runs in the editor while the object is selected; Init later uses the value stored here
		// as its centre.
		_CenterPos = new Vector3(transform.position.x + _FixCenter.x , transform.position.y + _FixCenter.y);
		Gizmos.DrawWireCube(transform.position,new Vector3(_MoveRange.x,_MoveRange.y,0));
		Gizmos.DrawSphere(_CenterPos,0.2f);
	}
}
