/*
 * Flies a collected gift into the bus. MoveToBus parents it to _Target and eases it to the target
 * origin while _Prop hops up _OffestY and drops back, shrinking. An effect then spawns at the
 * target, and everything is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Gift : MonoBehaviour
{
	public GameObject _Prop;
	public GameObject _Effect;
	public Transform _Target;

	public int _OffestY = 5;
	public float _ScaleRatio = 0.2f;

	public void MoveToBus ()
	{
		StartCoroutine (IE_Move ());
	}

	IEnumerator IE_Move ()
	{
		App.MgrAudio.MultPlay("item_jump", 1, 1);

		transform.parent = _Target;
		TweenPosition tp = TweenPosition.Begin (gameObject, 1.2f, Vector3.zero);
		tp.method = UITweener.Method.EaseIn;
		TweenScale.Begin (_Prop, 0.5f, Vector3.one);
		iTween.MoveBy (_Prop, iTween.Hash ("y", _OffestY, "time", 0.6f, "easeType", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.6f);
		TweenScale.Begin (_Prop, 0.5f, Vector3.one * 0.4f);
		iTween.MoveBy (_Prop, iTween.Hash ("y", -_OffestY, "time", 0.6f, "easeType", iTween.EaseType.easeInCubic));

		// Waits 0.5 of the 0.6-second fall, so the effect appears just before the prop lands.
		yield return new WaitForSeconds (0.5f);
		GameObject go = Instantiate (_Effect);
		go.transform.parent = _Target;
		go.transform.localPosition = Vector3.zero;
		App.MgrAudio.MultPlay("item_collect_1", 1, 1);

		yield return new WaitForSeconds (0.5f);
		Destroy (_Prop);
		Destroy (go);
		Destroy (gameObject);
	}
}
