/*
 * In LateUpdate, moves this camera toward _Target with a smoothed lerp plus fixed offsets, and can
 * clamp it to a rectangle. Awake turns off multi-touch on every UICamera. When either bound is
 * non-zero, Awake enables the clamp and narrows the X bounds by how much wider the camera's aspect
 * is than _DefaultResolution.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/CameraFollow")]
public class CameraFollow : MonoBehaviour
{
	public float _XSmooth = 1;

	public float _YSmooth = 1;

	public Vector2 _MaxXAndY;

	public Vector2 _MinXAndY;

	public Transform _Target;

	public float _XOffset;

	public float _YOffset;

	public Vector2 _DefaultResolution = new Vector2(1024,768);

	public bool _isFollow = true;

	private Transform m_Transform;

	private bool m_Limit;
	
	void Awake()
	{
		m_Transform = transform;
		foreach (UICamera item in FindObjectsOfType<UICamera>())
		{
			item.allowMultiTouch = false;
		}
		if (_MaxXAndY != Vector2.zero || _MinXAndY != Vector2.zero)
		{
			m_Limit = true;
			// Example: orthographicSize 5 and aspect 16/9 (about 1.778) against 1024/768 (about
			// 1.333) gives 0.444 * 5 = 2.22, so max X drops by 2.22 and min X rises by 2.22.
			_MaxXAndY.x -= (GetComponent<Camera>().aspect - _DefaultResolution.x / _DefaultResolution.y) * GetComponent<Camera>().orthographicSize;
			_MinXAndY.x += (GetComponent<Camera>().aspect - _DefaultResolution.x / _DefaultResolution.y) * GetComponent<Camera>().orthographicSize;
		}
		else
		{
			m_Limit = false;
		}
	}
	
	void LateUpdate()
	{
		if (_Target && _isFollow)
		{
			FollowTarget();
		}
	}

	private void FollowTarget()
	{
		// The lerp factor is Time.time times the smoothing, and Mathf.Lerp clamps it to 1. With
		// the default 1, after one second the camera lands directly on target plus offset each
		// frame.
		float x = Mathf.Lerp(m_Transform.position.x, _Target.position.x, Time.time * _XSmooth) + _XOffset;
		float y = Mathf.Lerp(m_Transform.position.y, _Target.position.y, Time.time * _YSmooth) + _YOffset;
		// Clamping comes after the offsets are added, so an offset cannot push the camera past the
		// bounds.
		if (m_Limit)
		{
			if (x > _MaxXAndY.x)
			{
				x = _MaxXAndY.x;
			}
			if (x < _MinXAndY.x)
			{
				x = _MinXAndY.x;
			}
			if (y > _MaxXAndY.y)
			{
				y = _MaxXAndY.y;
			}
			if (y < _MinXAndY.y)
			{
				y = _MinXAndY.y;
			}
		}
		m_Transform.position = new Vector3(x, y, m_Transform.position.z);
	}
}
