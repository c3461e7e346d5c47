/*
 * A coin the bus collects. On first contact its collider is removed so that it triggers once.
 * GlodMove parents the coin to the bus props transform and eases it there over 0.8 seconds while
 * _Glod hops up _OffestY and back. It then spawns the effect and destroys all of it 0.5 seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class Glod : MonoBehaviour{
	public GameObject _Glod;
	public GameObject _Effect;
	public float _OffestY = 1;

	private Transform _Target;
	private Collider2D m_GlodCo;
	private Animator m_GlodAni;
	void Start(){
		m_GlodCo = GetComponent<Collider2D> ();
		m_GlodAni = _Glod.GetComponent<Animator> ();

		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (go, other) => {
			if(other.CompareTag("Bus")){
				Destroy(m_GlodCo);
				App.MgrAudio.MultPlay("coin_magic",1,1);
				// Reads the props transform from the hitting collider, so the Bus component must
				// sit on the object tagged Bus.
				_Target = other.GetComponent<Bus>()._PropsTr;
				StartCoroutine(GlodMove());
			}
		};
	}

	IEnumerator GlodMove(){
		m_GlodAni.Play("Rotate");
		transform.parent = _Target;
		TweenPosition tp = TweenPosition.Begin (gameObject, 0.8f, Vector3.zero);
		tp.method = UITweener.Method.EaseIn;
		iTween.MoveBy (_Glod, iTween.Hash ("y", _OffestY, "time", 0.4f, "easeType", iTween.EaseType.easeInOutQuad));
		yield return new WaitForSeconds (0.4f);
		iTween.MoveBy (_Glod, iTween.Hash ("y", -_OffestY, "time", 0.4f, "easeType", iTween.EaseType.easeInCubic));
		yield return new WaitForSeconds (0.4f);
		GameObject go = Instantiate (_Effect);
		go.transform.parent = _Target;
		go.transform.localPosition = Vector3.zero;
		App.MgrAudio.MultPlay("item_collect_1", 1, 1);
		yield return new WaitForSeconds (0.5f);
		Destroy (_Glod);
		Destroy (go);
		Destroy (gameObject);
	}
}
