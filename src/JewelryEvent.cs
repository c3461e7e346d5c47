/*
 * A treasure box that opens on a click or a Bus touch and spawns a random prop from _Props at
 * _Stars. After a YieldMethod delay the prop is sent toward the Bus's _PropsTr, and the next
 * action closes the box. m_Down blocks clicks until a YieldMethod callback clears the lock, and
 * going off screen closes the box.
 */
using UnityEngine;

public class JewelryEvent : MonoBehaviour {

	public enum BoxState{
		None,
		Open,
		Close
	}
	public Sprite[] _Sprites;
	public GameObject _Stars;
	public GameObject[] _Props;
	public Transform _Target;
	private BoxState m_BoxState;

	/// <summary>
	/// Only a real change runs the switch. Close uses _Sprites[0] and Open uses _Sprites[1], so
	/// _Sprites needs at least two entries.
	/// </summary>
	public BoxState _BoxState{
		get{return m_BoxState;}
		set{
			if (value != m_BoxState){
				switch (value) {
				case BoxState.Close:
					// m_PlayCloseSound is false on the first Close in Start and after going off screen,
					// so those closes are silent.
					if (m_PlayCloseSound){
						App.MgrAudio.MultPlay("box_close",1,1);
					}
					_Stars.SetActive(false);
					gameObject.GetComponent<SpriteRenderer>().sprite = _Sprites[0];
					break;
				case BoxState.Open:
					App.MgrAudio.MultPlay("box_open",1,1);
					_Stars.SetActive(true);
					gameObject.GetComponent<SpriteRenderer>().sprite = _Sprites[1];
					break;
				default:
					break;
				}
				m_BoxState = value;
			}
		}
	}
	private Bus m_Bus;
	private bool m_PlayCloseSound;
	private bool m_Down = true;
	// Use this for initialization
	void Start () {
		m_Bus = (App.MgrScene as Mgr_Exp)._Bus;
		_BoxState = BoxState.Close;
		UIEventListener.Get (gameObject).onClick += (GameObject go) => {
			if (m_Down){
				OnClickBox();
			}
		};
		VisibleEvent.Get (gameObject).Event_BecameInvisible += () => {
			m_PlayCloseSound = false;
			_BoxState = BoxState.Close;
		};
		// Unlike the click handler, the Bus trigger calls OnClickBox without checking m_Down.
		Collider2DEvent.Get (gameObject).Event_TriggerEnter2D += (GameObject go, Collider2D other) => {
			if (other.CompareTag("Bus")){
				OnClickBox();
			}
		};
	}
	private void OnClickBox(){
		m_Down = false;
		m_PlayCloseSound = true;
		if (_BoxState != BoxState.Open){
			_BoxState = BoxState.Open;
		}else{
			_BoxState = BoxState.Close;
		}
		if (_BoxState == BoxState.Open){
			_Target = m_Bus._PropsTr;
			InitTreasure();
		}else{
			App.MgrTool.YieldMethod(0.5f,()=>{
				m_Down = true;
			});
		}
	}
	private void InitTreasure(){
		// Integer Random.Range excludes its maximum, so every _Props index from 0 to Length-1 can
		// be picked.
		int index = Random.Range (0, _Props.Length);
		GameObject treasure = Instantiate (_Props [index]);
		treasure.transform.position = _Stars.transform.position;
		App.MgrTool.YieldMethod(0.5f,()=>{
			Treasure t = treasure.GetComponent<Treasure>();
			t._Target = _Target;
			t.MoveToBus();
			App.MgrAudio.MultPlay("item_jump",1,1);
			App.MgrTool.YieldMethod(0.5f,()=>{
				m_Down = true;
			});
		});
	}
	

}
