/*
 * Launches the Bus once both wheels are inside _Trigger and it is in the Forword state. It takes
 * control, levels and freezes the Bus's rotation, swaps in stiffer suspension, adds a force, and
 * sets seated dinos to Suprise; YieldMethod callbacks later hand control back and restore the
 * joints. While _Bridge is visible, Update spaces and tilts the pieces in _Lefts and _Rights to
 * match its gap to _DiBu.
 */
using UnityEngine;

public class SpringBridge : MonoBehaviour {

	public GameObject _Bridge;
	public GameObject _DiBu;
	public GameObject _Trigger;
	public int _UpForce = 80000;
	public int _RightForce = 30000;
	public GameObject[] _Lefts;
	public GameObject[] _Rights;

	private Bus M_Bus;
	private float m_Dis;
	private bool m_Left;
	private bool m_Right;
	private float m_Height =1.7f;
	private float Angle = 14;
	// Use this for initialization
	void Start () {
		Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("LeftWheel")){
				m_Left = true;
			}
			if (other.CompareTag("RightWheel")){
				m_Right = true;
			}
			// Each flag is set by its own wheel's entry and cleared on exit or launch, so a launch
			// needs both wheels inside at the same time.
			if (m_Left && m_Right){
				M_Bus = (App.MgrScene as Mgr_Exp)._Bus;
				if (M_Bus && M_Bus._BusState == Bus.BusState.Forword){
					M_Bus._ControlState = Bus.ControlState.SystemControl;
					M_Bus.transform.localRotation = Quaternion.Euler(0,0,0);
					M_Bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
					JointSuspension2D js = new JointSuspension2D();
					js.frequency = 10;
					js.dampingRatio = 0.7f;
					js.angle = 90;
					M_Bus.SettingJointSus(js);
					// With the defaults, this adds (30000, 80000) in one call, using the default
					// ForceMode2D.Force.
					M_Bus.GetComponent<Rigidbody2D>().AddForce(new Vector2(_RightForce,_UpForce));
					App.MgrAudio.Play("spring_release",false,1,1);
					m_Left = false;
					m_Right = false;
					App.MgrTool.YieldMethod(0.5f,()=>{
						M_Bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
						M_Bus._ControlState = Bus.ControlState.PlayerControl;
					});
					for (int i = 0; i < M_Bus._Seats.Length; i++) {
						// A _DinoID of -1 marks an empty seat, whose _Dino is left untouched.
						if (M_Bus._Seats[i]._DinoID != -1){
							M_Bus._Seats[i]._Dino._DinoState = Dino.DinoState.Suprise;
						}
					}

					App.MgrTool.YieldMethod(2,()=>{
						M_Bus.CheckBusState();
						M_Bus.RestoreJointSus();
					});
				}
			}
		};
		Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("LeftWheel")){
				m_Left = false;
			}
			if (other.CompareTag("RightWheel")){
				m_Right = false;
			}
		};

	}
	void Update(){
		if (_Bridge.GetComponent<Renderer>().isVisible){
			SpringEvent();
		}

	}

	private void SpringEvent(){
		// 弹跳
		m_Dis = _Bridge.transform.position.y - _DiBu.transform.position.y;

		// For example, with m_Dis 1.7 and five _Lefts, margin is 0.34 and rotateAngle is
		// 14/1.7*1.7 = 14 degrees. Piece i then sits at y = i*0.34 - 0.17.
		float margin = m_Dis / _Lefts.Length;
		float rotateAngle = Angle/ m_Height * m_Dis;
		// This runs every visible frame, so the sound is requested on each frame the gap stays
		// under 1.5.
		if (m_Dis < 1.5f){
			App.MgrAudio.Play("spring_hit",false,1,1);
		}
		// Index 0 is skipped, and neighbouring pieces tilt in opposite directions.
		for (int i = 1; i < _Lefts.Length; i++) {
			_Lefts[i].transform.localPosition = new Vector3 (0, i*margin - margin*0.5f, 0);
			if (i%2 == 1){
				_Lefts[i].transform.localRotation = Quaternion.Euler(0, 0, rotateAngle);
			}else{
				_Lefts[i].transform.localRotation = Quaternion.Euler(0, 0, - rotateAngle);
			}
		}
		for (int i = 1; i < _Rights.Length; i++) {
			_Rights[i].transform.localPosition = new Vector3 (0, i*margin - margin*0.5f, 0);
			if (i%2 == 1){
				_Rights[i].transform.localRotation = Quaternion.Euler(0, 0, rotateAngle);
			}else{
				_Rights[i].transform.localRotation = Quaternion.Euler(0, 0, - rotateAngle);
			}
		}
	}
	

}
