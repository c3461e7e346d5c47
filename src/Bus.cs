/*
 * Drives a 2D physics bus made of a body Rigidbody2D and several wheel rigidbodies. Touches become
 * a BusState, and each state sets wheel drag, constraints, torque or direct velocity, along with
 * smoke, engine audio and camera zoom. Awake spawns a copy of the driver dino into seat 0 when
 * _Dino is set, caches wheel radii and the main camera, then enters Brake and the Start audio
 * state; Start hooks trigger and collision callbacks that switch terrain between land and water
 * and lift a stuck bus. Each FixedUpdate runs Drive, CameraViewControl and CorrectionAngle in that
 * order, then refreshes the engine loop. The _BusState and _BusAudioState setters act only on a
 * change of value, and public helpers let other scene code manage seats, gravity, suspension, the
 * horn and the lift.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bus : MonoBehaviour
{
    /// <summary>
    /// Driving modes read by Drive and CameraViewControl; the _BusState setter applies the physics
    /// settings for each. RingBridge and LostController carry no settings of their own and are only
    /// stored.
    /// </summary>
    public enum BusState
    {
        Idle,
        Forword,
        Back,
        Brake,
        Standing,
        AutoPilot,
        RingBridge,
        LostController
    }
    /// <summary>
    /// Only PlayerControl is tested in this class: any other value blocks finger input and
    /// CorrectionAngle.
    /// </summary>
    public enum ControlState
    {
        LostControl,
        PlayerControl,
        SystemControl
    }

    /// <summary>
    /// Rebuilt from the occupied seats by RefreshDinoList; InitDino also appends the spawned
    /// driver.
    /// </summary>
    [HideInInspector]
    public List<Dino> _DinoList = new List<Dino>();

    public int _BusID;
    public GameObject _Body;
    public GameObject _Corrugated;
    public Transform _GCenter;
    public Transform _QiQiuPos;
    public Transform _PropsTr;
    public Animator _HitEffectAni;
    public Rigidbody2D _Up;
    public ParticleSystem _SmokePar;
    public SpriteRenderer _BodySR;
    public SpriteRenderer _BodyBG;
    public GameObject[] _Wheels;
    /// <summary>
    /// A seat is empty when its _DinoID is -1. Seat 0 is the driver seat used by InitDino,
    /// ChangeDriverPos, AutoPilot and CheckBusState.
    /// </summary>
    public Platform[] _Seats;
    /// <summary>
    /// Bounds for LimitWheelHight, in the wheels' local y.
    /// </summary>
    public float _LimitWheelMin = -4.77f;
    public float _LimitWheelMax = -3.50f;
    /// <summary>
    /// Driver anchor offsets indexed by DinoID in ChangeDriverPos, so at least seven entries are
    /// needed to serve DinoID 6.
    /// </summary>
    public Vector3[] _DriverPos;
    /// <summary>
    /// Index 0 and 1 are played by AccelerateTailGas for left and right starts; Brake and Standing
    /// play every entry that is stopped.
    /// </summary>
    public ParticleSystem[] _SmokePS;

    [HideInInspector]
    public TerrainType _TerrainType;

    public enum TerrainType
    {
        Land,
        Water,
        Sky
    }

    /// <summary>
    /// Source object for the driver spawned in InitDino; after Awake it still points to that
    /// source, not the copy, until AutoPilot sets it to seat 0's dino or Standing clears it.
    /// </summary>
    public Dino _Dino;
    /// <summary>
    /// Caps on |velocity.x| passed to BusMove; at or above the cap no drive is added.
    /// </summary>
    public int _MaxForwordSpeed = 20;
    public int _MaxBackSpeed = 16;

    /// <summary>
    /// Base values for _SmokePar: in Drive the emission grows and the lifetime shrinks with speed.
    /// </summary>
    private int m_SmokeNum = 8;
    private float m_SmokeLifetime = 1.20f;

    /// <summary>
    /// Starts at Idle, the enum default, so the Brake assigned in Init is a real change and runs
    /// its branch.
    /// </summary>
    BusState m_BusState;

    ControlState m_ControlState = ControlState.PlayerControl;
    /// <summary>
    /// Every branch is empty; the setter only stores a new value.
    /// </summary>
    public ControlState _ControlState
    {
        get { return m_ControlState; }
        set
        {
            if (value != m_ControlState)
            {
                if (value == ControlState.PlayerControl)
                {
                    ;
                }
                else if (value == ControlState.LostControl)
                {
                    ;
                }
                else if (value == ControlState.SystemControl)
                {
                    ;
                }

                m_ControlState = value;
            }
        }
    }
    /// <summary>
    /// Applies the settings of the new state, then stores it. Nothing happens when the value is
    /// unchanged, and the Idle, Forword, Back and Brake branches return before storing when the
    /// current state is AutoPilot or Standing, so those two can only be left by setting AutoPilot,
    /// Standing, RingBridge or LostController.
    /// </summary>
    public BusState _BusState
    {
        get { return m_BusState; }
        set
        {
            if (value != m_BusState)
            {

                if (value == BusState.Idle)
                {
                    if (m_BusState == BusState.AutoPilot || m_BusState == BusState.Standing)
                        return;
                    // Idle frees the wheels but gives them drag, so the bus coasts; Drive switches
                    // to Brake once |velocity.x| falls under 2.
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 1.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().drag = 2.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    }
                    for (int i = 0; i < _Seats.Length; i++)
                    {
                        // Empty seats are skipped; an occupied seat is expected to hold a Dino
                        // reference.
                        if (_Seats[i]._DinoID == -1) continue;
                            _Seats[i]._Dino._DinoState = Dino.DinoState.CarInIdle;
                    }
                }
                else if (value == BusState.Forword)
                {
                    if (m_BusState == BusState.AutoPilot || m_BusState == BusState.Standing)
                        return;
                    // Near-zero drag so the torque from BusMove turns into speed.
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 0.05f;
                        _Wheels[i].GetComponent<Rigidbody2D>().drag = 0.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    }
                    for (int i = 0; i < _Seats.Length; i++)
                    {
                        if (_Seats[i]._DinoID == -1) continue;
                        // Only the seat whose _PlatformID is 11 gets the Driver state; other
                        // passengers keep theirs.
                        if (_Seats[i]._PlatformID == 11)
                        {
                            _Seats[i]._Dino._DinoState = Dino.DinoState.Driver;
                        }
                    }

                    // Body angular drag of 3 damps tipping while driving; Brake sets it back to 0.
                    transform.GetComponent<Rigidbody2D>().angularDrag = 3.0f;
                }
                else if (value == BusState.Back)
                {
                    if (m_BusState == BusState.AutoPilot || m_BusState == BusState.Standing)
                        return;
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 0.05f;
                        _Wheels[i].GetComponent<Rigidbody2D>().drag = 0.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    }
                    for (int i = 0; i < _Seats.Length; i++)
                    {
                        if (_Seats[i]._DinoID == -1) continue;
                        if (_Seats[i]._PlatformID == 11)
                        {
                            _Seats[i]._Dino._DinoState = Dino.DinoState.Driver;
                        }
                    }

                    transform.GetComponent<Rigidbody2D>().angularDrag = 3.0f;
                }
                else if (value == BusState.Brake)
                {
                    if (m_BusState == BusState.AutoPilot || m_BusState == BusState.Standing)
                        return;

                    // Smoke and brake sound only for a hard stop: |velocity.x| above 6 in either
                    // direction.
                    if (transform.GetComponent<Rigidbody2D>().velocity.x > 6.0f || transform.GetComponent<Rigidbody2D>().velocity.x < -6.0f)
                    {
                        for (int i = 0; i < _SmokePS.Length; i++)
                        {
                            if (_SmokePS[i].isStopped)
                            {
                                _SmokePS[i].Play();
                            }
                        }
                        // BusDriverAudio runs once now and once more through YieldMethod with 0.7;
                        // each call sets the engine loop volume from the speed at that moment.
                        _BusAudioState = BusAudioState.Brakes;
                        App.MgrTool.YieldMethod(0.7f,()=> {
                            BusDriverAudio();
                        });
                        BusDriverAudio();
                    }

                    // Wheels keep their drag but get their Y position frozen; Idle, Forword, Back,
                    // AutoPilot and AccRing clear the constraint again.
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
                    }

                    transform.GetComponent<Rigidbody2D>().angularDrag = 0.0f;
                }
                else if (value == BusState.AutoPilot)
                {
                    // Fades the body sprite back to alpha 1 over 0.5, reversing the fade-out done
                    // by Standing, and frees the wheels with moderate drag.
                    TweenAlpha.Begin(_BodySR.gameObject,0.5f,1.0f);
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 1.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().drag = 1.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                    }

                    if (!m_Camera) return;

                    // Moves the camera over the body at z -10 within 1 second.
                    TweenPosition.Begin(m_Camera,1.0f, new Vector3(_Body.transform.position.x, _Body.transform.position.y, -10.0f));

                    // If the camera already follows the bus, the state is still stored, but the
                    // driver is not reassigned and follow is not re-enabled.
                    if (m_CameraFollow._isFollow) { m_BusState = value; return; }

                    // Seat 0's dino becomes _Dino, and camera follow is enabled through
                    // YieldMethod with 1.0, the same length as the camera tween.
                    _Dino = _Seats[0]._Dino;
                    App.MgrTool.YieldMethod(1.0f,()=> {
                        m_CameraFollow._isFollow = true;
                    });
                }
                else if (value == BusState.Standing)
                {
                    // Standing parks the bus: passengers go idle, the body sprite fades to alpha 0
                    // over 1 second, wheels get high drag with Y frozen, and smoke and brake sound
                    // play.
                    for (int i = 0; i < _Seats.Length; i++)
                    {
                        if (_Seats[i]._DinoID == -1) continue;
                        _Seats[i]._Dino._DinoState = Dino.DinoState.CarInIdle;
                    }
                    TweenAlpha.Begin(_BodySR.gameObject, 1.0f, 0.0f);

                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().angularDrag = 2.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().drag = 5.0f;
                        _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
                    }

                    for (int i = 0; i < _SmokePS.Length; i++)
                    {
                        if (_SmokePS[i].isStopped)
                        {
                            _SmokePS[i].Play();
                        }
                    }
                    _BusAudioState = BusAudioState.Brakes;
                    BusDriverAudio();

                    if (!m_Camera) return;
                    // Camera follow is turned off; then, after 0.2, the camera tweens to the body
                    // position raised by _ViewOffestY at z -5.
                    m_CameraFollow._isFollow = false;
                    App.MgrTool.YieldMethod(0.2f,()=> {
                        Vector3 pos = new Vector3(_Body.transform.position.x, _Body.transform.position.y + _ViewOffestY, -5.0f);
                        TweenPosition.Begin(m_Camera, 1.0f, pos);
                    });

                    _Dino = null;
                }

                else if (value == BusState.RingBridge)
                {

                }
                else if (value == BusState.LostController)
                {

                }

                // Stores the new state after its branch has run; the AutoPilot follow case stores
                // it itself before returning.
                m_BusState = value;
            }
        }
    }

    /// <summary>
    /// Vertical offset added to the camera target when the bus becomes Standing.
    /// </summary>
    [HideInInspector]
    public float _ViewOffestY;
    /// <summary>
    /// IE_OnClickHorn starts this object's IE_BackCellular once and then clears the reference.
    /// </summary>
    [HideInInspector]
    public Cellular m_Cellular;

    /// <summary>
    /// _Vectory scales the land drive torque and _WaterSpeed the wheel speed on water, both in
    /// BusMove.
    /// </summary>
    public float _Vectory;
    public float _WaterSpeed;
    /// <summary>
    /// Guards the horn so a press registered by ShowHorn fires OnClickHorn only once.
    /// </summary>
    [HideInInspector]
    public bool isOnClickHorn;

    /// <summary>
    /// Seconds of Land contact while a finger is down; reset only when the Land contact ends.
    /// </summary>
    private float m_StuckTime;
    /// <summary>
    /// When true, FixedUpdate stops refreshing the engine loop.
    /// </summary>
    [HideInInspector]
    public bool StopEngine;

    /// <summary>
    /// Collider radii cached in Init, parallel to _Wheels.
    /// </summary>
    private float[] m_WheelsRadius;
    CameraFollow m_CameraFollow;
    Transform m_Transform;
    GameObject m_Camera;

    /// <summary>
    /// Direction of the last drive started by a finger: m_isLeft after Back, m_isRight after
    /// Forword. Drive clears both while in Brake.
    /// </summary>
    bool m_isLeft;
    bool m_isRight;
    /// <summary>
    /// Filled only in InitDino, so both stay null when _Dino was unset at Awake; RestoreJointSus
    /// and SettingJointSus read them.
    /// </summary>
    JointSuspension2D[] m_JointSus;
    WheelJoint2D[] m_WheelsJoint;

    TweenAlpha m_CorrugatedTA;
    TweenScale m_CorrugatedTS;
    TweenAlpha m_HitTA;
    TweenScale m_HitTS;
    BusAudioState m_BusAudioState;

    /// <summary>
    /// Engine sound phases; the setter plays the one-shot clips, while BusDriverAudio refreshes the
    /// looping drive clip.
    /// </summary>
    public enum BusAudioState
    {
        Defualt,
        Start,
        Idle,
        Driver,
        Brakes,
        Stop
    }

    [HideInInspector]
    public BusAudioState _BusAudioState {
        get {
            return m_BusAudioState;
        }
        set {
            if (m_BusAudioState!= value)
            {
                switch (value)
                {
                    case BusAudioState.Defualt:
                        break;
                    case BusAudioState.Start:
                        // After engine_start, YieldMethod with 1.0 sets Idle only if no finger is
                        // touching, so a held touch is not overridden.
                        App.MgrAudio.Play("engine_start", false, 1, 1);
                        App.MgrTool.YieldMethod(1.0f, () => {
                            if (FingerGestures.Touches.Count == 0)
                                _BusState = BusState.Idle;
                        });
                        break;
                    case BusAudioState.Idle:
                        break;
                    case BusAudioState.Driver:
                        break;
                    case BusAudioState.Brakes:
                        // The clip suffix does not follow the ID in every case: bus 4 uses brake_6
                        // and bus 5 uses brake_5.
                        if (_BusID == 0)
                        {
                            App.MgrAudio.MultPlay("cartoon_brake_1",1 ,1);
                        }
                        else if (_BusID == 1) {
                            App.MgrAudio.MultPlay("cartoon_brake_2", 1, 1);
                        }
                        else if (_BusID == 2)
                        {
                            App.MgrAudio.MultPlay("cartoon_brake_3", 1, 1);
                        }
                        else if (_BusID == 3)
                        {
                            App.MgrAudio.MultPlay("cartoon_brake_4", 1, 1);
                        }
                        else if (_BusID == 4)
                        {
                            App.MgrAudio.MultPlay("cartoon_brake_6", 1, 1);
                        }
                        else if (_BusID == 5)
                        {
                            App.MgrAudio.MultPlay("cartoon_brake_5", 1, 1);
                        }
                        break;
                    case BusAudioState.Stop:
                        // Stops the same drive loop that BusDriverAudio starts for this ID, so the
                        // two mappings must stay in step; for example, bus 2 uses engine_drive_4
                        // in both.
                        if (_BusID == 0)
                        {
                            if (App.MgrAudio.IsPlaying("engine_drive_1"))
                                App.MgrAudio.Stop("engine_drive_1");
                        }
                        else if (_BusID == 1)
                        {
                            if (App.MgrAudio.IsPlaying("engine_drive_2"))
                                App.MgrAudio.Stop("engine_drive_2");
                        }
                        else if (_BusID == 2)
                        {
                            if (App.MgrAudio.IsPlaying("engine_drive_4"))
                                App.MgrAudio.Stop("engine_drive_4");
                        }
                        else if (_BusID == 3)
                        {
                            if (App.MgrAudio.IsPlaying("engine_drive_5"))
                                App.MgrAudio.Stop("engine_drive_5");
                        }
                        else if (_BusID == 4)
                        {
                            if (App.MgrAudio.IsPlaying("engine_drive_7"))
                                App.MgrAudio.Stop("engine_drive_7");
                        }
                        else if (_BusID == 5)
                        {
                            if (App.MgrAudio.IsPlaying("engine_drive_6"))
                                App.MgrAudio.Stop("engine_drive_6");
                        }
                        App.MgrAudio.Play("engine_stop",false,1,1);
                        break;
                    default:
                        break;
                }
                m_BusAudioState = value;
            }
        }
    }

    /// <summary>
    /// InitDino runs only when a driver source is assigned; Init then caches components and enters
    /// Brake and the Start audio state; InitBody applies a custom body texture.
    /// </summary>
    private void Awake()
    {
        if (_Dino)
        {
            InitDino();
        }
        Init();
        InitBody();
    }

    private void Start()
    {
        TriggerEvent();
    }

    void Init()
    {
        m_Transform = transform;
        // Centre of mass comes from the _GCenter marker, in the body's local space.
        m_Transform.GetComponent<Rigidbody2D>().centerOfMass = _GCenter.localPosition;
        m_Camera = Camera.main.gameObject;
        m_CameraFollow = Camera.main.GetComponent<CameraFollow>();
        m_WheelsRadius = new float[_Wheels.Length];
        for (int i = 0; i < _Wheels.Length; i++)
        {
            m_WheelsRadius[i] = _Wheels[i].GetComponent<CircleCollider2D>().radius;
        }

        // With m_ControlState already PlayerControl this assignment changes nothing. The Brake
        // assignment runs the Brake branch because the state starts as Idle, freezing wheel Y, and
        // Start audio plays engine_start.
        _ControlState = ControlState.PlayerControl;
        _BusState = BusState.Brake;
        _BusAudioState = BusAudioState.Start;
        // The horn's tweens are fetched here and replayed in IE_OnClickHorn.
        m_CorrugatedTA = _Corrugated.GetComponent<TweenAlpha>();
        m_CorrugatedTS = _Corrugated.GetComponent<TweenScale>();
    }

    void InitDino()
    {
        // Spawns a copy of the _Dino source; the copy, not the source, goes into seat 0 and
        // _DinoList.
        GameObject go = Instantiate(_Dino.gameObject);
        Dino dino = go.GetComponent<Dino>();
        _DinoList.Add(dino);
        _Seats[0]._Dino = dino;
        _Seats[0]._DinoID = dino._DinoID;

        // ChangeDriverPos moves seat 0's anchor for this DinoID, and zeroing the local position
        // afterwards puts the dino exactly on that anchor.
        go.transform.parent = _Seats[0]._DinoPos;
        ChangeDriverPos(dino._DinoID);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        dino._DinoState = Dino.DinoState.CarInIdle;
        dino._DinoType = Dino.DinoType.Person;
        // Kinematic, so forces and gravity no longer move it and it follows its parent.
        dino.GetComponent<Rigidbody2D>().isKinematic = true;

        StartCoroutine(IE_InitDino(dino));

        // The wheel joints and copies of their suspension settings are captured here for
        // RestoreJointSus.
        m_WheelsJoint = GetComponents<WheelJoint2D>();
        m_JointSus = new JointSuspension2D[m_WheelsJoint.Length];
        for (int i = 0; i < m_WheelsJoint.Length; i++)
        {
            m_JointSus[i] = m_WheelsJoint[i].suspension;
        }
    }

    /// <summary>
    /// Runs after the next physics step: disables dragging on the dino and turns off both of its
    /// colliders.
    /// </summary>
    IEnumerator IE_InitDino(Dino dino)
    {
        yield return new WaitForFixedUpdate();
        dino.CloseDrag();
        dino.m_CirCo.enabled = false;
        dino.m_PolCo.enabled = false;
    }

    void InitBody()
    {
        // Leaves the prefab sprites when no texture is provided; otherwise the body and its
        // background each get a sprite of the whole texture, pivot centred, at double scale.
        Texture2D tex = App.MgrData._BusBodyTex;
        if (!tex) return;
        _BodySR.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        _BodySR.transform.localScale = Vector3.one * 2.0f;
        _BodyBG.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        _BodyBG.transform.localScale = Vector3.one * 2.0f;
    }

    void TriggerEvent()
    {
        // Water counts only when its Water component has the Interaction type; leaving any Water
        // collider sets Land, even one that never set Water.
        Collider2DEvent.Get(gameObject).Event_TriggerStay2D += (go, other) =>
        {
            if (other.CompareTag("Water") && other.GetComponent<Water>()._Type == Water.Type.Interaction)
            {
                _TerrainType = TerrainType.Water;
            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += (go, other) =>
        {
            if (other.CompareTag("Water"))
            {
                _TerrainType = TerrainType.Land;
            }
        };

        // Adds fixedDeltaTime per stay callback while the bus touches Land and any finger is down.
        // Past 2 seconds the body is made kinematic, lifted 0.5, set upright and made dynamic
        // again; because m_StuckTime is only reset on exit, every further stay callback lifts
        // again until the contact ends.
        Collider2DEvent.Get(gameObject).Event_ColliderStay2D += (go, other) =>
        {
            if (other.gameObject.CompareTag("Land") && FingerGestures.Touches.Count > 0)
            {
                m_StuckTime += Time.fixedDeltaTime;
                if (m_StuckTime > 2.0f)
                {
                    m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
                    m_Transform.position = new Vector3(m_Transform.position.x, m_Transform.position.y + 0.5f, m_Transform.position.z);
                    m_Transform.rotation = Quaternion.Euler(0, 0, 0);
                    m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;
                }
            }
        };

        // Leaving Land resets the stuck timer.
        Collider2DEvent.Get(gameObject).Event_ColliderExit2D += (go, other) =>
        {
            if (other.transform.CompareTag("Land"))
            {
                m_StuckTime = 0;
            }
        };
    }

    
    void OnFingerDown(FingerEvent e)
    {
        // Ignored outside PlayerControl and when the press landed on an object tagged UI or Prop.
        if (_ControlState != ControlState.PlayerControl) return;
        if (UICamera.currentObject.tag == "UI") return;
        if (UICamera.currentObject.tag == "Prop") return;

        // Converts eulerAngles.z from 0..360 to -180..180; for example, 300 becomes -60. A bus
        // tilted beyond 75 degrees either way is lifted 3 units and set upright before driving.
        float z = m_Transform.localRotation.eulerAngles.z;
        if (z > 180) z -= 360.0f;
        if (z > 75.0f || z < -75.0f)
        {
            m_Transform.position = new Vector3(m_Transform.position.x, m_Transform.position.y + 3.0f, m_Transform.position.z);
            m_Transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        // The touch side is judged against the bus's own screen position, not the screen centre as
        // in CheckBusState.
        Vector2 pos = (Vector2)Camera.main.WorldToScreenPoint(m_Transform.position);
        // Right of the bus means Forword. If the last drive was to the left and the bus is on
        // land, the touch brakes instead, after 0.1 via YieldMethod; once Drive clears the
        // direction flags in Brake, the next right touch drives forward. On water or sky the
        // direction reverses at once.
        if (e.Position.x > pos.x)
        {
            if (m_isLeft && _TerrainType == TerrainType.Land)
            {
                //减速刹车  
                App.MgrTool.YieldMethod(0.1f, () => { _BusState = BusState.Brake; });
            }
            else
            {
                AccelerateTailGas(false);
                _BusState = BusState.Forword;
                m_isLeft = false;
                m_isRight = true;
            }
        }
        else
        {
            
            // Mirror case: left of the bus means Back, and a previous rightward drive on land
            // brakes first.
            if (m_isRight && _TerrainType == TerrainType.Land)
            {
                //减速刹车
                App.MgrTool.YieldMethod(0.1f,()=> { _BusState = BusState.Brake; });
            }
            else
            {
                AccelerateTailGas(true);
                _BusState = BusState.Back;
                m_isLeft = true;
                m_isRight = false;
            }
        }
    }

    /// <summary>
    /// Releasing a finger drops Forword or Back to Idle; any other state, such as Brake, is left as
    /// it is.
    /// </summary>
    void OnFingerUp(FingerEvent e)
    {
        if (_ControlState != ControlState.PlayerControl) return;
        if (UICamera.currentObject.tag == "UI") return;
        if (UICamera.currentObject.tag == "Prop") return;
        if (_BusState == BusState.Back || _BusState == BusState.Forword)
        {
            _BusState = BusState.Idle;
        }

    }

    /// <summary>
    /// Order per physics step: drive forces and smoke, camera zoom, tilt correction, then the
    /// engine loop. The loop is skipped during the Defualt, Start and Stop audio states or when
    /// StopEngine is set.
    /// </summary>
    void FixedUpdate()
    {
        Drive();
        CameraViewControl();
        CorrectionAngle();
        if (_BusAudioState == BusAudioState.Defualt || _BusAudioState == BusAudioState.Start|| _BusAudioState == BusAudioState.Stop)
            return;
        if (!StopEngine)
            BusDriverAudio();
    }

    /// <summary>
    /// Plays tail smoke only while |velocity.x| is under 4: index 0 when starting left, index 1
    /// when starting right.
    /// </summary>
    void AccelerateTailGas(bool left)
    {
        if (transform.GetComponent<Rigidbody2D>().velocity.x < 4.0f && transform.GetComponent<Rigidbody2D>().velocity.x > -4.0f)
        {
            if (left)
            {
                _SmokePS[0].Play();
            }
            else
            {
                _SmokePS[1].Play();
            }
        }
    }

    /// <summary>
    /// Pushes the body back toward upright once tilt passes 40 degrees, with torque -z*30: at z 50
    /// the torque is -1500, and at z -60 it is 1800. At 40 degrees or less nothing is applied.
    /// </summary>
    void CorrectionAngle()
    {
        if (_ControlState != ControlState.PlayerControl)
            return;

        float z = gameObject.transform.localRotation.eulerAngles.z;
        if (z > 180) z -= 360.0f;
        if (z > 40.0f || z < -40.0f)
        {
            transform.GetComponent<Rigidbody2D>().AddTorque(-z * 30);
        }
    }

    /// <summary>
    /// Clamps each wheel's local y into [_LimitWheelMin, _LimitWheelMax] and sets its local z to 0;
    /// with the defaults, a wheel at y -5 goes to -4.77.
    /// </summary>
    void LimitWheelHight()
    {
        for (int i = 0; i < _Wheels.Length; i++)
        {
            if (_Wheels[i].transform.localPosition.y < _LimitWheelMin)
            {
                _Wheels[i].transform.localPosition = new Vector3(_Wheels[i].transform.localPosition.x, _LimitWheelMin, 0);
            }
            if (_Wheels[i].transform.localPosition.y > _LimitWheelMax)
            {
                _Wheels[i].transform.localPosition = new Vector3(_Wheels[i].transform.localPosition.x, _LimitWheelMax, 0);
            }
        }
    }

    void Drive()
    {
        switch (_BusState)
        {
            // Idle becomes Brake once the bus is slow but still moving, 0 < |velocity.x| < 2; a
            // bus at exactly 0 stays Idle.
            case BusState.Idle:
                if (transform.GetComponent<Rigidbody2D>().velocity.x < 2.0f && transform.GetComponent<Rigidbody2D>().velocity.x > 0)
                {
                    _BusState = BusState.Brake;
                }
                if (transform.GetComponent<Rigidbody2D>().velocity.x > -2.0f && transform.GetComponent<Rigidbody2D>().velocity.x < 0)
                {
                    _BusState = BusState.Brake;
                }
                // Set even when this step switched to Brake, so the engine loop keeps being
                // refreshed.
                _BusAudioState = BusAudioState.Idle;
                break;
            case BusState.Back:
                _BusAudioState = BusAudioState.Driver;
                BusMove(1, _MaxBackSpeed, _TerrainType);
                break;
            // Forword drives with dir -1 and Back with dir 1. BusMove negates the water speed, and
            // a negative torque spins the wheels clockwise, so Forword moves toward +x.
            case BusState.Forword:
                _BusAudioState = BusAudioState.Driver;
                BusMove(-1, _MaxForwordSpeed, _TerrainType);
                break;
            // Clearing the direction flags lets the next finger-down start a drive instead of
            // braking again.
            case BusState.Brake:
                m_isLeft = false;
                m_isRight = false;
                break;
            case BusState.Standing:
                if (_SmokePar)
                {
                    _SmokePar.emissionRate = 0;
                }
                break;
        }

        // Smoke follows speed up to 12: lifetime is 1.2 - |vx|*0.05 and rate is 8 + |vx|, so at vx
        // 10 the lifetime is 0.7 and the rate 18. Above 12 the last values are kept, Standing
        // keeps the zero emission set above, and the Stop audio state turns emission off.
        if (_SmokePar)
        {
            if(_BusState == BusState.Standing) return;
            if (Mathf.Abs((transform.GetComponent<Rigidbody2D>().velocity.x)) > 12.0f) return;
            if (_BusAudioState == BusAudioState.Stop)
            {
                _SmokePar.emissionRate = 0;
                return;
            }

            _SmokePar.startLifetime = m_SmokeLifetime - (Mathf.Abs((transform.GetComponent<Rigidbody2D>().velocity.x)) * 0.05f);
            _SmokePar.emissionRate = m_SmokeNum + (Mathf.Abs((transform.GetComponent<Rigidbody2D>().velocity.x)));
        }
    }

    /// <summary>
    /// Adds drive only while |velocity.x| is under maxSpeed.
    /// </summary>
    void BusMove(int dir, float maxSpeed, TerrainType type)
    {
        if (Mathf.Abs(transform.GetComponent<Rigidbody2D>().velocity.x) < maxSpeed)
        {
            // On water the wheels' x velocity is set directly to
            // -_WaterSpeed*k*dir*fixedDeltaTime, keeping their y velocity, with k 8 for bus 4 and
            // 4 otherwise; with _WaterSpeed 50, dir -1 and a step of 0.02, k 4 gives +4.
            if (type == TerrainType.Water)
            {
                if (_BusID == 4)
                {
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().velocity = new Vector2((-_WaterSpeed * 8.0f) * dir * Time.fixedDeltaTime,
                     _Wheels[i].GetComponent<Rigidbody2D>().velocity.y);
                    }
                }
                else
                {
                    for (int i = 0; i < _Wheels.Length; i++)
                    {
                        _Wheels[i].GetComponent<Rigidbody2D>().velocity = new Vector2((-_WaterSpeed * 4.0f) * dir * Time.fixedDeltaTime,
                      _Wheels[i].GetComponent<Rigidbody2D>().velocity.y);
                    }
                }

            }
            else
            {
                // On land and in Sky, torque is _Vectory / radius * 250 * dir * fixedDeltaTime, so
                // smaller wheels get more torque: _Vectory 10, radius 0.5, dir -1 and step 0.02
                // give -100.
                for (int i = 0; i < _Wheels.Length; i++)
                {
                    _Wheels[i].GetComponent<Rigidbody2D>().AddTorque(_Vectory / m_WheelsRadius[i] * 250 * dir * Time.fixedDeltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Zooms out with speed: the target distance is |vx|*3 clamped to 10..20, so speeds up to about
    /// 3.3 keep 10 and speeds from about 6.7 reach 20. Camera local z moves toward -distance by
    /// fixedDeltaTime*0.25 of the gap per step. Skipped in Standing and AutoPilot, which tween the
    /// camera themselves.
    /// </summary>
    void CameraViewControl()
    {
        if (_BusState == BusState.Standing) return;
        if (_BusState == BusState.AutoPilot) return;
        if (!m_Camera) return;
        float velocity = transform.GetComponent<Rigidbody2D>().velocity.x;
        float dist = Mathf.Abs(velocity * 3);
        if (dist < 10.0f) dist = 10.0f;
        if (dist > 20.0f) dist = 20.0f;
        float z = Mathf.Lerp(m_Camera.transform.localPosition.z, -dist, Time.fixedDeltaTime * 0.25f);
        m_Camera.transform.localPosition = new Vector3(m_Camera.transform.localPosition.x, m_Camera.transform.localPosition.y, z);
    }

    /// <summary>
    /// True when at least one seat is empty; false with no seats or with every seat occupied.
    /// </summary>
    public bool CheckSeats()
    {
        for (int i = 0; i < _Seats.Length; i++)
        {
            if (_Seats[i]._DinoID == -1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves seat 0's dino anchor: DinoIDs 0 to 6 pick the same index of _DriverPos and any other
    /// ID uses index 0, so 3 uses _DriverPos[3] and 9 uses _DriverPos[0].
    /// </summary>
    public void ChangeDriverPos(int DinoID)
    {
        switch (DinoID)
        {
            case 0:
                _Seats[0]._DinoPos.localPosition = _DriverPos[0];
                break;
            case 1:
                _Seats[0]._DinoPos.localPosition = _DriverPos[1];
                break;
            case 2:
                _Seats[0]._DinoPos.localPosition = _DriverPos[2];
                break;
            case 3:
                _Seats[0]._DinoPos.localPosition = _DriverPos[3];
                break;
            case 4:
                _Seats[0]._DinoPos.localPosition = _DriverPos[4];
                break;
            case 5:
                _Seats[0]._DinoPos.localPosition = _DriverPos[5];
                break;
            case 6:
                _Seats[0]._DinoPos.localPosition = _DriverPos[6];
                break;
            default:
                _Seats[0]._DinoPos.localPosition = _DriverPos[0];
                break;
        }
    }

    /// <summary>
    /// Rebuilds _DinoList from the occupied seats in seat order, clearing each such seat's _Station
    /// as it goes.
    /// </summary>
    public void RefreshDinoList() 
    {
        _DinoList.Clear();
        for (int i = 0; i < _Seats.Length; i++)
        {
            if (_Seats[i]._DinoID != -1)
            {
                _Seats[i]._Station = null;
                _DinoList.Add(_Seats[i]._Dino);
            }
        }
    }

    public void HitEffect()
    {
        _HitEffectAni.Play("Hit1");
    }

    /// <summary>
    /// Resets the horn flag, then after 0.5 via YieldMethod adds a press handler to this object.
    /// The first press-down sounds the horn and sets onPress to null, which removes every handler
    /// on that listener; the flag keeps a second handler, added by an earlier call, from firing in
    /// the same press.
    /// </summary>
    public void ShowHorn()
    {
        isOnClickHorn = false;
        App.MgrTool.YieldMethod(0.5f, () =>
        {
            UIEventListener.Get(gameObject).onPress += (go, down) =>
            {
                if (down && !isOnClickHorn)
                {
                    isOnClickHorn = true;
                    OnClickHorn();
                    UIEventListener.Get(gameObject).onPress = null;
                }
            };
        });
    }

    public void OnClickHorn()
    {
        StartCoroutine(IE_OnClickHorn());
    }

    /// <summary>
    /// After 0.2 s, plays the horn clip and replays the _Corrugated alpha and scale tweens from the
    /// start. It hides _Corrugated 1 s later, then runs IE_BackCellular on any pending m_Cellular
    /// and clears it so it runs once.
    /// </summary>
    IEnumerator IE_OnClickHorn()
    {
        yield return new WaitForSeconds(0.2f);
        App.MgrAudio.Play("cartoon_horn_4", false,1,1);
        _Corrugated.SetActive(true);
        m_CorrugatedTA.ResetToBeginning();
        m_CorrugatedTA.PlayForward();
        m_CorrugatedTS.ResetToBeginning();
        m_CorrugatedTS.PlayForward();
        yield return new WaitForSeconds(1.0f);
        _Corrugated.SetActive(false);
        if (m_Cellular)
        {
            StartCoroutine(m_Cellular.IE_BackCellular());
            m_Cellular = null;
        }
    }
    
    /// <summary>
    /// Adds a force in the body's local axes: x is the given force and y is -30 times the mass, so
    /// the downward part gives the same acceleration whatever the mass; mass 2 gives y -60.
    /// </summary>
    public void AccForce(float force)//冲击力
    {
        gameObject.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(force, -30.0f* transform.GetComponent<Rigidbody2D>().mass), ForceMode2D.Force);
    }
    
    /// <summary>
    /// Starts LiftUp and CheckQiQiu repeating every fixedDeltaTime seconds from now, and activates
    /// _Up.
    /// </summary>
    public void BusLiftUp()
    {
        InvokeRepeating("LiftUp", 0, Time.fixedDeltaTime);
        InvokeRepeating("CheckQiQiu", 0, Time.fixedDeltaTime);
        _Up.gameObject.SetActive(true);
    }

    /// <summary>
    /// The limit is tested before the decrement, so the call that cancels still subtracts 0.5:
    /// starting from -1, the scale reaches -14.5, then -15 on the cancelling call.
    /// </summary>
    void LiftUp()
    {
        if (_Up.gravityScale < -14.0f)
        {
            CancelInvoke("LiftUp");
        }
        _Up.gravityScale -= 0.5f;
    }

    /// <summary>
    /// Once _QiQiuPos has no children, ends the lift: clears _LiftUp on the scene manager, sets
    /// _Up's gravity scale back to -1, hides _Up and stops this check.
    /// </summary>
    void CheckQiQiu()
    {
        if (_QiQiuPos.childCount==0)
        {
            (App.MgrScene as Mgr_Exp)._LiftUp = false;
            _Up.gravityScale = -1;
            _Up.gameObject.SetActive(false);
            CancelInvoke("CheckQiQiu");
        }
    }

    /// <summary>
    /// Counts occupied seats; 0 when none are occupied.
    /// </summary>
    public int CheckBusDinoNum()
    {
        int dinoNum = 0;
        for (int i = 0; i < _Seats.Length; i++)
        {
            if (_Seats[i]._DinoID!=-1)
            {
                dinoNum++;
            }
        }
        return dinoNum;
    }

    /// <summary>
    /// With exactly one touch, its side of the screen centre picks Forword or Back and seat 0's
    /// dino becomes Driver, so seat 0 must be occupied then; with zero or several touches the bus
    /// goes Idle. Other seats' dinos are set to CarInIdle either way, and the setter still ignores
    /// these states while in AutoPilot or Standing.
    /// </summary>
    public void CheckBusState()
    {
        if (FingerGestures.Touches.Count == 1)
        {
            if (FingerGestures.Touches[0].Position.x > Screen.width / 2)
            {
                _BusState = BusState.Forword;
            }
            else
            {
                _BusState = BusState.Back;
            }
            _Seats[0]._Dino._DinoState = Dino.DinoState.Driver;
        }
        else
        {
            _BusState = BusState.Idle;
        }

        for (int i = 1; i < _Seats.Length; i++)
        {
            if (_Seats[i]._DinoID != -1)
            {
                _Seats[i]._Dino._DinoState = Dino.DinoState.CarInIdle;
            }
        }
    }

    /// <summary>
    /// Each occupied seat's dino gets Happy or Suprise with equal chance from Random.value; unless
    /// isCheckBusState is false, CheckBusState runs via YieldMethod with 2.0 to set driving states
    /// again.
    /// </summary>
    public void RandomPlayDinoState(bool isCheckBusState = true)
    {
        for (int j = 0; j < _Seats.Length; j++)
        {
            if (_Seats[j]._DinoID == -1) continue;
            if (Random.value < 0.5f)
            {
                _Seats[j]._Dino._DinoState = Dino.DinoState.Happy;
            }
            else
            {
                _Seats[j]._Dino._DinoState = Dino.DinoState.Suprise;
            }
        }

        if (!isCheckBusState) return;
        App.MgrTool.YieldMethod(2.0f, () =>
        {
            CheckBusState();
        });
    }

    /// <summary>
    /// Sets the body's gravity scale and angular drag and every wheel's gravity scale; the defaults
    /// are 0.1, 0.05 and 0.
    /// </summary>
    public void Weightlessness(float mainBodyGS = 0.10f, float mainBodyAng = 0.05f,float wheelGS = 0.0f)
    {
        m_Transform.GetComponent<Rigidbody2D>().gravityScale = mainBodyGS;
        m_Transform.GetComponent<Rigidbody2D>().angularDrag = mainBodyAng;
        for (int i = 0; i < _Wheels.Length; i++)
        {
            _Wheels[i].GetComponent<Rigidbody2D>().gravityScale = wheelGS;
        }
    }

    /// <summary>
    /// Writes fixed values, gravity 3 for body and wheels and 0.05 angular drag, not values saved
    /// before Weightlessness.
    /// </summary>
    public void RestoreDefult()
    {
        m_Transform.GetComponent<Rigidbody2D>().gravityScale = 3;
        m_Transform.GetComponent<Rigidbody2D>().angularDrag = 0.05f;
        for (int i = 0; i < _Wheels.Length; i++)
        {
            _Wheels[i].GetComponent<Rigidbody2D>().gravityScale = 3;
        }
    }

    /// <summary>
    /// Clears wheel constraints, undoing Brake's frozen Y, and adds torque dir*radius*300, which
    /// grows with wheel radius, unlike BusMove: radius 0.5 and dir 1 give 150.
    /// </summary>
    public void AccRing(int dir)
    {
        for (int i = 0; i < _Wheels.Length; i++)
        {
            _Wheels[i].GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
            _Wheels[i].GetComponent<Rigidbody2D>().AddTorque(dir * m_WheelsRadius[i] * 300.0f);
        }
    }

    /// <summary>
    /// Puts back the suspension copied in InitDino; JointSuspension2D is a struct, so m_JointSus
    /// holds the values as they were then.
    /// </summary>
    public void RestoreJointSus()
    {
        for (int i = 0; i < m_WheelsJoint.Length; i++)
        {
            m_WheelsJoint[i].suspension = m_JointSus[i];
        }
    }

    /// <summary>
    /// Applies one suspension to every wheel joint until RestoreJointSus runs.
    /// </summary>
    public void SettingJointSus(JointSuspension2D jointSus)
    {
        for (int i = 0; i < m_WheelsJoint.Length; i++)
        {
            m_WheelsJoint[i].suspension = jointSus;
        }
    }

    /// <summary>
    /// Volume is |vx|*0.1 clamped to 0.3..1: speed 2 gives 0.3, 5 gives 0.5 and 15 gives 1. Plays
    /// the looping drive clip for _BusID 0 to 5 and sets the volume on what App.MgrAudio.Play
    /// returns; other IDs play nothing.
    /// </summary>
    void BusDriverAudio()
    {
        float vol = Mathf.Clamp(Mathf.Abs(transform.GetComponent<Rigidbody2D>().velocity.x) * 0.1f,0.3f,1);
        if (_BusID == 0)
        {

            App.MgrAudio.Play("engine_drive_1", true, 1, 1).volume = vol;
        }
        else if (_BusID == 1)
        {
            App.MgrAudio.Play("engine_drive_2", true, 1, 1).volume = vol;
        }
        else if (_BusID == 2)
        {
            App.MgrAudio.Play("engine_drive_4", true, 1, 1).volume = vol;
        }
        else if (_BusID == 3)
        {
            App.MgrAudio.Play("engine_drive_5", true, 1, 1).volume = vol;
        }
        else if (_BusID == 4)
        {
            App.MgrAudio.Play("engine_drive_7", true, 1, 1).volume = vol;
        }
        else if (_BusID == 5)
        {
            App.MgrAudio.Play("engine_drive_6", true, 1, 1).volume = vol;
        }
    }
}
