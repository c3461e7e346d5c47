/*
 * Drifts this object right at a random speed. When it passes the right edge of a _MoveWidth band
 * centred on local x = 0, it wraps to the left edge and picks a new speed.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/CloudMove")]
public class CloudMove : MonoBehaviour
{
	public int _MoveWidth = 4096;
	public float _MinSpeed = 0.01f;
	public float _MaxSpeed = 0.05f;

	private float m_Speed;
	private Transform m_Transform;

	void Start()
	{
		m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
		m_Transform = transform;
	}

	void Update()
	{
		m_Transform.Translate(Vector3.right * Time.deltaTime * m_Speed);
		if(m_Transform.localPosition.x > _MoveWidth * 0.5f)
		{
			// This two-argument Vector3 sets local z to 0.
			m_Transform.localPosition = new Vector3(_MoveWidth * -0.5f , m_Transform.localPosition.y);
			m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
		}
	}
}
