/*
 * A spring pad that launches the bus upward once both wheels are on _Trigger. Enter and exit
 * handlers keep one flag per wheel. When both are set, the cloud animators return to Idle and
 * IE_Spring takes over the bus, holds it briefly, then gives it an upward velocity of _VelocityY
 * and plays the spring tweens and sound. _LimitTrigger caps the rise by zeroing any upward bus
 * velocity inside it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SpringUp : MonoBehaviour
{

    public GameObject _Ban;
    public GameObject _Spring;
    public GameObject _Trigger;
    public GameObject _LimitTrigger;
    public int _VelocityY = 80;
    public Animator[] _CloudAnis;
    private float[] m_Ratio;
    private float[] m_Frequency;
    private bool m_isLeft = false;
    private bool m_isRight = false;
    private TweenScale m_SpringTS;
    private TweenPosition m_SpringTP;
    private int n = 0;

    void Start ()
    {
        m_SpringTS = _Spring.GetComponent<TweenScale>();
        m_SpringTP = _Ban.GetComponent<TweenPosition>();

        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            if (other.CompareTag("LeftWheel") == true)
            {
                m_isLeft = true;

            }
            if (other.CompareTag("RightWheel") == true)
            {
                m_isRight = true;

            }

            // Both wheels on the spring start one launch; the flags are cleared here so another
            // collider entering does not start a second one.
            if (m_isRight == true && m_isLeft == true)
            {
                m_isLeft = m_isRight = false;
                for (int i = 0; i < _CloudAnis.Length; i++)
                {
                    _CloudAnis[i].Play("Idle");
                }
                StartCoroutine(IE_Spring());

            }

        };


        Collider2DEvent.Get(_Trigger).Event_TriggerExit2D += delegate (GameObject go, Collider2D other)
        {
            if (other.CompareTag("LeftWheel") == true)
            {
                // Leaving clears a wheel's flag, so both wheels must be on the pad at the same
                // time.
                m_isLeft = false;
            }
            if (other.CompareTag("RightWheel") == true)
            {
                m_isRight = false;
            }


        };

        Collider2DEvent.Get(_LimitTrigger).Event_TriggerStay2D += delegate (GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus") == true)
            {
                // Only rising motion is cut, and both axes are zeroed. A rising bus stops in the
                // limit zone, while a falling one passes untouched.
                if(other.GetComponent<Rigidbody2D>().velocity.y > 0)
                    other.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

            }

        };


    }


    IEnumerator IE_Spring()
    {
        Bus bus = (App.MgrScene as Mgr_Exp)._Bus;
        for (int i = 0; i < bus._Wheels.Length; i++)
        {
            bus._Wheels[i].GetComponent<Rigidbody2D>().gravityScale = 0;
        }

        // SystemControl takes the bus away from player input for the launch.
        bus._ControlState = Bus.ControlState.SystemControl;
        bus._BusState = Bus.BusState.Idle;
        // Going kinematic for 0.05 s holds the bus still while its rotation is zeroed and frozen
        // and its suspension replaced. Horizontal speed is dropped and vertical speed kept.
        bus.GetComponent<Rigidbody2D>().isKinematic = true;
        bus.GetComponent<Rigidbody2D>().velocity = new Vector2(0, bus.GetComponent<Rigidbody2D>().velocity.y);
        bus.transform.localRotation = Quaternion.Euler(0, 0, 0);
        bus.transform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        // The new suspension is 10 Hz with damping 0.7 along a 90 degree angle.
        JointSuspension2D jointSus = new JointSuspension2D();
        jointSus.frequency = 10;
        jointSus.dampingRatio = 0.7f;
        jointSus.angle = 90f;
        bus.SettingJointSus(jointSus);

        yield return new WaitForSeconds(0.05f);
        bus.GetComponent<Rigidbody2D>().isKinematic = false;
        // At the default of 80 the bus leaves at 80 units per second straight up, with no sideways
        // speed.
        bus.GetComponent<Rigidbody2D>().velocity = new Vector2(0,_VelocityY);


        yield return new WaitForSeconds(0.1f);
        // The spring and board tweens start 0.1 s after launch; the scale tween is enabled first
        // so that it can play.
        m_SpringTS.enabled = true;
        m_SpringTS.ResetToBeginning();
        m_SpringTS.PlayForward();
        m_SpringTP.ResetToBeginning();
        m_SpringTP.PlayForward();

        App.MgrAudio.Play("spring_release");

        yield return new WaitForSeconds(1f);

    }




}
