/*
 * Runs a one-time bird scare. When an object tagged Bus enters _Trigger, the bird plays its rising
 * animation and position tween, and the trigger is destroyed. ThowBirdPoo throws the dropping
 * toward the camera, then runs three timed steps: at 0.5 s the dinos react and the bird flies to
 * _Target, at 1 s the splat sprites fade, and at 3 s the bird and dropping are hidden.
 */
using UnityEngine;

public class BirdPoo : MonoBehaviour
{
    public GameObject _Bird;
    public GameObject _Trigger;
    public GameObject _BirdPoo;
    public Transform _Target;
    public GameObject[] _BirdPoos;
    Animator m_BirdAni;
    TweenPosition m_BirdTP;
    // Use this for initialization
    void Start()
    {
        m_BirdAni = _Bird.GetComponent<Animator>();
        m_BirdTP = _Bird.GetComponent<TweenPosition>();
        InitTriggerEvent();
    }
    void InitTriggerEvent()
    {
        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += (go, other) =>
        {

            if (other.CompareTag("Bus"))
            {
                App.MgrAudio.Play("wing_flaps");
                m_BirdAni.Play("Bird_Up");
                m_BirdTP.enabled = true;
                // Rewinding before PlayForward makes the tween start from its first key, even if
                // it was already played in the editor.
                m_BirdTP.ResetToBeginning();
                m_BirdTP.PlayForward();
                // Destroying the trigger object drops the handler with it, so the bird takes off
                // once per scene load.
                Destroy(_Trigger);


            }
        };
    }
    public void ThowBirdPoo()
    {
        App.MgrAudio.Play("spit");
        // Parenting to the camera makes the local target (0,0,10) below a point 10 units in front
        // of the camera's centre, so the dropping follows the view.
        _BirdPoo.transform.parent = Camera.main.transform;
        TweenScale.Begin(_BirdPoo, 0.5f, new Vector3(2, 2, 2));
        TweenPosition.Begin(_BirdPoo, 0.5f, new Vector3(0, 0, 10));
        App.MgrTool.YieldMethod(0.5f, () =>
        {
            (App.MgrScene as Mgr_Exp)._Bus.RandomPlayDinoState(true);
            // The trailing true makes the tween work in world space, which matches
            // _Target.position.
            TweenPosition.Begin(_Bird, 2, _Target.position,true);
        });

        App.MgrTool.YieldMethod(1, () =>
        {
            for (int i = 0; i < _BirdPoos.Length; i++)
            {
                TweenAlpha.Begin(_BirdPoos[i], 1, 0);
            }
        });
        App.MgrTool.YieldMethod(3, () =>
        {
            _Bird.SetActive(false);
            _BirdPoo.SetActive(false);
        });
    }
}
