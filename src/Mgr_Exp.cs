/*
 * Sets up the driving scene. On enable it spawns the selected bus under _BusPos, points the camera
 * at it and fades the scene in. On start it plays one of three looping background tracks, and
 * unless _IsFree is set, it hands out control one second later depending on the unlock check.
 */
using UnityEngine;

public class Mgr_Exp : MgrScene {
    public Bus _Bus;

    public int _BusID;

    public float[] _ViewOffestY;

    public Vector3[] _BusInitPos;

    public Transform _BusPos;

    public bool _IsFree;

    public bool _LiftUp = false;

    public bool _FirstShowFingerGuiding = false;

    private AudioSource m_BGAudio;

    private CameraFollow m_CameraFollow;

    private void OnEnable() {
        InitBus();
    }

    private void Start() {
        App.MgrAudio.RandomPlay(new string[] { "196_loop3_sunny-road-trip_0012", "196_loop4_sunny-road-trip_0012", "196_loop5_sunny-road-trip_0012" },true).volume = 0.15f;

        if (_IsFree) return;

        App.MgrTool.YieldMethod(1f, delegate
        {
            // If the unlock callback runs, the player gets control with the bus idle; if
            // CheckUnlock returns false, the system keeps control with the bus braking.
            if (!App.MgrUnlock.CheckUnlock(delegate
            {
                _Bus._ControlState = Bus.ControlState.PlayerControl;
                _Bus._BusState = Bus.BusState.Idle;

            }))
            {
                _Bus._ControlState = Bus.ControlState.SystemControl;
                _Bus._BusState = Bus.BusState.Brake;
            }
        });
    }

    private void InitBus() {
        m_CameraFollow = Camera.main.GetComponent<CameraFollow>();

        GameObject go = Instantiate(App.MgrData._BusPre) as GameObject;

        _Bus = go.GetComponent<Bus>();

        // _ViewOffestY and _BusInitPos need an entry at the selected bus ID; for example, ID 2
        // reads element 2 of each.
        _Bus._ViewOffestY = _ViewOffestY[App.MgrData._Bus._ID];

        m_CameraFollow._Target = _Bus._Body.transform;

        go.transform.parent = _BusPos;

        go.transform.localPosition = _BusInitPos[App.MgrData._Bus._ID];

        go.transform.localScale = Vector3.one;

        go.transform.localRotation = Quaternion.identity;

        FadeScene.FadeIn();

        // The prefab reference is cleared after use, so MgrData._BusPre must be set again before
        // another InitBus.
        App.MgrData._BusPre = null;
    }
}
