/*
 * Drifts a cloud at a random speed within a band _MoveWidth wide centred on the main camera. When
 * it leaves the band, it wraps to the opposite edge at height m_Y above the camera, with a new
 * random speed and scale. After a wrap it may hide through App.MgrTool.YieldMethod, and
 * FixedUpdate skips all movement while m_HideFlag is set.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/CloudSmartMove")]
public class CloudSmartMove : MonoBehaviour
{
	public float _MoveWidth = 80f;
	public float _MinSpeed = 0.1f;
	public float _MaxSpeed = 0.5f;

	private float m_Speed;
	private Transform m_Transform;
	private Transform m_Camera;
	private float m_Y;
	private bool m_HideFlag = false;
	private SpriteRenderer m_Sprite;

	void Start()
	{
		m_Sprite = GetComponent<SpriteRenderer>();
		m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
		m_Transform = transform;
		m_Camera = Camera.main.transform;
		// m_Y is picked once, so every respawn places this cloud at the same height above the
		// camera.
		m_Y = Random.Range(5f,11f);
		// Rescales the width from a 16:12 reference aspect to the camera's aspect; e.g. 80 on a
		// 16:9 screen becomes 80 / 1.333 * 1.778, about 106.7.
		_MoveWidth = _MoveWidth / (16.0f/12.0f) * Camera.main.aspect;
	}

	void FixedUpdate()
	{
		if(m_HideFlag)
		{
			return;
		}
		// Inside FixedUpdate, Time.deltaTime gives the fixed timestep.
		m_Transform.Translate(Vector3.right * Time.deltaTime * m_Speed);
		// Passing the right edge relative to the camera sends the cloud to the left edge. Falling
		// behind the left edge, for example when the camera moves right, sends it to the right
		// edge.
		if(m_Transform.position.x - m_Camera.position.x > _MoveWidth * 0.5f)
		{
			m_Transform.position = new Vector3(m_Camera.position.x - _MoveWidth * 0.5f, m_Y + m_Camera.position.y , m_Transform.position.z);
			m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
			m_Transform.localScale = Vector3.one * Random.Range(0.8f,1.2f);
			// About 30% of respawns hide the cloud. The delayed callback brings it back at
			// the edge it was respawned at.
			if(Random.value > 0.7f)
			{
				m_HideFlag = true;
				m_Sprite.enabled = false;
				// The callback recomputes the edge from the camera position when it fires, not
				// where the camera was when the cloud hid.
				App.MgrTool.YieldMethod(3,()=>{
					m_HideFlag = false;
					m_Sprite.enabled = true;
					m_Transform.position = new Vector3(m_Camera.position.x - _MoveWidth * 0.5f, m_Y + m_Camera.position.y , m_Transform.position.z);
					m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
					m_Transform.localScale = Vector3.one * Random.Range(0.8f,1.2f);
				});
			}
		}
		else if(m_Camera.position.x - m_Transform.position.x > _MoveWidth * 0.5f)
		{
			m_Transform.position = new Vector3(m_Camera.position.x + _MoveWidth * 0.5f, m_Y + m_Camera.position.y , m_Transform.position.z);
			m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
			m_Transform.localScale = Vector3.one * Random.Range(0.8f,1.2f);
			if(Random.value > 0.7f)
			{
				m_HideFlag = true;
				m_Sprite.enabled = false;
				App.MgrTool.YieldMethod(3,()=>{
					m_HideFlag = false;
					m_Sprite.enabled = true;
					m_Transform.position = new Vector3(m_Camera.position.x + _MoveWidth * 0.5f, m_Y + m_Camera.position.y , m_Transform.position.z);
					m_Speed = Random.Range(_MinSpeed,_MaxSpeed);
					m_Transform.localScale = Vector3.one * Random.Range(0.8f,1.2f);
				});
			}
		}
	}
}
