/*
 * A falling ball that reacts on its first touch of land or the bus. It plays a random clip, stops
 * colliding with the bus and fades after one second. At 1.5 seconds it is deactivated, returned to
 * the Default layer and made kinematic, so it can be reactivated and reused.
 */
using UnityEngine;

public class OceanQiu : MonoBehaviour {
	private Transform m_Transform;
	private bool m_OpenHit;

	void Start(){

		m_Transform = transform;

		Collider2DEvent.Get (gameObject).Event_ColliderEnter2D += (go, other) => {
			if(m_OpenHit)
				return;


			if(other.transform.CompareTag("Land")||other.transform.CompareTag("Bus")){

				m_OpenHit=true;
				App.MgrAudio.RandomPlay(new string[]{"ball_clip_1","ball_clip_2","ball_clip_3"},false);

				if(other.transform.CompareTag("Bus"))
				{
					other.transform.GetComponent<Bus>().RandomPlayDinoState(true);
				}

				gameObject.layer=LayerMask.NameToLayer("IgronBus");
				App.MgrTool.YieldMethod(1f,()=>{
					TweenAlpha.Begin(gameObject,0.5f,0);
				});

				App.MgrTool.YieldMethod(1.5f,()=>{
					m_Transform.GetComponent<Rigidbody2D>().isKinematic=true;
					gameObject.SetActive(false);
					gameObject.layer=LayerMask.NameToLayer("Default");

					m_OpenHit=false;
				});


			}
		};
	}
	
}
