/*
 * A gift box on the road. When the bus enters the outer range, the box plays its looping
 * animation. When the bus hits the box, the box hides and an explosion shows for one second. The
 * dinos react, and a random gift from _Gift is spawned here and sent to the bus props transform.
 */
using UnityEngine;

public class GiftBox : MonoBehaviour
{
	public GameObject _GiftBox;
	public GameObject _TriggerRange;
	public GameObject _ExplosionPs;
	public Transform _Target;
	public GameObject[] _Gift;

	private Bus m_Bus;
	private Spine.Unity.SkeletonAnimation m_GiftBoxSpineAni;

	void Start ()
	{
		m_GiftBoxSpineAni = _GiftBox.GetComponent<Spine.Unity.SkeletonAnimation> ();

		Collider2DEvent.Get (_TriggerRange).Event_TriggerEnter2D += (go, other) => {
            if (other.CompareTag("Bus"))
            {
                // The bus is cached only in the range trigger, so the box collider must sit inside
                // that range, or m_Bus is null when the box is hit.
                m_Bus = (App.MgrScene as Mgr_Exp)._Bus;
                m_GiftBoxSpineAni.state.SetAnimation(0, "animation2", true);

                Collider2DEvent.Get(_TriggerRange).Event_TriggerEnter2D = null;

            }

		};

		Collider2DEvent.Get (_GiftBox).Event_TriggerEnter2D += (go, other) => {
			if (other.CompareTag ("Bus")) {
				App.MgrAudio.MultPlay("mud_splat_cake", 1, 1);

				// _Target is overwritten with the bus props transform, so the inspector value
				// matters only until the box is hit.
				_Target = m_Bus._PropsTr; 
				GiftBoxExplosionEvent ();

                Collider2DEvent.Get(_GiftBox).Event_TriggerEnter2D = null;

			}
		};
	}

	void GiftBoxExplosionEvent ()
	{
		_GiftBox.SetActive (false);
		_ExplosionPs.SetActive (true);
		m_Bus.RandomPlayDinoState (true);


		App.MgrTool.YieldMethod (1f, delegate() {
			_ExplosionPs.SetActive (false);
		});

		// The integer Random.Range excludes its upper bound, so any index from 0 to _Gift.Length -
		// 1 can be picked; an empty array makes the indexing throw.
		GameObject go = Instantiate (_Gift [Random.Range (0, _Gift.Length)]);
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3 (0, 0, 0);

		Gift gift = go.GetComponent<Gift> ();
		gift._Target = _Target;
		gift.MoveToBus ();
	}
}
