/*
 * Drives one dinosaur that is either a Head waiting on a station platform or a Person riding in a
 * bus seat, and moves it between the two by click, by drag and drop, or by ejection. The
 * _DinoState setter maps each state to its animation, sort order and audio. Start wires the
 * trigger, visibility, timer, click and press events that choose the next move. Platform._DinoID
 * is shared bookkeeping: -1 means empty, -10 means reserved while a dino is in flight, and any
 * other value is the occupant's ID. A move reserves its target, travels by Jump and FixedUpdate or
 * by a tween, then flips _DinoType and registers with the new Platform; JumpOut instead drops the
 * dino under physics until it leaves view.
 */
using System;
using UnityEngine;
using APP;
using System.Collections.Generic;
using Spine;
using Spine.Unity;

public class Dino : MonoBehaviour
{
	public SkeletonAnimation _DinoAni;
	/// <summary>
	/// Backing field for _DinoState; writing it directly skips the setter's change check and side
	/// effects.
	/// </summary>
	[SerializeField]
	private DinoState m_DinoState = Dino.DinoState.HeadIdle;
	public DinoType _DinoType;
	/// <summary>
	/// Flight time of a Jump in seconds; JumpIn, Swith and AutoSelectSeat wait this long before
	/// registering the dino with its seat, and FixedUpdate lands only after 90% of it.
	/// </summary>
	[HideInInspector]
	public float _Time = 1f;
	/// <summary>
	/// Vertical acceleration used by Jump and FixedUpdate; it is negative so arcs curve downward.
	/// </summary>
	[HideInInspector]
	public float _G = -20f;
	/// <summary>
	/// True while a dragged dino is over no valid drop target; the trigger handlers clear it on
	/// entering a Platform or Seat and set it again on leaving.
	/// </summary>
	[HideInInspector]
	public bool _isLose = true;
	[HideInInspector]
	public int dir = 1;
	public GameObject _TargetParent;
	public Station _Station;
	public Bus _Bus;
	public int _DinoID;

	/// <summary>
	/// World position the current jump aims at; it is reset to zero once the dino is registered.
	/// </summary>
	[HideInInspector]
	public Vector3 _TargetPos;
	/// <summary>
	/// Last drop target entered while dragging; leaving does not clear it, so the press handler
	/// checks _isLose first.
	/// </summary>
	[HideInInspector]
	public Platform OtherPlatform;
	[HideInInspector]
	public Platform SelfPlatform;
	[HideInInspector]
	public SpriteRenderer _Sr;
	[HideInInspector]
	public CircleCollider2D m_CirCo;
	[HideInInspector]
	public PolygonCollider2D m_PolCo;
	/// <summary>
	/// Selects the disappointed sounds for Suprise; it is reset when the state returns to None.
	/// </summary>
	[HideInInspector]
	public bool isPlayAngryAudio;
	public string _DragAudioName;

	/// <summary>
	/// Constant launch velocity of the current jump, as set by Jump.
	/// </summary>
	private Vector3 m_Speed;
	/// <summary>
	/// Velocity added by gravity so far; only y is written, as _G times the elapsed flight time.
	/// </summary>
	private Vector3 m_Gravity;
	private Transform m_Transform;
	/// <summary>
	/// Seat slot chosen by AutoSelectSeat, kept until the deferred landing callback reads it.
	/// </summary>
	private Transform m_Parent;
	private UIDragObject m_DragObject;

	private bool m_Jump;
	/// <summary>
	/// True when the last entered drop target already had an occupant, which turns a drop into a
	/// swap or a return to the bus.
	/// </summary>
	private bool m_Swith;
	/// <summary>
	/// Set by OnDragStart, so a press release that ended no accepted drag is ignored.
	/// </summary>
	private bool m_isStartDrag;
	/// <summary>
	/// Seconds elapsed in the current jump.
	/// </summary>
	private float m_dtime;
	/// <summary>
	/// Time of the last accepted Suprise or Happy; both states share it, so either one blocks the
	/// other for 3 s.
	/// </summary>
	private float m_SuprseTime;

