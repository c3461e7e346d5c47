/*
 * Fades a button in and moves it to (-4, 2, 0) depending on the device-model check. When the bus
 * touches this trigger, it fades the button out and destroys the button's parent one second later.
 */
using UnityEngine;

public class RightButton : MonoBehaviour
{
	// 按钮的 Object
	public GameObject _RightButton;
	// 二维碰撞器
	private Collider2D m_Co;

	void Start ()
	{
        // 初始化按钮
        m_Co = GetComponent<Collider2D>();

		// 右下角按钮的出现动画
		TweenAlpha.Begin(_RightButton, 0.5f, 1f);

        // 检查机型
        Detection.DetectionDeviceModel(_RightButton, () => 
        {
            _RightButton.transform.localPosition = new Vector3(-4, 2, 0);
        }, true);
		

		// 游览车与按钮进行碰撞时
		Collider2DEvent.Get (this.gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => 
		{
            // The collider is disabled so the bus cannot retrigger this during the one-second
            // fade.
            if (other.CompareTag(TagName._Bus))
			{
				// 右下角按钮消失动画
				TweenAlpha.Begin(_RightButton, 1, 0);
				// 销毁按钮
				Destroy (_RightButton.transform.parent.gameObject, 1);
				// 无法再次碰撞
				m_Co.enabled = false;
			}
		};
	}
}
