/*
 * An octopus that rises to local Y -3 when the bus enters _Trigger and sinks back to -7.5 on exit.
 * After it rises, IE_PenMoZi shows the ink, parents it to the main camera and tweens it to (0,0,6)
 * in front of the view. At one second it plays the Inkjet animation. At 2.1 seconds it hides the
 * ink and returns it under _InkjectPar.
 */
using UnityEngine;
using System.Collections;

public class Octopus : MonoBehaviour
{
	public GameObject _Trigger;
	public GameObject _Oct;
	public GameObject _Inkjet;
	public GameObject _InkjectPar;
	public GameObject _Visible;

	private Animator m_InkAni;
	private Vector3 m_InkOriginPos;
	private TweenScale m_InkTS;

	private bool m_Inkjet;

	void Start ()
	{
		m_InkAni = _Inkjet.GetComponent<Animator> ();
		m_InkTS = _Inkjet.GetComponent<TweenScale> ();

		Collider2DEvent.Get (_Trigger).Event_TriggerEnter2D += (go, other) => {
			if (other.CompareTag ("Bus")) {
				App.MgrAudio.MultPlay("mouse_up",1,1);

				TweenPosition.Begin(_Oct, 0.5f, new Vector3(_Oct.transform.localPosition.x, -3, _Oct.transform.localPosition.z));
				StartCoroutine(IE_PenMoZi());
			}
		};

		Collider2DEvent.Get (_Trigger).Event_TriggerExit2D += (go, other) => {
			if (other.CompareTag ("Bus")) {

				App.MgrAudio.MultPlay("mouse_down",1,1);
				
				TweenPosition.Begin(_Oct, 0.5f, new Vector3(_Oct.transform.localPosition.x, -7.5f, _Oct.transform.localPosition.z));
			}
		};
	}

	IEnumerator IE_PenMoZi ()
	{
		yield return new WaitForSeconds (0.5f);
		_Inkjet.SetActive (true);
		m_InkTS.ResetToBeginning ();
		m_InkTS.PlayForward ();
		App.MgrAudio.MultPlay("spit_2",1,1);

		// Parenting to the camera keeps the ink fixed on screen while the camera moves.
		_Inkjet.transform.parent = Camera.main.transform;

		TweenPosition.Begin (_Inkjet, 0.5f, new Vector3 (0, 0, 6));
		App.MgrTool.YieldMethod (1, delegate() {
			m_InkAni.Play ("Inkjet");
			
			App.MgrAudio.Play("cartoon-slide_down",false,1,1);
		});

		App.MgrTool.YieldMethod (2.1f, delegate() {
			m_InkAni.Play ("Empty");
			_Inkjet.SetActive (false);
			_Inkjet.transform.parent = _InkjectPar.transform;
			_Inkjet.transform.localPosition = new Vector3 (0, 0, 0);
		});
	}

	/// <summary>
	/// Draws the bounds of _Visible in the editor while the object is selected.
	/// </summary>
	void OnDrawGizmosSelected(){
		if (_Visible) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube (_Visible.GetComponent<Renderer>().bounds.center, _Visible.GetComponent<Renderer>().bounds.size);
		}
	}
}