	public DinoState _DinoState
	{
		get
		{
			return this.m_DinoState;
		}
		set
		{
			// Assigning the current value again does nothing, so clips are not restarted.
			if (value != this.m_DinoState)
			{
				switch (value)
				{
				case DinoState.None:
					this.isPlayAngryAudio = false;
					break;
				case DinoState.Drag:
					App.MgrAudio.Play(_DragAudioName, false, 1f, 1f);
					// Order 200 draws a dragged or flying dino above resting ones, which use 30 or
					// 50.
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 200;
					this._DinoAni.state.SetAnimation(0, "tuodong", true);
					break;
				case DinoState.HeadIdle:
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 30;
					// The appear clip plays once, and the waiting loop is queued to follow it.
					this._DinoAni.state.SetAnimation(0, "chuxian", false);
					this._DinoAni.state.AddAnimation(0, "dengdai", true, 0f);
					break;
				case DinoState.CarInIdle:
					// Avoids restarting the seated loop when it is already the current clip.
					if (_DinoAni.AnimationName == "chengkedaiji")
						break;
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 50;
					this._DinoAni.state.SetAnimation(0, "chengkedaiji", true);
					break;
				case DinoState.JumpOut:
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 200;
					this._DinoAni.state.SetAnimation(0, "likai", true);
					break;
				case DinoState.JumpIn:
					// No clip is set here; the motion comes from the tween or jump that JumpIn
					// starts.
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 200;
					break;
				case DinoState.Driver:
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 50;
					this._DinoAni.state.SetAnimation(0, "kaiche", true);
					break;
				case DinoState.Suprise:
					// A request within 3 s of the last Suprise or Happy is dropped. For example,
					// after one at Time.time 10, a request at 12.5 is ignored and one at 13.1
					// plays.
					if (Time.time - m_SuprseTime < 3f)
						return;
					m_SuprseTime = Time.time;
					if (isPlayAngryAudio)
						App.MgrAudio.RandomPlay(new string[] { "m_disapoint_2", "m_disapoint_7" }, false);
					else
						App.MgrAudio.RandomPlay(new string[] { "a01", "a02", "a03" }, false);
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 50;
					this._DinoAni.state.SetAnimation(0, "jinzhang", false);
					this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					// After 2 s the state falls back to None. None sets no clip, so the queued
					// seated loop keeps playing, and a later Suprise or Happy counts as a real
					// change.
					App.MgrTool.YieldMethod(2f, delegate
					{
						this._DinoState = Dino.DinoState.None;
					}, null);
					break;
				case DinoState.Happy:
					if (Time.time - m_SuprseTime < 3f)
						return;
					m_SuprseTime = Time.time;
					this._DinoAni.GetComponent<Renderer>().sortingOrder = 50;
					// Picks either happy clip with about even odds; both queue the seated loop
					// afterward.
					if (UnityEngine.Random.value > 0.5f)
					{
						this._DinoAni.state.SetAnimation(0, "chengkekaixin", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
					else
					{
						this._DinoAni.state.SetAnimation(0, "chaojikaixin", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
					App.MgrAudio.RandomPlay(new string[] { "m_aha_1", "m_aha_2", "m_aha_3", "m_aha_4", "m_aha_7", "m_aha_8" }, false);
					App.MgrTool.YieldMethod(2f, delegate
					{
						this._DinoState = Dino.DinoState.None;
					}, null);
					break;
				case DinoState.Eat:
					App.MgrAudio.MultPlay("eat_cake");
					this._DinoAni.state.SetAnimation(0, "chi", false);
					this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					// Uses a shorter 1 s fallback to None and has no cooldown, so eating can
					// repeat once the state has been left.
					App.MgrTool.YieldMethod(1f, delegate
					{
						this._DinoState = Dino.DinoState.None;
					}, null);
					break;
				}
				// The Suprise / Happy cooldown returns above skip this, so a suppressed state is never stored.
				this.m_DinoState = value;
			}
		}
	}

	private void Start()
	{
		// Takes the first Bus found in the scene; the click, press and seat logic all depend on
		// it.
		this._Bus = UnityEngine.Object.FindObjectOfType<Bus>();
		this.m_Transform = base.transform;
		this.m_CirCo = base.GetComponent<CircleCollider2D>();
		this.m_PolCo = base.GetComponent<PolygonCollider2D>();
		this.m_DragObject = base.GetComponent<UIDragObject>();
		// Expects the dino's grandparent to carry its Platform, as when the dino sits under that
		// Platform's slot.
		this.SelfPlatform = base.transform.parent.transform.parent.GetComponent<Platform>();
		this.Init();
		// Entering a trigger while dragging records the drop target: a Person may land on station
		// platforms and a Head on bus seats. m_Swith marks a target that is already occupied.
		Collider2DEvent.Get(base.gameObject).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
		{
			if (other.CompareTag("Platform") && this._DinoState == DinoState.Drag && this._DinoType == DinoType.Person)
			{
				this.OtherPlatform = other.GetComponent<Platform>();
				this._isLose = false;
				if (this.OtherPlatform._DinoID == -1)
				{
					this.m_Swith = false;
				}
				else
				{
					this.m_Swith = true;
				}
			}
			if (other.CompareTag("Seat") && this._DinoState == DinoState.Drag && this._DinoType == DinoType.Head)
			{
				this.OtherPlatform = other.GetComponent<Platform>();
				this._isLose = false;
				if (this.OtherPlatform._DinoID == -1)
				{
					this.m_Swith = false;
				}
				else
				{
					this.m_Swith = true;
				}
			}
		};
		// Leaving either kind of target marks the drag as lost again.
		Collider2DEvent.Get(base.gameObject).Event_TriggerExit2D += delegate (GameObject go, Collider2D other)
		{
			if (other.CompareTag("Platform") && this._DinoState == DinoState.Drag && this._DinoType == DinoType.Person)
			{
				this._isLose = true;
			}
			if (other.CompareTag("Seat") && this._DinoState == DinoState.Drag && this._DinoType == DinoType.Head)
			{
				this._isLose = true;
			}
		};
		// Fires when the dino leaves every camera, which normally happens after a JumpOut fall. A
		// seated or waiting dino is only hidden; any other state hands its ID back to the Station
		// and unloads the object.
		VisibleEvent.Get(base.gameObject).Event_BecameInvisible += delegate
		{
			if (base.gameObject != null && this._Station != null)
			{
				if (this._Station.m_isExitView)
				{
					return;
				}
				this.m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
				this._DinoAni.GetComponent<Renderer>().sortingOrder = -500;
				if (this._DinoState == DinoState.CarInIdle || this._DinoState == DinoState.HeadIdle)
					return;
				this._Station.AddDino(this._DinoID);
				App.MgrPrefab.Unload(base.gameObject, 0f);
			}
		};
		// Random idle variety on a timer, with 4 and 10 passed to RandomMethod. The seated and
		// waiting branches act only while their plain loop is the current clip, so they never cut
		// into another clip.
		App.MgrTool.RandomMethod(base.gameObject, delegate
		{
			switch (this._DinoState)
			{
			case DinoState.CarInIdle:
				// There is a 20% chance of one of two long-wait clips and an 80% chance of the
				// short variant.
				if (UnityEngine.Random.value > 0.8f)
				{
					if (!(this._DinoAni.AnimationName == "chengkedaiji"))
					{
						return;
					}
					if (UnityEngine.Random.value > 0.5f)
					{
						this._DinoAni.state.SetAnimation(0, "chengkechangshijiandengdai2", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
					else
					{
						this._DinoAni.state.SetAnimation(0, "chengkechangshijiandengdai", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
				}
				else
				{
					if (!(this._DinoAni.AnimationName == "chengkedaiji"))
					{
						return;
					}
					this._DinoAni.state.SetAnimation(0, "chengkedaiji2", false);
					this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
				}
				break;
			case DinoState.HeadIdle:
				if (!(this._DinoAni.AnimationName == "dengdai"))
				{
					return;
				}
				if (UnityEngine.Random.value > 0.8f)
				{
					this._DinoAni.state.SetAnimation(0, "changshijiandengdai1", false);
					this._DinoAni.state.AddAnimation(0, "dengdai", true, 0f);
				}
				else
				{
					this._DinoAni.state.SetAnimation(0, "changshijiandengdai2", false);
					this._DinoAni.state.AddAnimation(0, "dengdai", true, 0f);
				}
				break;
			case DinoState.Driver:
				// Uses two separate draws: 20% gives kaiche2; 30% of the remaining 80% gives
				// kaiche3 (24% overall); the remaining 56% gives kaichekaixin.
				if (UnityEngine.Random.value > 0.8f)
				{
					this._DinoAni.state.SetAnimation(0, "kaiche2", false);
					this._DinoAni.state.AddAnimation(0, "kaiche", true, 0f);
				}
				else if (UnityEngine.Random.value < 0.3)
				{
					this._DinoAni.state.SetAnimation(0, "kaiche3", false);
					this._DinoAni.state.AddAnimation(0, "kaiche", true, 0f);
				}
				else
				{
					this._DinoAni.state.SetAnimation(0, "kaichekaixin", false);
					this._DinoAni.state.AddAnimation(0, "kaiche", true, 0f);
				}
				break;
			}
		}, 4f, 10f);
		// Clicks are ignored while the Station is leaving view, while the player drives the bus,
		// or while the dino is mid-jump or being dragged.
		UIEventListener.Get(base.gameObject).onClick += delegate (GameObject go)
		{
			if (this._Station.m_isExitView)
			{
				return;
			}
			if (this._Bus._ControlState == Bus.ControlState.PlayerControl)
			{
				return;
			}
			if (this._DinoState == DinoState.JumpIn || this._DinoState == DinoState.JumpOut || this._DinoState == DinoState.Drag)
			{
				return;
			}
			// Re-enables dragging, which can be off after a drop or after CloseDrag.
			this.m_DragObject.enabled = true;
			DinoType dinoType = this._DinoType;
			if (dinoType != DinoType.Head)
			{
				if (dinoType == DinoType.Person)
				{
					if (!(this._DinoAni.AnimationName == "chengkedaiji"))
					{
						return;
					}
					App.MgrAudio.MultPlay("menu_select_1");
					// Range with int bounds excludes 4, so each of the four reactions has a 1 in 4
					// chance.
					int reaction = UnityEngine.Random.Range(0, 4);
					if (reaction == 0)
					{
						this._DinoAni.state.SetAnimation(0, "chengkechangshijiandengdai2", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
					else if (reaction == 1)
					{
						this._DinoAni.state.SetAnimation(0, "chengkechangshijiandengdai", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
					else if (reaction == 2)
					{
						this._DinoAni.state.SetAnimation(0, "chaojikaixin", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
					else
					{
						this._DinoAni.state.SetAnimation(0, "chengkekaixin", false);
						this._DinoAni.state.AddAnimation(0, "chengkedaiji", true, 0f);
					}
				}
			}
			else
			{
				App.MgrAudio.MultPlay("menu_select_1");
				if (this._Bus.CheckSeats())
				{
					// Sends the Head to the first empty seat in array order.
					for (int i = 0; i < this._Bus._Seats.Length; i++)
					{
						if (this._Bus._Seats[i]._DinoID == -1)
						{
							// Setting JumpOut first raises the sort order and blocks clicks and
							// drags while the seat is being taken.
							this._DinoState = DinoState.JumpOut;
							if (this._Bus._Seats[i]._PlatformID == 11)
							{
								this._Bus.ChangeDriverPos(this._DinoID);
							}
							this.RefreshPlatformData();
							// The value -10 reserves the seat, so other drops and clicks treat it
							// as taken until JumpIn registers the dino.
							this._Bus._Seats[i]._DinoID = -10;
							this.JumpIn(this._Bus._Seats[i], this._DinoType);
							break;
						}
					}
					return;
				}
				// With no free seat, the dino snaps back onto its slot and, if it is waiting,
				// plays a tap reaction.
				this.m_Transform.localPosition = new Vector3(0f, 0f, 0f);
				if (!(this._DinoAni.AnimationName == "dengdai"))
				{
					return;
				}
				this._DinoAni.state.SetAnimation(0, "dianjixiaoguo", false);
				this._DinoAni.state.AddAnimation(0, "dengdai", true, 0f);
			}
		};
		// Drop logic runs on release only, and only when OnDragStart accepted the drag.
		UIEventListener.Get(base.gameObject).onPress += delegate (GameObject go, bool Down)
		{
			if (!Down)
			{
				if (!this.m_isStartDrag)
				{
					return;
				}
				this.m_isStartDrag = false;
				if (this._Station.m_isExitView)
				{
					return;
				}
				if (this._Bus._ControlState == Bus.ControlState.PlayerControl)
				{
					return;
				}
				if (this._DinoState == DinoState.JumpIn || this._DinoState == DinoState.JumpOut)
				{
					return;
				}
				this.m_DragObject.enabled = false;
				DinoType dinoType = this._DinoType;
				if (dinoType != DinoType.Head)
				{
					if (dinoType == DinoType.Person)
					{
						// A Person dropped nowhere, on an occupied platform or on a reserved one
						// goes back to the bus through AutoSelectSeat; only an empty platform
						// accepts it.
						if (this._isLose)
						{
							this.AutoSelectSeat();
						}
						else if (this.m_Swith)
						{
							this.AutoSelectSeat();
						}
						else if (this.OtherPlatform)
						{
							if (this.OtherPlatform._DinoID == -10)
							{
								this.AutoSelectSeat();
							}
							else if (this.OtherPlatform._DinoID == -1)
							{
								// The platform leaves the Station's free list before it is
								// reserved and taken.
								this._Station._PlatformList.Remove(this.OtherPlatform._PlatformID);
								this.OtherPlatform._DinoID = -10;
								this.JumpIn(this.OtherPlatform, this._DinoType);
							}
							else
							{
								this.AutoSelectSeat();
							}
						}
					}
				}
				else
				{
					// A dropped Head dropped nowhere goes to AutoSelectSeat. On an occupied seat
					// it swaps with the occupant, and on an empty seat it jumps in. On a reserved
					// seat the dragged dino falls out.
					if (this._isLose)
					{
						this.AutoSelectSeat();
					}
					else if (this.m_Swith)
					{
						if (this.OtherPlatform)
						{
							// A seat now reserved by another move cannot be swapped, so the
							// dragged dino is ejected.
							if (this.OtherPlatform._DinoID == -10)
							{
								this._DinoState = DinoState.JumpOut;
								this.JumpOut(this._DinoType);
								return;
							}
							this.OtherPlatform._DinoID = -10;
							this.Swith(this.OtherPlatform, this._DinoType);
						}
					}
					else if (this.OtherPlatform)
					{
						if (this.OtherPlatform._DinoID == -10)
						{
							this._DinoState = DinoState.JumpOut;
							this.JumpOut(this._DinoType);
						}
						else if (this.OtherPlatform._DinoID == -1)
						{
							this.OtherPlatform._DinoID = -10;
							this.JumpIn(this.OtherPlatform, this._DinoType);
						}
						else
						{
							this._DinoState = DinoState.JumpOut;
							this.JumpOut(this._DinoType);
						}
					}
				}
			}
		};
	}

	/// <summary>
	/// Registers the dino in SelfPlatform and sets its state and collider by type: a Head waits
	/// with the circle collider and a Person sits with the polygon one. The kinematic body keeps
	/// physics from moving it until JumpOut.
	/// </summary>
	public void Init()
	{
		this.SelfPlatform._Dino = base.GetComponent<Dino>();
		this.SelfPlatform._DinoID = this._DinoID;
		if (this._DinoType == DinoType.Head)
		{
			this._DinoState = DinoState.HeadIdle;
			this.m_PolCo.enabled = false;
			this.m_CirCo.enabled = true;
		}
		else if (this._DinoType == DinoType.Person)
		{
			this._DinoState = DinoState.CarInIdle;
			this.m_PolCo.enabled = true;
			this.m_CirCo.enabled = false;
		}
		this._isLose = true;
		this._TargetPos = Vector3.zero;
		this.m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
	}

	/// <summary>
	/// Advances the flight started by Jump with explicit Euler steps on each physics tick.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.m_Jump)
		{
			// Gravity velocity is _G times the elapsed time; with _G at -20 it is -10 after 0.5 s.
			this.m_Gravity.y = this._G * (this.m_dtime += Time.fixedDeltaTime);
			this.m_Transform.Translate(this.m_Speed * Time.fixedDeltaTime);
			this.m_Transform.Translate(this.m_Gravity * Time.fixedDeltaTime);
			// Lands once within 0.5 units of the target and past 90% of _Time; the time check
			// keeps an early pass near the target from ending the flight.
			if (Vector3.Distance(this.m_Transform.position, this._TargetPos) < 0.5f && this.m_dtime > this._Time * 0.9f)
			{
				this.m_Jump = false;
				// Snaps onto the slot the caller already parented the dino to.
				this.m_Transform.localPosition = new Vector3(0f, 0f, 0f);
				App.MgrAudio.MultPlay("simple-confirm-button");
				// Dragging returns 0.2 s after landing, unless the Station is leaving view or the
				// drag component has been destroyed.
				App.MgrTool.YieldMethod(0.2f, delegate
				{
					if (this._Station.m_isExitView)
					{
						return;
					}
					if (this.m_DragObject)
					{
						this.m_DragObject.enabled = true;
					}
				}, null);
			}
		}
	}

	public void CloseDrag()
	{
		this.m_DragObject.enabled = false;
	}

	public void OpenDrag()
	{
		this.m_DragObject.enabled = true;
	}

	/// <summary>
	/// Starts a drag under the same guards as clicks. A Person frees its seat at once; a Head frees
	/// its platform and returns the platform ID to the Station's free list through
	/// RefreshPlatformData. Unparenting lets the dino follow the pointer freely.
	/// </summary>
	private void OnDragStart()
	{
		if (this._Station.m_isExitView)
		{
			return;
		}
		if (this._Bus._ControlState == Bus.ControlState.PlayerControl)
		{
			return;
		}
		if (this._DinoState == DinoState.JumpIn || this._DinoState == DinoState.JumpOut)
		{
			return;
		}
		this.m_isStartDrag = true;
		DinoType dinoType = this._DinoType;
		if (dinoType != DinoType.Head)
		{
			if (dinoType == DinoType.Person)
			{
				this._DinoState = DinoState.Drag;
				this.SelfPlatform._Dino = null;
				this.SelfPlatform._DinoID = -1;
				this.m_Transform.parent = null;
			}
		}
		else
		{
			this._DinoState = DinoState.Drag;
			this.m_Transform.parent = null;
			this.RefreshPlatformData();
		}
	}

	/// <summary>
	/// Moves the dino onto a platform that the callers in this file have already reserved with -10.
	/// A Person tweens for 0.5 s into a station slot and becomes a Head, while a Head jumps along
	/// an arc into a bus seat and becomes a Person. The type flip and registration wait until the
	/// motion ends.
	/// </summary>
	public void JumpIn(Platform platform, DinoType dinoType)
	{
		if (dinoType != DinoType.Head)
		{
			if (dinoType != DinoType.Person)
			{
				return;
			}
			this.m_DragObject.enabled = false;
			this._DinoState = DinoState.JumpIn;
			this.m_Transform.parent = platform._DinoPos;
			this.m_PolCo.enabled = false;
			// Tweening to local zero reaches the slot because the parent was just changed.
			TweenPosition.Begin(base.gameObject, 0.5f, new Vector3(0f, 0f, 0f));
			App.MgrTool.YieldMethod(0.5f, delegate
			{
				this._DinoType = DinoType.Head;
				this._DinoState = DinoState.HeadIdle;
				App.MgrAudio.MultPlay("delete_confirm");
				platform._Dino = this.m_Transform.GetComponent<Dino>();
				platform._DinoID = this._DinoID;
				this.SelfPlatform = platform;
				platform._Dino._isLose = true;
				platform = null;
				this.m_CirCo.enabled = true;
			}, null);
		}
		else
		{
			this.m_DragObject.enabled = false;
			this.m_CirCo.enabled = false;
			this._DinoState = DinoState.JumpIn;
			this.m_Transform.parent = platform._DinoPos;
			if (platform._PlatformID == 11 && this._Bus)
			{
				this._Bus.ChangeDriverPos(this._DinoID);
			}
			this._TargetPos = platform._DinoPos.position;
			this.Jump(this._TargetPos);
			App.MgrTool.YieldMethod(this._Time, delegate
			{
				this._DinoType = DinoType.Person;
				platform._Dino = this.m_Transform.GetComponent<Dino>();
				platform._DinoID = this._DinoID;
				this._DinoState = DinoState.CarInIdle;
				this.SelfPlatform = platform;
				platform._Dino._isLose = true;
				platform = null;
				this.m_PolCo.enabled = true;
				this._TargetPos = Vector3.zero;
			}, null);
		}
	}

	/// <summary>
	/// Swaps a dragged Head with the occupant of the platform. The occupant is unparented, turned
	/// into a Head and dropped by JumpOut. This dino then jumps in through a zero-delay YieldMethod
	/// and, after _Time, registers as the seat's Person.
	/// </summary>
	public void Swith(Platform platform, DinoType dinoType)
	{
		if (dinoType != DinoType.Person && dinoType == DinoType.Head)
		{
			if (platform._PlatformID == 11 && this._Bus)
			{
				this._Bus.ChangeDriverPos(this._DinoID);
			}
			this.m_Transform.parent = platform._DinoPos;
			this._TargetPos = platform._DinoPos.position;
			platform._Dino.transform.parent = null;
			platform._Dino.m_PolCo.enabled = false;
			platform._Dino._DinoType = DinoType.Head;
			platform._Dino.JumpOut(this._DinoType);
			App.MgrTool.YieldMethod(0f, delegate
			{
				this.m_CirCo.enabled = false;
				this.Jump(this._TargetPos);
				App.MgrTool.YieldMethod(this._Time, delegate
				{
					this._DinoType = DinoType.Person;
					platform._Dino = this.m_Transform.GetComponent<Dino>();
					platform._DinoID = this._DinoID;
					this._DinoState = DinoState.CarInIdle;
					this.SelfPlatform = platform;
					platform._Dino._isLose = true;
					platform = null;
					this.m_PolCo.enabled = true;
					this._TargetPos = Vector3.zero;
				}, null);
			}, null);
		}
	}

	/// <summary>
	/// Clears SelfPlatform and adds its ID to the Station's free list only when the list holds
	/// neither that ID nor any value above 10. For example, list {2, 5} with ID 3 becomes {2, 5,
	/// 3}, while {2, 12} stays unchanged.
	/// </summary>
	private void RefreshPlatformData()
	{
		this.SelfPlatform._Dino = null;
		this.SelfPlatform._DinoID = -1;
		for (int i = 0; i < this._Station._PlatformList.Count; i++)
		{
			if (this.SelfPlatform._PlatformID == this._Station._PlatformList[i])
			{
				return;
			}
			if (this._Station._PlatformList[i] > 10)
			{
				return;
			}
		}
		this._Station._PlatformList.Add(this.SelfPlatform._PlatformID);
	}

	/// <summary>
	/// Drops the dino out of play, and both types are handled the same way. The body becomes
	/// dynamic with double gravity, both colliders go off so it falls through everything, and the
	/// drag component is destroyed so it cannot be picked up again.
	/// </summary>
	public void JumpOut(DinoType dinoType)
	{
		App.MgrAudio.MultPlay("slide_up");
		if (dinoType != DinoType.Head)
		{
			if (dinoType != DinoType.Person)
			{
				return;
			}
			this._DinoState = DinoState.JumpOut;
			this.m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;
			this.m_Transform.GetComponent<Rigidbody2D>().gravityScale =2;
			this.m_PolCo.enabled = false;
			this.m_CirCo.enabled = false;
			UnityEngine.Object.Destroy(this.m_DragObject);
		}
		else
		{
			this._DinoState = DinoState.JumpOut;
			this.m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;
			this.m_Transform.GetComponent<Rigidbody2D>().gravityScale = 2;
			this.m_CirCo.enabled = false;
			this.m_PolCo.enabled = false;
			UnityEngine.Object.Destroy(this.m_DragObject);
		}
	}

	/// <summary>
	/// In a deferred call, sends the dino toward the nearest empty bus seat. It is dropped with
	/// JumpOut instead when CheckSeats fails, when the nearest seat is over 3 units away, or when
	/// the chosen seat is occupied.
	/// </summary>
	private void AutoSelectSeat()
	{
		App.MgrTool.YieldMethod(0f, delegate
		{
			if (this._Bus.CheckSeats())
			{
				// Sentinels 100, 101 and 102 make occupied seats lose to any real distance. For
				// example, distances 2.0, occupied and 1.5 pick seat 2.
				float seat0Dist = 100f;
				float seat1Dist = 101f;
				float seat2Dist = 102f;
				if (this.m_Transform == null) {
					return;
				}
				if (this._Bus._Seats[0]._DinoID == -1)
				{
					seat0Dist = Vector3.Distance(this.m_Transform.position, this._Bus._Seats[0].transform.position);
				}
				if (this._Bus._Seats[1]._DinoID == -1)
				{
					seat1Dist = Vector3.Distance(this.m_Transform.position, this._Bus._Seats[1].transform.position);
				}
				if (this._Bus._Seats[2]._DinoID == -1)
				{
					seat2Dist = Vector3.Distance(this.m_Transform.position, this._Bus._Seats[2].transform.position);
				}
				if (seat0Dist < seat1Dist)
				{
					if (seat0Dist < seat2Dist)
					{
						// Choosing seat 0 also notifies the bus through ChangeDriverPos.
						this._Bus.ChangeDriverPos(this._DinoID);
						this.m_Parent = this._Bus._Seats[0]._DinoPos;
					}
					else
					{
						this.m_Parent = this._Bus._Seats[2]._DinoPos;
					}
				}
				else if (seat1Dist < seat2Dist)
				{
					this.m_Parent = this._Bus._Seats[1]._DinoPos;
				}
				else
				{
					this.m_Parent = this._Bus._Seats[2]._DinoPos;
				}
				this._TargetPos = this.m_Parent.position;
				// The dino counts as a Person from here on, so JumpOut and Init take the seated
				// paths.
				this._DinoType = DinoType.Person;
				if (Vector3.Distance(this.m_Transform.position, this._TargetPos) > 3f)
				{
					this.JumpOut(this._DinoType);
				}
				else
				{
					Platform seat = this.m_Parent.parent.GetComponent<Platform>();
					if (seat._DinoID != -1)
					{
						this.JumpOut(this._DinoType);
						this.m_Parent = null;
					}
					else
					{
						this.m_Transform.parent = this.m_Parent;
						// Reserved before the jump; Init in the callback then replaces -10 with
						// the dino's ID through the new SelfPlatform.
						seat._DinoID = -10;
						this.m_PolCo.enabled = false;
						this._DinoState = DinoState.JumpIn;
						this.Jump(this._TargetPos);
						App.MgrTool.YieldMethod(this._Time, delegate
						{
							// Forces the exact target position in case FixedUpdate has not landed
							// yet.
							this.m_Transform.position = this._TargetPos;
							this.SelfPlatform = this.m_Parent.parent.GetComponent<Platform>();
							this.Init();
							this.m_Parent = null;
						}, null);
					}
				}
			}
			else
			{
				this.JumpOut(this._DinoType);
			}
		}, null);
	}

	/// <summary>
	/// Launches an arc that ends at pos after _Time seconds. Horizontal speed is distance over
	/// time, and the vertical speed adds -0.5·_G·_Time so that gravity's drop cancels out. With
	/// _Time at 1, _G at -20 and equal heights, m_Speed.y is 10 and the arc peaks 2.5 units up at
	/// 0.5 s.
	/// </summary>
	public void Jump(Vector3 pos)
	{
		this.m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
		this.m_Gravity = Vector3.zero;
		this.m_Speed.x = (pos.x - this.m_Transform.position.x) / this._Time;
		this.m_Speed.y = (pos.y - this.m_Transform.position.y) / this._Time - 0.5f * this._G * this._Time;
		this.m_Speed.z = 0f;
		this.m_dtime = 0f;
		this.m_Jump = true;
	}

	public enum DinoState
	{
		None,
		JumpOut,
		JumpIn,
		Drag,
		HeadIdle,
		CarInIdle,
		Eat,
		Driver,
		Suprise,
		Happy
	}

	/// <summary>
	/// A Head waits on a station platform and a Person rides in a bus seat; jumps flip the dino
	/// between them.
	/// </summary>
	public enum DinoType
	{
		Head,
		Person
	}
}
