/*
 * A bridge whose two leaves rest at _MaxAngle. A Bus entering a side trigger from outside enables
 * that side's bridge collider. While a wheel stays in that collider, both leaves are set lower in
 * proportion to how far the wheel has moved past the leaf. When the Bus leaves a side trigger on
 * its outer side, both leaves tween back to _MaxAngle over 0.5.
 */
using UnityEngine;

public class RotateBridge : MonoBehaviour {

	public GameObject _LeftTrigger;
	public GameObject _RightTrigger;
	public Collider2D _LeftBridgeTri;
	public Collider2D _RightBridgeTri;
	public GameObject _LeftBridge;
	public GameObject _RightBridge;

	private bool m_Left;
	private bool m_Right;
	public float _BridgeHight = 10f; 
	public float _MaxAngle = 25f;



	// Use this for initialization
	void Start () {
		Init ();
		Collider2DEvent.Get (_LeftTrigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				// 如果在桥的右边则无效
				if (other.transform.position.x > _LeftTrigger.transform.position.x)
					return;
				App.MgrAudio.MultPlay("rotate_up",1,1);
				// Only one bridge collider is enabled at a time, so only the side the Bus arrived
				// from drives the angle.
				_LeftBridgeTri.enabled = true;
				_RightBridgeTri.enabled = false;
			}
		};


		Collider2DEvent.Get (_RightTrigger).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (other.transform.position.x < _RightTrigger.transform.position.x)
					return;
				App.MgrAudio.MultPlay("rotate_up",1,1);
				_LeftBridgeTri.enabled = false;
				_RightBridgeTri.enabled = true;
			}
		};

		// The raise happens only when the Bus leaves a trigger outward. For example, after
		// crossing left to right, it comes from the right trigger's exit, not the left one.
		Collider2DEvent.Get (_LeftTrigger).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (other.transform.position.x > _LeftTrigger.transform.position.x)
					return;
				App.MgrAudio.MultPlay("rotate_down",1,1);
				TweenRotation.Begin(_LeftBridge,0.5f,Quaternion.Euler(0,0,_MaxAngle));
				TweenRotation.Begin(_RightBridge,0.5f,Quaternion.Euler(0,0,_MaxAngle));
			}
		};

		Collider2DEvent.Get (_RightTrigger).Event_TriggerExit2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				if (other.transform.position.x < _RightTrigger.transform.position.x)
					return;
				App.MgrAudio.MultPlay("rotate_down",1,1);
				TweenRotation.Begin(_LeftBridge,0.5f,Quaternion.Euler(0,0,_MaxAngle));
				TweenRotation.Begin(_RightBridge,0.5f,Quaternion.Euler(0,0,_MaxAngle));
			}
		};
		// This runs each physics step a RightWheel stays inside and sets both leaves to the same
		// angle directly, with no tween.
		Collider2DEvent.Get (_LeftBridgeTri.gameObject).Event_TriggerStay2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("RightWheel")){
				float distance = other.transform.position.x - _LeftBridge.transform.position.x;
				distance = Mathf.Clamp (distance, 0, _BridgeHight);
				// For example, with _MaxAngle 25 and _BridgeHight 10, a wheel 4 past the leaf
				// gives 25 - 4/10*25 = 15 degrees. A distance of 10 or more gives 0, and a
				// negative distance clamps to 0 and keeps 25.
				float rotationNum = _MaxAngle- distance/_BridgeHight *_MaxAngle;
				_LeftBridge.transform.localRotation =Quaternion.Euler(0,0,rotationNum);
				_RightBridge.transform.localRotation =Quaternion.Euler(0,0,rotationNum);
			}
		};
		Collider2DEvent.Get (_RightBridgeTri.gameObject).Event_TriggerStay2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("LeftWheel")){
				// Distance is measured leftward from the right leaf to a LeftWheel.
				float distance = _RightBridge.transform.position.x - other.transform.position.x;
				distance = Mathf.Clamp (distance, 0, _BridgeHight);
				float rotationNum = _MaxAngle- distance/_BridgeHight *_MaxAngle;
				_LeftBridge.transform.localRotation =Quaternion.Euler(0,0,rotationNum);
				_RightBridge.transform.localRotation =Quaternion.Euler(0,0,rotationNum);
			}
		};
	}
	/// <summary>
	/// Both colliders start disabled and both leaves start raised, so the angle changes only after
	/// a side trigger enables a collider.
	/// </summary>
	private void Init(){
		_LeftBridgeTri.enabled = false;
		_RightBridgeTri.enabled = false;
		_LeftBridge.transform.localRotation =Quaternion.Euler(0,0,_MaxAngle);
		_RightBridge.transform.localRotation =Quaternion.Euler(0,0,_MaxAngle);
	}

}
