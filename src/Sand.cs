/*
 * When a Bus enters _Sand, hides it, shows the explosion particles, plays a splat, and destroys
 * this whole object in the YieldMethod callback.
 */
using UnityEngine;
public class Sand : MonoBehaviour {

	public GameObject _Sand;
	public GameObject _ExplosionPs; 

	void Start () {
		Collider2DEvent.Get (_Sand).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				_ExplosionPs.SetActive(true);
				_Sand.SetActive(false);
				App.MgrAudio.MultPlay("mud_splat_cake",1,1);
				App.MgrTool.YieldMethod(0.8f,()=>{
					Destroy(gameObject);
				});
			}
		};

	}
}
