/*
 * Whenever a Bus-tagged collider enters _Trigger, plays one of two pop sounds and turns particle
 * emission on; the YieldMethod callback (1) turns it off again.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

	public GameObject _Trigger;
	public ParticleSystem _ParticleSystem;
	// Use this for initialization
	void Start () {
		_ParticleSystem.enableEmission = false;
		Collider2DEvent.Get (_Trigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				App.MgrAudio.RandomPlay(new string[]{"bubbles_pop_1","bubbles_pop_2"}, false);
				_ParticleSystem.enableEmission = true;
				App.MgrTool.YieldMethod(1,()=>{
					_ParticleSystem.enableEmission = false;
				});
			}
		};
	}
	
}
