/*
 * Starts the train when a Bus enters either side trigger. m_Action allows only one start until a
 * Train-tagged collider reaches _StopTrigger, which resets the train and re-arms m_Action. A
 * separate trigger plays the horn once per stay of an object named Top, and only while both Top
 * and the Bus body are on screen.
 */
using UnityEngine;

public class TrainEvent : MonoBehaviour {
	public Train _Train;
	public GameObject _StopTrigger;
	public GameObject _LeftTrigger;
	public GameObject _RightTrigger;
	public GameObject _Trigger;
	private bool m_Action = true;
	private bool m_isHonking;
	private Bus bus;
	

	// Use this for initialization
	void Start () {
		bus = (App.MgrScene as Mgr_Exp)._Bus;
		Collider2DEvent.Get (_LeftTrigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (m_Action){
					_Train._TrainState = Train.TrainState.Driving;
					m_Action = false;
				}
			}
		};
		Collider2DEvent.Get (_RightTrigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (m_Action){
					_Train._TrainState = Train.TrainState.Driving;
					m_Action = false;
				}
			}
		};
		Collider2DEvent.Get (_StopTrigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Train")){
				_Train.RestTrainPos();
				m_Action = true;
			}
		};
		Collider2DEvent.Get (_Trigger).Event_TriggerStay2D += (GameObject go, Collider2D other) => {
			// m_isHonking clears only when Top exits, so a Top that stays inside honks once. If
			// visibility fails at first, a later stay step can still honk.
			if (other.transform.name == "Top"){
				if (!m_isHonking){
					if (other.GetComponent<Renderer>().isVisible){
						if (bus._BodySR.GetComponent<Renderer>().isVisible){
							App.MgrAudio.Play("cartoon_train-horn",false,1,1);
							m_isHonking = true;
						}
					}
				}
			}
		};
		Collider2DEvent.Get (_Trigger).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (other.transform.name == "Top"){
				m_isHonking = false;
			}
		};
	}

}
