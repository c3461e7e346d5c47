/*
 * Retires a ball group: each ball moves to the IgronBus layer, starts fading after 2 seconds and
 * is destroyed at 4.
 */
using UnityEngine;

public class HaiYangQiuControl : MonoBehaviour
{
	public GameObject[] _OceanBall;
	public bool _Hit;

	public void DestroyOceanBall ()
	{
		for (int i = 0; i < _OceanBall.Length; i++) {
			_OceanBall [i].layer = LayerMask.NameToLayer ("IgronBus");
			TweenAlpha.Begin (_OceanBall [i], 2f, 0).delay = 2f;
			Destroy (_OceanBall [i], 4f);
		}
	}
}
