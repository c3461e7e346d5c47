/*
 * Guides a bus into a station and opens the station view for it. While a "Bus" collider stays in
 * this object's trigger, control is taken from the player and the bus is pushed toward _StopPos by
 * wheel torque. Once it is within 0.8 units, m_EnterStation latches and a callback freezes the bus
 * and creates the "stationview" prefab. That prefab's Station gets _StationID, then
 * OpenPlatformSeat runs. When the bus leaves the trigger after the station's exit button was used,
 * the flag is cleared and the view is unloaded.
 */
using UnityEngine;

public class SlowDown : MonoBehaviour
{
    public GameObject _StopPos;
    public int _StationID = 1;
    public Station _Station;
    /// <summary>
    /// Instance of the "stationview" prefab, kept so the trigger-exit handler can unload it.
    /// </summary>
    private GameObject m_StationView;
    /// <summary>
    /// Latches once the bus is within range, so a later stay event cannot start a second stop
    /// sequence or create a second station view before the bus exits.
    /// </summary>
    private bool m_EnterStation = false;

    void Start()
    {
        Collider2DEvent.Get(gameObject).Event_TriggerStay2D += delegate (GameObject go , Collider2D other)
         {
             // Each time the stay event fires, torque is added again, so the bus keeps being
             // pushed until it comes within range.
             if (other.CompareTag("Bus")&& !m_EnterStation)
             {
                 Bus bus = other.GetComponent<Bus>();
                 // A bus already under system control keeps that state; any other state becomes
                 // LostControl.
                 if (bus._ControlState != Bus.ControlState.SystemControl) //若不是系统控制
                 {
                     bus._ControlState = Bus.ControlState.LostControl;    //失去人控制
                 }

                 // Signed gap along x from the bus to the stop point, for example stop at 10 and
                 // bus at 12 gives -2. Its sign picks which way the wheels are turned.
                 float distance = _StopPos.transform.position.x - bus.transform.position.x;

                 // A negative gap means the bus is at a larger x than the stop point.
                 if (distance < 0) //巴士在当前站台左侧
                 {
                     bus._BusState = Bus.BusState.AutoPilot;             //开始自动驾驶，低速驶向站台
                     bus.GetComponent<Rigidbody2D>().drag = 1;           //加大巴士素材阻力
                     for (int i = 0; i < bus._Wheels.Length; i++)
                     {
                         // Positive torque turns the 2D wheel bodies counterclockwise, which rolls
                         // the bus toward smaller x, back toward the stop point.
                         bus._Wheels[i].GetComponent<Rigidbody2D>().AddTorque(30f);                      //车轮开始给力
                     }

                     // Within 0.8 units, for example a gap of -0.5, the bus counts as arrived.
                     if (Mathf.Abs(distance) < 0.8)
                     {
                             m_EnterStation = true;                               //进入站台标识
                             bus._BusState = Bus.BusState.Standing;              //汽车持续刹车
                             bus.GetComponent<Rigidbody2D>().drag = 1;    //加大刹车力度
                             App.MgrTool.YieldMethod(1.2f, delegate
                             {
                                 bus._BusState = Bus.BusState.Standing;          //汽车持续刹车
                                 // Switching to Kinematic stops physics from moving the bus any
                                 // further. Station.ExitStation later sets it back to Dynamic and
                                 // clears these constraints.
                                 bus.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;  //强行冻结汽车
                                 bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

                                 //创建站点视图
                                 App.MgrPrefab.Create(null, "stationview", delegate (GameObject station)
                                 {
                                     // The view and its Station are stored so the trigger-exit
                                     // handler can check m_isExitView and unload the view.
                                     m_StationView = station;
                                     _Station = m_StationView.GetComponentInChildren<Station>();
                                     // The station ID must be set before OpenPlatformSeat, because
                                     // RefreshPlatform chooses between the first-station and
                                     // random spawn rules by this value.
                                     _Station._StationID = _StationID;
                                     _Station.OpenPlatformSeat();                                   //巴士上的乘客下主界面的时候刷新乘客舱位
                                 }, PrefabFrom.Auto);

                             });
                     }
                 }

                 // A positive gap means the bus is at a smaller x than the stop point. Negative
                 // torque rolls it toward larger x.
                 if (distance > 0) //巴士在当前站台右侧
                 {
                     bus._BusState = Bus.BusState.AutoPilot;             //开始自动驾驶，低速驶向站台

                     for (int i = 0; i < bus._Wheels.Length; i++)
                     {
                         bus._Wheels[i].GetComponent<Rigidbody2D>().AddTorque(-30f);                      //车轮开始给力
                     }

                     if (Mathf.Abs(distance) < 0.8)
                     {
                         m_EnterStation = true;                               //进入站台标识
                         // Seat 0 is read directly here, so this branch needs its Dino to be
                         // assigned.
                         bus._Seats[0]._Dino._DinoState = Dino.DinoState.CarInIdle;
                         bus._BusState = Bus.BusState.Standing;              //汽车持续刹车
                         bus.GetComponent<Rigidbody2D>().drag = 1;    //加大刹车力度
                         App.MgrTool.YieldMethod(1.2f, delegate
                         {
                             bus._BusState = Bus.BusState.Standing;          //汽车持续刹车
                             bus.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;  //强行冻结汽车
                             bus.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;

                         //创建站点视图
                         App.MgrPrefab.Create(null, "stationview", delegate (GameObject station)
                         {
                             m_StationView = station;
                             _Station = m_StationView.GetComponentInChildren<Station>();
                             _Station._StationID = _StationID;
                             _Station.OpenPlatformSeat();                                   //巴士上的乘客下主界面的时候刷新乘客舱位
                         }, PrefabFrom.Auto);

                     });
                     }

                 }

             }

         };


        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += delegate (GameObject go , Collider2D other)
        {
            // The view is torn down only after the station's exit button set m_isExitView.
            // Clearing m_EnterStation lets the next stay event start a new stop.
            if (other.CompareTag("Bus") && _Station.m_isExitView)
            {
                m_EnterStation = false;
                _Station = null;
                App.MgrPrefab.Unload(m_StationView, 0);
            }
        };
    }
}
