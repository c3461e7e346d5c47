/*
 * Animates a collected item into the bus. The item re-parents under _Target and slides to its
 * origin while the prop pops up and back down as it grows. It then spawns an effect, plays a sound
 * and destroys itself about 1.6 s after MoveToBus.
 */
using UnityEngine;
using System.Collections;

public class Treasure : MonoBehaviour {
	
	public GameObject _Prop;
	public GameObject _Effect ;
	public Transform _Target;
	public int _OffestY = 5;
	public float _ScaleRatio = 0.2f;

	void Start () {
		// The prop starts small, at 0.2 by default, and grows during the pickup.
		_Prop.transform.localScale = Vector3.one * _ScaleRatio ;
	}
	public void MoveToBus()
	{
		StartCoroutine(IE_Move());
	}
	
	IEnumerator IE_Move()
	{
		transform.parent = _Target;
		TweenPosition tp = TweenPosition.Begin(this.gameObject, 1.2f , Vector3.zero);
		tp.method = UITweener.Method.EaseIn;
		TweenScale.Begin(_Prop , 0.5f , Vector3.one);
		
		iTween.MoveBy(_Prop, iTween.Hash(
			"y" , _OffestY ,
			"time" , 0.6f , 
			"easeType" , iTween.EaseType.easeInOutQuad
		));
		
		yield return new WaitForSeconds(0.6f);
		
		TweenScale.Begin(_Prop , 0.5f , Vector3.one * 0.8f) ;
		// Moves down by the same height, so the prop ends at its starting offset.
		iTween.MoveBy(_Prop, iTween.Hash(
			"y" , -_OffestY ,
			"time" , 0.6f , 
			"easeType" , iTween.EaseType.easeInCubic
		));
		
		yield return new WaitForSeconds(0.5f);
		
		GameObject go = GameObject.Instantiate(_Effect);
		
		go.transform.parent = _Target ;
		go.transform.localPosition = Vector3.zero ;
		
		App.MgrAudio.MultPlay("item_collect_1" , 1 , 1);
		
		yield return new WaitForSeconds(0.5f);
		
		Destroy(_Prop);
		Destroy(go);
		Destroy(this.gameObject);
	}
}
