/*
 * Lets a water surface react when an object tagged as a left or right wheel enters its trigger. It
 * spawns a child splash particle whose colour, speed and lifetime come from _Color and the wheel's
 * velocity. It may also play a splash sound. The sound object and the splash each destroy
 * themselves when their time runs out.
 */
using UnityEngine;

public class SimulationWater : MonoBehaviour
{
	// 涟漪（基类）
	public GameObject _Splash;
    // 涟漪音效（基类）
    public AudioClip _SplashAudio;

    // 水的颜色
    public Color32 _Color;

	// 最近一次的流水音效的播放时间
	private float m_LastWaterAudioTime = 0;

    void Start()
    {
        // 绑定碰撞事件
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) =>
        {
            if ( other.CompareTag(TagName._LeftWheel) || other.CompareTag(TagName._RightWheel) )
            {
                // 播放涟漪
                Splish(other.GetComponent<Rigidbody2D>().velocity);
			}
        };
	}

    /// <summary>
    /// 播放涟漪
    /// </summary>
    /// <param name="velocity"></param>
    private void Splish(Vector2 velocity)
    {
        // The duration grows with speed as 0.2 + |vx| + |vy|. For a velocity of (2, -3), time is
        // 5.2, the volume is 2.6 (AudioSource limits it to 1), and the particle speed is 4 + (7.5
        // + 1)² = 76.25.
        if (_Splash)
        {
			// 涟漪持续时间
			float time = 0.2f
				+ Mathf.Abs(velocity.x) * 1
			+ Mathf.Abs(velocity.y) * 1;
			// 播放浪花声效
			if (GetComponent<Renderer>().isVisible && _SplashAudio && Time.time - m_LastWaterAudioTime > Random.Range(0.15f, 0.3f))
			{
				// This is reached only when the water is visible to a camera and more than
				// 0.15–0.3 s (drawn fresh each time) has passed since the last splash sound.
				GameObject sound = new GameObject("Audio:" + _SplashAudio.name);
				sound.transform.parent = transform;
				// 添加声效渲染器
				AudioSource audioSource = sound.AddComponent<AudioSource>();
				// 声音片段
				audioSource.clip = _SplashAudio;
				// 声音强度
				audioSource.volume = time * 0.5f;
				audioSource.Play ();
				// 删除声音对象
				Destroy(sound, _SplashAudio.length);
				// 记录最近一次声效的播放时间
				m_LastWaterAudioTime = Time.time;
            }

            // 创建涟漪
            GameObject splish = Instantiate(_Splash);
            // 把地面（基座）设为涟漪的父物体
            splish.transform.parent = transform;
            // 同时和基座保持相同的坐标
            splish.transform.localPosition = new Vector3(0, 0, 0);

            // 获得粒子特效组件
            ParticleSystem particle = splish.GetComponent<ParticleSystem>();
            // 设置水的颜色
            particle.startColor = _Color;
            // 设置涟漪的速度
            particle.startSpeed =
                4
                + Mathf.Pow(Mathf.Abs(velocity.y * 2.5f) + 1, 2);
            // 设置涟漪的的生命周期
            particle.startLifetime = time;
			// 让涟漪的图层和基座一样
			particle.GetComponent<Renderer>().sortingLayerName = GetComponent<Renderer> ().sortingLayerName;
			// 让涟漪的排序和基座一样
			particle.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer> ().sortingOrder;
			// 激活涟漪
			particle.Play();
			// 定时删除效果
			Destroy(splish, time);
        }
    }
}
