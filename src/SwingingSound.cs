/*
 * Plays a wheel-rotation sound when an object named TriggerPoint enters this trigger while
 * _Visible's renderer is on screen. The clip is chosen by whether that object is right of this
 * one. An object at the same x counts as left.
 */
using UnityEngine;

public class SwingingSound : MonoBehaviour
{
    // 可见性测试对象（如车轮）
    public GameObject _Visible;

    void Start()
    {
        // 绑定触发事件
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) =>
        {
            // 如果触发器检测到冲击力传感器与本触发器的碰撞
            // 同时可见性测试对象是可见的时候
            if ( other.name == "TriggerPoint" && _Visible.GetComponent<Renderer>().isVisible )
            {
                // 如果冲击力传感器在触发器的右侧
                if ( other.transform.position.x > gameObject.transform.position.x )
                {
                    // 播放从右边刮出的声音（的其中一种）
                    App.MgrAudio.Play("iron_wheel_rotate_2", false, 1, 1);
                }
                else 
                {
                    // 播放从左边刮出的声音（的其中一种）
                    App.MgrAudio.Play("iron_wheel_rotate_1", false, 1, 1);
                }
            }
        };
    }
}
