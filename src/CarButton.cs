/*
 * A bus-selection button that sets the scene manager's m_OnClick flag to block a second click. It
 * plays a scale shake and a sound, and when the button is not free it asks the unlock manager. It
 * then starts loading the builder scene and stores a BusData for _ID. Lock and Unlock toggle the
 * lock image and grey or restore the sprites, and they do nothing on free buttons.
 */
using UnityEngine;
using System.Collections;

// 载具按钮
public class CarButton : MonoBehaviour
{
	// 游览车（领）
	public GameObject _Bus;
    // 游览巴士的 ID
    public int _ID;

    // 按钮声音
	public string _AudioName;

	// 指示该按钮是否*默认*为不上锁的
	public bool _IsFree;
	// 锁图片
	public GameObject _Lock;
	// 需要更改颜色的图片
	public SpriteRenderer[] _Sprites;

	void Start()
	{
		// The callback gives the bus's Rigidbody2D an upward impulse of 15. The object and the two
		// numbers are passed to RandomMethod unchanged.
		App.MgrTool.RandomMethod (_Bus, () => 
		{
			_Bus.GetComponent<Rigidbody2D> ().AddForce (Vector2.up * 15f, ForceMode2D.Impulse);
		}, 2f, 5f);
    }

    // 按钮的 单击方法
    void OnClick()
	{
        // 如果在单击后且在场景未切换前再次点击时
        if ((App.MgrScene as MS_SC).m_OnClick)
        {
            // 防止在单击后且未切换场景前再次点击
            return;
        }
        // 防止在点击后且未切换场景前再次点击
        (App.MgrScene as MS_SC).m_OnClick = true;
        // 播放按钮点击动效
        OnClickShake(gameObject, 0f);

		// 播放响声
		App.MgrAudio.Play (_AudioName, false, 1f, 1f);

		// 如果有上锁
		if ( ! _IsFree && ! App.MgrUnlock.CheckUnlock (() => {Unlock ();}, null) )
		{
            (App.MgrScene as MS_SC).m_OnClick = false;
            // The flag is cleared here because the unlock check failed, so a later click can try
            // again.
            return;
		}

		// 场景切换
		App.MgrLevel.Load ("builder", 1f, LoadType.LoadingCacheStreamFadeInAsync);
        // 传递游览车数据，这件事一定要在切换场景后进行，不然会取掉之前游览车的值
        App.MgrData._Bus = new BusData (_ID);
        // 不再被单击
        GetComponent<Collider2D>().enabled = false;
	}

    /// <summary>
    /// 点击时的按钮动画
    /// </summary>
    private void OnClickShake(GameObject gameObject, float delay = 0.2f)
    {
        StartCoroutine(IE_TweenPressShake(gameObject, delay));
    }
    /// <summary>
    /// Scales to 1.2, 0.9, 1.1, 1, 1.05 and then 1, with each step shorter than the last (0.1 s
    /// down to 0.05 s). Each tween is waited out before the next one starts, so the whole shake
    /// takes 0.45 s after the delay.
    /// </summary>
    private IEnumerator IE_TweenPressShake(GameObject gameObject, float delay)
    {
        yield return new WaitForSeconds(delay);

        Vector3 startScale = new Vector3(1, 1, 1);
        TweenScale.Begin(gameObject, 0.1f, startScale * 1.2f);
        yield return new WaitForSeconds(0.1f);

        TweenScale.Begin(gameObject, 0.09f, startScale * 0.9f);
        yield return new WaitForSeconds(0.09f);

        TweenScale.Begin(gameObject, 0.08f, startScale * 1.1f);
        yield return new WaitForSeconds(0.08f);

        TweenScale.Begin(gameObject, 0.07f, startScale * 1f);
        yield return new WaitForSeconds(0.07f);

        TweenScale.Begin(gameObject, 0.06f, startScale * 1.05f);
        yield return new WaitForSeconds(0.06f);

        TweenScale.Begin(gameObject, 0.05f, startScale * 1);
        yield return new WaitForSeconds(0.05f);
    }

    // 上锁
    public void Lock()
	{
		if ( _IsFree )
		{
			return;
		}
		// 激活锁图片
		_Lock.SetActive(true);

		// 循环所有图片，设置为灰色
		foreach ( var sprite in _Sprites )
		{
			sprite.color = Color.gray;
		}
	}

	// 开锁
	public void Unlock()
	{
		if ( _IsFree )
		{
			return;
		}
		// 关闭锁图片
		_Lock.SetActive(false);

		// 循环所有图片，设置为原色
		foreach ( var sprite in _Sprites )
		{
			sprite.color = Color.white;
		}
	}
}
