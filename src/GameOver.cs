/*
 * Ends the level when the bus reaches a sign. A stay trigger hands the bus to system control,
 * stops the looping music and pushes every wheel at 10 units per second. An enter trigger on the
 * stop zone then brakes the bus and cheers the seated dinos. It stops the engine after 0.7 seconds
 * and spawns the victory interface at the camera after 2 seconds. m_Stop, set by the stop zone,
 * silences the first trigger from then on.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
	public GameObject _Trigger;
	public GameObject _Stop;
	public GameObject _VictoryInterface;
	private Bus bus;
	private GameObject m_Camera;

	/// <summary>
	/// Once true, the stay handler stops re-forcing autopilot and wheel speed, which it would
	/// otherwise do on every physics step while the bus stays inside.
	/// </summary>
	private bool m_Stop;

	void Start ()
	{
		bus = (App.MgrScene as Mgr_Exp)._Bus;
		m_Camera = Camera.main.gameObject;

		//牌子触发区
		Collider2DEvent.Get (_Trigger).Event_TriggerStay2D += (go, other) => {
			if (other.CompareTag ("Bus") && !m_Stop) {
                App.MgrAudio.Play("suny_road_trip_short8s", false, 1, 1).volume=0.5f;

                if (App.MgrAudio.IsPlaying("196_loop3_sunny-road-trip_0012"))
                {
                    App.MgrAudio.Stop("196_loop3_sunny-road-trip_0012");
                }
                if (App.MgrAudio.IsPlaying("196_loop4_sunny-road-trip_0012"))
                {
                    App.MgrAudio.Stop("196_loop4_sunny-road-trip_0012");
                }
                if (App.MgrAudio.IsPlaying("196_loop5_sunny-road-trip_0012"))
                {
                    App.MgrAudio.Stop("196_loop5_sunny-road-trip_0012");
                }

				bus._ControlState = Bus.ControlState.SystemControl;
				bus._BusState = Bus.BusState.AutoPilot;
				for (int i = 0; i < bus._Wheels.Length; i++) {
					bus._Wheels [i].GetComponent<Rigidbody2D> ().velocity = new Vector2 (10, 0);
				}
			}
		};

		//牌子停止区
		Collider2DEvent.Get (_Stop).Event_TriggerEnter2D += (go, other) => {
			if (other.CompareTag ("Bus")) {
				m_Stop = true;
				bus._BusState = Bus.BusState.LostController;
				bus._BusState = Bus.BusState.Brake;
				for(int i=0;i<bus._Seats.Length;i++)
				{
					if(bus._Seats[i]._DinoID!=-1)
					{
						bus._Seats[i]._Dino._DinoState=Dino.DinoState.Happy;
					}

				}
				// Seat 0 is set after the loop, so its dino ends in CarInIdle rather than Happy;
				// this line expects seat 0 to hold a dino.
				bus._Seats[0]._Dino._DinoState=Dino.DinoState.CarInIdle;
				for (int i = 0; i < bus._Wheels.Length; i++) {
					bus._Wheels [i].GetComponent<Rigidbody2D> ().drag=10;
					bus._Wheels [i].GetComponent<Rigidbody2D> ().constraints = RigidbodyConstraints2D.FreezeRotation;
				}
				App.MgrTool.YieldMethod (0.7f, () => {
					bus.StopEngine=true;
					bus._BusAudioState= Bus.BusAudioState.Stop;
				});

				//弹出界面
				App.MgrTool.YieldMethod (2.0f, () => {
					Vector3 pos = new Vector3 (m_Camera.transform.position.x, m_Camera.transform.position.y, 0);
					GameObject victoryInterface = Object.Instantiate (_VictoryInterface);
					victoryInterface.transform.position = pos;
				});

				// Clearing the handler makes the stop sequence run only once.
				Collider2DEvent.Get (_Stop).Event_TriggerEnter2D = null;
			}
		};
	}
}
