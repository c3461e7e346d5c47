/*
 * Holds one station slot or bus seat and its occupant; its _DinoID is the occupancy mark read by
 * Dino: -1 empty, -10 reserved, otherwise the occupant's ID.
 */
using UnityEngine;
using APP;

public class Platform : MonoBehaviour
{
	public Station _Station;
	public int _DinoID = -1;
	[HideInInspector]
	public Collider2D _Collider;
	public Dino _Dino;
	public int _PlatformID;
	public Transform _DinoPos;
	public bool _CheckCollider;
	private TweenScale m_Ts;

	private void Awake()
	{
		// Requires the Station to be the direct parent.
		this._Station = base.transform.parent.GetComponent<Station>();
		this._Collider = base.transform.GetComponent<Collider2D>();
	}

	public void ShowPlatform()
	{
		m_Ts = base.GetComponent<TweenScale>();
		m_Ts.enabled = true;
	}

	public void ClosePlatform()
	{
		TweenScale.Begin(base.gameObject, 0.5f, Vector3.one * 0.001f);
	}

	public void InitDino(int dinoID)
	{
		// Creates prefab "dino_" plus the ID; the slot is recorded only in the callback, once the
		// dino exists.
		App.MgrPrefab.Create(this._DinoPos.gameObject, "dino_" + dinoID, new Vector3(0f, 0f, 0f), delegate (GameObject dino)
		{
			dino.transform.parent = this._DinoPos;
			dino.transform.localScale = new Vector3(1f, 1f, 1f);
			dino.transform.localPosition = new Vector3(0f, 0f, 0f);
			this._Dino = dino.GetComponent<Dino>();
			this._DinoID = this._Dino._DinoID;
			this._Dino._Station = this._Station;
		}, PrefabFrom.Auto);
	}

	/// <summary>
	/// Re-seats an existing dino: physics is stopped, the dino is placed at the slot, and Init
	/// reapplies its type state.
	/// </summary>
	public void RestDino(Dino dino)
	{
		dino.transform.parent = this._DinoPos;
		dino.GetComponent<Rigidbody2D>().gravityScale = 0f;
		dino.GetComponent<Rigidbody2D>().isKinematic = true;
		dino.transform.localPosition = new Vector3(0f, 0f, 0f);
		dino.transform.localScale = new Vector3(1f, 1f, 1f);
		this._Dino = dino;
		this._Dino.Init();
		this._Dino._Station = this._Station;
	}

	/// <summary>
	/// With _CheckCollider on, the collider is enabled only while the slot is empty, so reserved or
	/// occupied platforms raise no drop triggers.
	/// </summary>
	private void Update()
	{
		if (this._CheckCollider)
		{
			if (this._DinoID == -1)
			{
				this.OpenPlatformCollider();
			}
			else
			{
				this.ClosePlatformCollider();
			}
		}
	}

	public void ClosePlatformCollider()
	{
		this._Collider.enabled = false;
	}

	public void OpenPlatformCollider()
	{
		this._Collider.enabled = true;
	}
}
