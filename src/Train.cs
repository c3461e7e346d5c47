/*
 * Body parts start kinematic at positions recorded in Start. Setting Driving makes them dynamic
 * and lets FixedUpdate push each wheel right, while Idle or Brake stops the push. RestTrainPos
 * brakes and puts every body part back at its recorded position, kinematic with zero velocity.
 */
using UnityEngine;

public class Train : MonoBehaviour {

	public enum TrainState{
		Driving,
		Idle,
		Brake
	}

	public float _Speed = 100;
	public GameObject[] _Wheels;
	public GameObject[] _BodyPos;

	private TrainState m_TrainState = TrainState.Idle;

	/// <summary>
	/// Only a real change runs the switch. Every state freezes wheel rotation.
	/// </summary>
	public TrainState _TrainState{
		get{return m_TrainState;}
		set{
			if (value != m_TrainState){
				switch (value) {
				case TrainState.Idle:
					foreach (var item in _Wheels) {
						item.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
					}
					m_Move = false;
					break;
				case TrainState.Driving:
					foreach (var item in _Wheels) {
						item.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
					}
					for (int i = 0; i < _BodyPos.Length; i++) {
						_BodyPos[i].GetComponent<Rigidbody2D>().isKinematic = false;
					}
			
					m_Move = true;
					break;
				case TrainState.Brake:
					foreach (var item in _Wheels) {
						item.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
					}
					m_Move = false;
					break;
				default:
					break;
				}
				m_TrainState = value;
			}
		}
	}
	private bool m_Move;
	private Vector3[] m_OriginPos;

	// Use this for initialization
	void Start () {
		// Positions are world-space and matched to _BodyPos by index, which RestTrainPos relies
		// on.
		m_OriginPos = new Vector3[_BodyPos.Length];
		for (int i = 0; i < _BodyPos.Length; i++) {
			m_OriginPos[i] = _BodyPos[i].transform.position ;
			_BodyPos[i].GetComponent<Rigidbody2D>().isKinematic = true;
		}
	}

	void FixedUpdate(){
		if (m_Move){
			Driving();
		}
	}
	private void Driving(){
		for (int i = 0; i < _Wheels.Length; i++) {
			// The force scales with the step: _Speed 100 at a 0.02 step gives a force of 2 per
			// wheel per step.
			_Wheels[i].GetComponent<Rigidbody2D>().AddForce(Vector2.right *_Speed *Time.fixedDeltaTime);
		}
	}
	public void RestTrainPos(){
		_TrainState = TrainState.Brake;
		for (int i = 0; i < _BodyPos.Length; i++) {
			_BodyPos[i].transform.position = m_OriginPos[i];
			_BodyPos[i].GetComponent<Rigidbody2D>().isKinematic = true;
			_BodyPos[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
	}


}
