/*
 * A ball that reacts to the bus. The first hit plays a sound, makes the dinos react and moves this
 * ball off the bus layer. One second later, the shared control retires the whole group once.
 */
using UnityEngine;

//海洋球可以破碎
public class OceanBall : MonoBehaviour
{
	public HaiYangQiuControl _Control;

	void Start ()
	{
		Collider2DEvent.Get (gameObject).Event_ColliderEnter2D += (go, other) => {
			if (other.transform.CompareTag ("Bus")&&!_Control._Hit) {
				App.MgrTool.YieldMethod(1, delegate() {
					if(_Control._Hit)
						return;

					_Control._Hit=true;
					_Control.DestroyOceanBall();
				});
				App.MgrAudio.MultPlay("car_falldown_hit",1,1);

				(App.MgrScene as Mgr_Exp)._Bus.RandomPlayDinoState(true);

				gameObject.layer=LayerMask.NameToLayer("IgronBus");

				Collider2DEvent.Get (gameObject).Event_TriggerEnter2D = null;
			}
		};
	}
}
