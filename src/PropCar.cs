/*
 * Drives a roadside vehicle whose behaviour is chosen by _CarType. Start wires visibility and
 * collision events for the Van and the Jeep, and those events switch m_Move on. FixedUpdate then
 * calls Move each physics step: Car and Van are translated at _Speed, while the Jeep is pushed by
 * forces on its Rigidbody2D. The Van appears after its _VR region has been seen and then left
 * behind, rams the bus once, and is removed off screen. The Jeep raises the bus's speed caps while
 * it touches the bus, and the caps saved at Start are written back when contact ends.
 */
using UnityEngine;
public class PropCar : MonoBehaviour
{
    public CarType _CarType;
    public GameObject _Car;
    public GameObject _VR;
    public GameObject _DisTrigger;
    public GameObject _AddExit;
    public Transform _JeepMassOfCenter;
    public float _Speed;
    public int _CarSpeed = 15;
    bool m_isHit;
    bool m_Move;
    bool m_First;

    int m_MaxForwordSpeed;
    int m_MaxBackSpeed;

    Bus m_bus ;
    public enum CarType
    {
        Car,
        Jeep,
        Van
    }
    void Start()
    {
        m_bus = ( App.MgrScene as Mgr_Exp)._Bus;
        // These copies are taken before any Jeep raises the caps, and the Jeep exit handler
        // restores them.
        m_MaxForwordSpeed = m_bus._MaxForwordSpeed;
        m_MaxBackSpeed = m_bus._MaxBackSpeed;

        if (_CarType == CarType.Van)
        {
            _Car.SetActive(false);
            VisibleEvent.Get(_VR).Event_BecameInvisible += () =>
            {
                // m_First is set only by the visible handler below. The van therefore appears only
                // after _VR has been on screen and then left it while the bus is already past this
                // prop's x.
                if (m_First)
                {
                    if (m_bus.transform.position.x > transform.position.x)
                    {
                        _Car.SetActive(true);
                        m_Move = true;
                    }
                }
            };
            VisibleEvent.Get(_VR).Event_BecameVisible += () =>
            {
                // Unity's object truth test fails once _Car is destroyed, so no flag is set after
                // the van is gone.
                if (_Car)
                {
                    m_First = true;
                }
            };
            ///当Van离开视野时，销毁
            VisibleEvent.Get(_Car).Event_BecameInvisible += () =>
            {
                // Going off screen destroys the whole prop only after a hit. Before a hit, leaving
                // the view does nothing.
                if (m_isHit)
                {
                    Destroy(gameObject);
                }
            };
            Collider2DEvent.Get(_Car).Event_ColliderEnter2D += (go, other) =>
             {
                 if (other.transform.CompareTag("Bus"))
                 {
                     // The impulse acts along the bus's own right axis: with the default _CarSpeed
                     // 15, it is 100 × 15 = 1500.
                     other.transform.GetComponent<Rigidbody2D>().AddRelativeForce(Vector2.right * 100 * _CarSpeed, ForceMode2D.Impulse);
                     App.MgrAudio.Play("player_hit", false,1,1);
                     m_bus.HitEffect ();
                     // A negative _Speed makes Move translate the van along its negative x at 15
                     // units per second.
                     _Speed = -15;
                     m_isHit = true;
                     // Seats with _DinoID -1 are skipped. Every other seat's dino is set to
                     // surprised and flagged to play its angry sound.
                     for (int i = 0; i < m_bus._Seats.Length; i++)
                     {
                         if (m_bus._Seats[i]._DinoID != -1)
                         {
                             m_bus._Seats[i]._Dino.isPlayAngryAudio = true;
                             m_bus._Seats[i]._Dino._DinoState = Dino.DinoState.Suprise;
                         }
                     }
                     App.MgrTool.YieldMethod(2f, () =>
                     {
                         m_bus.CheckBusState();
                     });

                     // Moving the van and every child collider to the IgronBus layer, then
                     // clearing the handler, stops this block from running again.
                     _Car.layer = LayerMask.NameToLayer("IgronBus");
                     foreach (var item in GetComponentsInChildren<Collider2D>())
                     {
                         item.gameObject.layer = LayerMask.NameToLayer("IgronBus");
                     }
                     Collider2DEvent.Get(_Car).Event_ColliderEnter2D = null;
                 }
             };
            Collider2DEvent.Get(_DisTrigger).Event_TriggerEnter2D += (go, other) =>
            {
                if (other.CompareTag("Bus"))
                {
                    App.MgrAudio.Play("cartoon_horn_4");
                    // The horn sounds on the first bus entry, and nulling the event removes the
                    // handler afterwards.
                    Collider2DEvent.Get(_DisTrigger).Event_TriggerEnter2D = null;
                }
            };

        }


        if (_CarType == CarType.Jeep)
        {
            _Car.SetActive(false);
            // Rigidbody2D.centerOfMass is expressed in the body's local space, which is why the
            // marker's localPosition is used.
            _Car.GetComponent<Rigidbody2D>().centerOfMass = _JeepMassOfCenter.localPosition;
            VisibleEvent.Get(_Car).Event_BecameInvisible += () =>
            {
                // Once the jeep has appeared, leaving the view stops it, deactivates the whole
                // prop (which also ends FixedUpdate), and unhooks this handler.
                if (_Car && m_First)
                {
                    m_Move = false;
                    m_First = false;
                    gameObject.SetActive(false);
                    VisibleEvent.Get(_Car).Event_BecameInvisible = null;
                }
            };
            VisibleEvent.Get(_VR).Event_BecameVisible += () =>
            {
                // !m_First makes the jeep appear only the first time _VR becomes visible.
                if (_VR && !m_First)
                {
                    _Car.SetActive(true);
                    m_Move = true;
                    m_First = true;
                }
            };
            Collider2DEvent.Get(_Car).Event_TriggerEnter2D += (go, other) =>
             {
                 if (other.CompareTag("Bus"))
                 {
                     App.MgrAudio.Play("cartoon_horn_1");
                     // Each bus entry adds 2 to both caps (for example, 10 becomes 12). Exit
                     // restores the saved values instead of subtracting.
                     m_bus._MaxBackSpeed += 2;
                     m_bus._MaxForwordSpeed += 2;
                 }
             };

            Collider2DEvent.Get(_Car).Event_TriggerExit2D += (go, other) =>
            {
                if (other.CompareTag("Bus"))
                {
                    m_bus._MaxBackSpeed = m_MaxBackSpeed;
                    m_bus._MaxForwordSpeed = m_MaxForwordSpeed;
                }
            };

            ///加速区
            if (!_AddExit)
            {
                // Returning here only skips the boost wiring, because nothing else follows in
                // Start.
                return;
            }
            Collider2DEvent.Get(_AddExit).Event_TriggerEnter2D += (go, other) =>
            {
                if (other.CompareTag("Jeep"))
                {
                    // Each entry by a Jeep-tagged collider multiplies _Speed by 6, so two entries
                    // give 36 times the set value.
                    _Speed *= 6;
                }
            };

        }
    }
    void FixedUpdate()
    {
        if (m_Move)
        {
            Move();
        }
    }
    void Move()
    {
        switch (_CarType)
        {
            case CarType.Car:
                _Car.transform.Translate(Vector3.right*1 *  _Speed * Time.fixedDeltaTime);
                break;
            case CarType.Jeep:
                // Each step applies _Speed × 100 × fixedDeltaTime forward and a tenth of that
                // downward, in local axes. With _Speed 5 and a 0.02 s step, that is 10 forward and
                // 1 down.
                _Car.transform.GetComponent<Rigidbody2D>().AddRelativeForce(Vector2.right * _Speed * 100 * Time.fixedDeltaTime);
                _Car.transform.GetComponent<Rigidbody2D>().AddRelativeForce(-Vector2.up * _Speed * 10 * Time.fixedDeltaTime);
                break;
            case CarType.Van:
                _Car.transform.Translate(Vector3.right * 1 * _Speed * Time.fixedDeltaTime);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// In the editor, draws _VR's renderer bounds when the prop is selected, which shows the region
    /// the visibility events watch.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (_VR)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(_VR.GetComponent<Renderer>().bounds.center, _VR.GetComponent<Renderer>().bounds.size);
        }
    }
}
