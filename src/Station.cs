/*
 * Runs a bus's stop at a station: it freezes the bus, fills platforms with dinos, shows an exit
 * button and then returns control to the player. SlowDown calls OpenPlatformSeat after setting
 * _StationID. That call finds the bus, enters EnterStation mode, spawns dinos on randomly chosen
 * free platforms and then shows the platforms one by one. After the platforms are shown,
 * m_checkinfo enables Update, which toggles the exit button by whether seat 0 is occupied.
 * Clicking that button runs IE_Exit, which locks the seated dinos, closes the platforms, restores
 * bus physics and hands control back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Station : MonoBehaviour
{
    public enum StationMode
    {
        EnterStation = 0,
        ExitStation = 1,
        None = 2
    }

    public enum ButtonType
    {
        None = 0,
        ShowButton = 1,
        HideButton = 2
    }
    //通用属性
    private StationMode m_StationMode = StationMode.None;
    /// <summary>
    /// The setter acts only when the mode changes and touches _Bus, so _Bus must be assigned first,
    /// which InitData does. EnterStation disables any FingerGestures component, then freezes the
    /// bus and removes it from simulation. ExitStation undoes that and clears the FreezeRotation
    /// that SlowDown set.
    /// </summary>
    public StationMode _StationMode
    {
        get { return m_StationMode; }
        set
        {
            if (value != m_StationMode)
            {
                switch (value)
                {
                    case StationMode.EnterStation:
                        if (FindObjectOfType<FingerGestures>())
                        {
                            FindObjectOfType<FingerGestures>().enabled = false;
                        }
                        _Bus.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                        _Bus.GetComponent<Rigidbody2D>().drag = 1;
                        _Bus.GetComponent<Rigidbody2D>().simulated = false;
                        break;
                    case StationMode.ExitStation:
                        if (FindObjectOfType<FingerGestures>())
                        {
                            FindObjectOfType<FingerGestures>().enabled = true;
                        }
                        _Bus.GetComponent<Rigidbody2D>().drag = 0;
                        _Bus.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                        _Bus.GetComponent<Rigidbody2D>().constraints= RigidbodyConstraints2D.None;
                        _Bus.GetComponent<Rigidbody2D>().simulated = true;
                        break;
                    case StationMode.None:
                        break;
                    default:
                        break;
                }
                m_StationMode = value;
            }
        }
    }

    //通用属性
    private ButtonType m_ButtonType = ButtonType.None;
    /// <summary>
    /// Repeated assignments of the same value do nothing, so Update can set this every frame and
    /// the tweens run only on a change.
    /// </summary>
    public ButtonType _ButtonType
    {
        get { return m_ButtonType; }
        set
        {
            if (value != m_ButtonType)
            {
                switch (value)
                {
                    case ButtonType.None:
                        break;

                    case ButtonType.HideButton:
                        CloseExitButton();
                        break;
                    case ButtonType.ShowButton:
                        ShowEixtButton();
                        break;
                }
                m_ButtonType = value;
            }
        }
    }

    //动态变量
    public int _RefeshNum = 2;
    public Bus _Bus;
    public int _StationID = 1;
    public GameObject _ExitButton;
    public GameObject _FingerGuiding;
    public Platform[] _Platforms;
    public int[] _DinoIDs;
    /// <summary>
    /// Working copy of _DinoIDs, minus IDs already on the bus. Entries are removed as dinos are
    /// placed, so one station never shows the same ID twice.
    /// </summary>
    public List<int> _DinoIDList = new List<int>();
    /// <summary>
    /// IDs of platforms that are still free. Spawning removes an ID and DeleteDino puts one back.
    /// </summary>
    public List<int> _PlatformList = new List<int>();
    private Collider2D m_ExitButtonCo;
    [HideInInspector]
    public bool m_isExitView = false;
    /// <summary>
    /// False until ShowPlatform finishes, and false again after the exit click. It gates both the
    /// click handler and Update.
    /// </summary>
    private bool m_checkinfo = false;
    private bool m_isClick = false;
    

    void Start()
    {
        // The callback moves the exit button to (-4, 2, 0) locally, with the device check decided
        // by Detection.
        Detection.DetectionDeviceModel(_ExitButton, delegate
        {
            _ExitButton.transform.localPosition = new Vector3(-4, 2f, 0);
        }, true);
        m_ExitButtonCo = _ExitButton.GetComponent<Collider2D>();
        m_isExitView = false;

        UIEventListener.Get(_ExitButton).onClick += delegate (GameObject go)
        {
            // Clicks are ignored until the platforms have finished appearing.
            if(m_checkinfo== true)
            {
                m_checkinfo= false;
                m_isExitView = true;  //站点可视化离开
                // Destroying the collider keeps the button from being clicked again. The `if
                // (m_ExitButtonCo)` checks elsewhere then see a destroyed object and skip it.
                Destroy(m_ExitButtonCo);

                App.MgrTool.TweenShake(_ExitButton,0);
                StartCoroutine(IE_Exit());
                App.MgrTool.YieldMethod(0.8f, delegate
                {
                    m_checkinfo = false;
                    TweenScale.Begin(go, 0.5f, Vector3.zero);
                });
                App.MgrAudio.Play("button_press", false, 1f, 1f);

            }
          
        };

    }
    /// <summary>
    /// Scales the button up over 0.5 and re-enables its collider through a YieldMethod callback, so
    /// the click area comes back only once the scale tween has had its 0.5.
    /// </summary>
    private void ShowEixtButton()
    {
        TweenScale.Begin(_ExitButton, 0.5f, Vector3.one);
        App.MgrTool.YieldMethod(0.5f, delegate
        {
            if (m_ExitButtonCo)
            {
                m_ExitButtonCo.enabled = true;
            }
        });
    }
    private void CloseExitButton()
    {
        TweenScale.Begin(_ExitButton, 0.5f, Vector3.zero);
        if (m_ExitButtonCo)
        {
            m_ExitButtonCo.enabled = false;
        }
    }

    /// <summary>
    /// Order matters: InitData finds _Bus, which RefreshPlatform and the mode setter both use. The
    /// bus collider stays off until IE_Exit turns it back on.
    /// </summary>
    public void OpenPlatformSeat()
    {  
        InitData();
        RefreshPlatform();
        _Bus.GetComponent<Collider2D>().enabled = false;        //巴士车舱口关闭之前无法进行交互
        _Bus._Seats[0]._Dino._DinoState = Dino.DinoState.CarInIdle;

        App.MgrTool.YieldMethod(0.2f, delegate
        {        
            StartCoroutine(ShowPlatform());           
        });
    }
    private void InitData()
    {
        _Bus = FindObjectOfType<Bus>();
        _StationMode = StationMode.EnterStation;
        // The exit button starts at zero scale, so ShowEixtButton can tween it up from nothing.
        _ExitButton.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Exit sequence: it locks dinos, closes platforms, restores bus physics and then steps the bus
    /// through AutoPilot back to player control.
    /// </summary>
    IEnumerator IE_Exit()
    {
        //关掉巴士时的可对话状态
        foreach (Platform platform in _Platforms)
        {
            if (platform._Dino)
            {
                platform._Dino.m_CirCo.enabled = false;
            }
        }
        for (int i = 0; i < _Bus._Seats.Length; i++)
        {
            // -1 marks an empty seat and -10 marks a dino from a station platform (see AddDino).
            // Only other occupied seats are locked.
            if (_Bus._Seats[i]._DinoID != -1 && _Bus._Seats[i]._DinoID != -10 && _Bus._Seats[i]._Dino)
            {
                _Bus._Seats[i]._Dino.m_PolCo.enabled = false;
                _Bus._Seats[i]._Dino.GetComponent<Rigidbody2D>().isKinematic = true;
                _Bus._Seats[i]._Dino.CloseDrag();
            }
        }
        
        yield return new WaitForSeconds(1.1f);
        // The same lock is applied again after the 1.1 second wait.
        for (int i = 0; i < _Bus._Seats.Length; i++)
        {
            if (_Bus._Seats[i]._DinoID != -1 && _Bus._Seats[i]._DinoID != -10 && _Bus._Seats[i]._Dino)
            {
                _Bus._Seats[i]._Dino.m_PolCo.enabled = false;
                _Bus._Seats[i]._Dino.GetComponent<Rigidbody2D>().isKinematic = true;
                _Bus._Seats[i]._Dino.CloseDrag();
            }
        }


        for (int i = 0; i < _Platforms.Length; i++)
        {
            _Platforms[i].ClosePlatform();
        }

        _Bus.GetComponent<Collider2D>().enabled = true;

        _StationMode = StationMode.ExitStation;

        _Bus.RefreshDinoList();

        yield return new WaitForSeconds(0.5f);

        _Bus._BusState = Bus.BusState.AutoPilot;

        yield return new WaitForSeconds(1f);

        // LostController is set and then immediately replaced by Idle in the same frame.
        // Afterwards the player has control again.
        _Bus._BusState = Bus.BusState.LostController;

        _Bus._BusState = Bus.BusState.Idle;
        _Bus._ControlState = Bus.ControlState.PlayerControl;

    }


    /// <summary>
    /// Whichever branch runs, both lists end up equal to the configured arrays, so each stop starts
    /// from the full set of dino IDs and platforms.
    /// </summary>
    private void InitList()
    {

        if (_DinoIDList.Count == 0)
        {
            for (int i = 0; i < _DinoIDs.Length; i++)
            {
                _DinoIDList.Add(_DinoIDs[i]);
            }
        }
        else
        {
            _DinoIDList.Clear();
            for (int i = 0; i < _DinoIDs.Length; i++)
            {
                _DinoIDList.Add(_DinoIDs[i]);
            }
        }

        if (_PlatformList.Count == 0)
        {
            for (int i = 0; i < _Platforms.Length; i++)
            {
                _PlatformList.Add(_Platforms[i]._PlatformID);
            }
        }
        else
        {
            _PlatformList.Clear();
            for (int i = 0; i < _Platforms.Length; i++)
            {
                _PlatformList.Add(_Platforms[i]._PlatformID);
            }
        }
    }
    /// <summary>
    /// Platforms appear 0.1 apart, so four platforms take 0.4 seconds. After a further 2 seconds,
    /// m_checkinfo turns on and dragging is opened on occupied seats.
    /// </summary>
    public IEnumerator ShowPlatform()
    {
        for (int i = 0; i < _Platforms.Length; i++)
        {
            App.MgrAudio.MultPlay("box-appear_1", 1f, 1f);
            _Platforms[i].ShowPlatform();
            _Platforms[i]._CheckCollider = true;

            yield return new WaitForSeconds(0.1f);
        }

        //对巴士上的乘客进行交互
        yield return new WaitForSeconds(2f);


        m_checkinfo = true;
        for (int i = 0; i < _Bus._Seats.Length; i++)
        {
            if (_Bus._Seats[i]._DinoID != -1&& _Bus._Seats[i]._Dino)
            {
                _Bus._Seats[i]._Dino.OpenDrag();
            }
        }
    }

    public void RefreshPlatform()
    {
        // InitList must run first, because the removals and spawns below consume these freshly
        // rebuilt lists.
        InitList();

        for (int i = 0; i < _Bus._Seats.Length; i++)
        {
            _Bus._Seats[i]._Station = GetComponent<Station>();
            // Seats with a dino are made kinematic, get their polygon collider enabled and are
            // linked to this station so they can interact with it.
            if (_Bus._Seats[i]._DinoID != -1)
            {
                _Bus._Seats[i]._Dino.GetComponent<Rigidbody2D>().isKinematic = true;
                _Bus._Seats[i]._Dino.m_PolCo.enabled = true;
                _Bus._Seats[i]._Dino._Station = GetComponent<Station>();
            }
        }
        for (int i = 0; i < _DinoIDs.Length; i++)
        {

            if (_Bus._DinoList.Count != 0)
            {
                foreach (Dino dino in _Bus._DinoList)
                {

                    if (dino._DinoID == _DinoIDs[i])
                    {
                        // Drops IDs already riding the bus, so a dino cannot appear both on the
                        // bus and on a platform. List.Remove drops only the first matching entry.
                        _DinoIDList.Remove(_DinoIDs[i]);
                    }
                }
            }
        }

        //根据站点key不同，显示不同恐龙
        if (_StationID == 1)
        {

            //出现新手恐龙
            for (int i = 0; i < _RefeshNum; i++)
            {
                // Random.Range with ints excludes its maximum, so it picks any valid index.
                // Removing the picked entries afterwards keeps a second pass from reusing them.
                int radomPlatformInt = Random.Range(0, _PlatformList.Count);
                int radomDinoInt = Random.Range(0, _DinoIDList.Count);

                for (int j = 0; j < _Platforms.Length; j++)
                {
                    if (_PlatformList[radomPlatformInt] == _Platforms[j]._PlatformID)
                    {
                        _Platforms[j].InitDino(_DinoIDList[radomDinoInt]);

                        //从上船进入舞台時恐龙出现在第一个位置提示玩家
                        if (!((Mgr_Exp)App.MgrScene)._FirstShowFingerGuiding)
                        {
                            ((Mgr_Exp)App.MgrScene)._FirstShowFingerGuiding = true;

                            _FingerGuiding.transform.localPosition = _Platforms[j].transform.localPosition;

                            App.MgrTool.YieldMethod(1.2f, delegate
                            {
                                _FingerGuiding.SetActive(true);
                            });
                        }


                    }
                }
                _PlatformList.RemoveAt(radomPlatformInt);
                _DinoIDList.RemoveAt(radomDinoInt);
            }
        }
        else
        {
            //出现概率
            int refeshNum = 1;
            // The value is 0 to 8, so 0, 1 and 2 give one dino, a 3 in 9 chance, and the rest give
            // two.
            int radomRefesh = Random.Range(0, 9);
            if (radomRefesh < 3)
            {
                refeshNum = 1;
            }
            else
            {
                refeshNum = 2;
            }

            if (refeshNum == 1)
            {
                int radomPlatformInt = Random.Range(0, _PlatformList.Count);
                int radomDinoInt = Random.Range(0, _DinoIDList.Count);

                for (int j = 0; j < _Platforms.Length; j++)
                {
                    if (_PlatformList[radomPlatformInt] == _Platforms[j]._PlatformID)
                    {
                        _Platforms[j].InitDino(_DinoIDList[radomDinoInt]);
                    }
                }
                _PlatformList.RemoveAt(radomPlatformInt);
                _DinoIDList.RemoveAt(radomDinoInt);
            }

            if (refeshNum == 2)
            {

                //出现恐龙数为2
                for (int i = 0; i < refeshNum; i++)
                {
                    int radomPlatformInt = Random.Range(0, _PlatformList.Count);
                    int radomDinoInt = Random.Range(0, _DinoIDList.Count);

                    for (int j = 0; j < _Platforms.Length; j++)
                    {
                        if (_PlatformList[radomPlatformInt] == _Platforms[j]._PlatformID)
                        {
                            _Platforms[j].InitDino(_DinoIDList[radomDinoInt]);
                        }
                    }
                    _PlatformList.RemoveAt(radomPlatformInt);
                    _DinoIDList.RemoveAt(radomDinoInt);
                }
            }
        }
    }

    /// <summary>
    /// Places a given dino on a random free platform and takes that platform out of the free list.
    /// The list needs at least one entry.
    /// </summary>
    public void AddDino(int dinoID)
    {
        int radomPlatformInt = Random.Range(0, _PlatformList.Count);

        for (int j = 0; j < _Platforms.Length; j++)
        {
            if (_PlatformList[radomPlatformInt] == _Platforms[j]._PlatformID)
            {
                _Platforms[j].InitDino(dinoID);
                //DinoID=-10的时候判断为是站点掉落的平台的恐龙。-10不会被其它寻找逻辑检索到。
                //站点掉落阶段时的dino.DinoID属性暂时清空等失踪恐龙回家时再赋值，避免两个same dinoID dino 在车与站并存。
                _Platforms[j]._DinoID = -10;
            }
        }
        _PlatformList.RemoveAt(radomPlatformInt);
    }
    /// <summary>
    /// Returns the platform's ID to the free list so later spawns can use it again.
    /// </summary>
    public void DeleteDino( Platform platform)
    {
        _PlatformList.Add(platform._PlatformID);
    }

    void Update()
    {
        // Until m_checkinfo is set, the button keeps whatever state it had. After that, seat 0
        // being occupied (not -1) decides whether it shows.
        if (_Bus&& m_checkinfo)
        {
            if (_Bus._Seats[0]._DinoID != -1)
            {
                _ButtonType = ButtonType.ShowButton;              
            }
            else
            {
                _ButtonType = ButtonType.HideButton;
            }         
        }
        
    }


}
