/*
 * Collects coins and lifts away once full. The trigger gives each Star-tagged object's Gold
 * component this transform as its target and switches on the ball's gravity. Gold then flies in,
 * increments GoldNum and calls ShowStar. Stars light at 3, 6 and 9 coins. At 9 the ball grows,
 * then 1.5 s later rises with a following particle effect while shrinking. OnClick can lift a full
 * ball at once; below 9 coins, it plays a small burst at most once per second.
 */
using UnityEngine;

public class SuctionGoldBall : MonoBehaviour
{
    public GameObject _Trigger;
    public GameObject _StarsPsPre;
    public GameObject _StarsPsPre_1;
    public Transform _StarsPsPos;
    public GameObject[] _Stars;
    [HideInInspector]
    public int GoldNum;
    public float _AddForce = 10;
    bool m_OnClick = true;
    Transform m_transform;
    GameObject m_GoldPar;
    bool m_Over;
    void Start()
    {
        m_transform = transform;
        Collider2DEvent.Get(_Trigger).Event_TriggerEnter2D += (go, other) =>
        {
            if (other.CompareTag("Star"))
            {
                other.GetComponent<Gold>()._Target = m_transform;
                // A gravity scale of 1 lets the ball fall once a coin is drawn toward it.
                gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
            }
        };
    }

    //达到数值后显示星星
    public void ShowStar()
    {
        // The ranges don't overlap, so each coin lights at most one star: a count of 4 lights the
        // first, 7 the second. Earlier stars stay on.
        if (GoldNum >= 3 && GoldNum < 6)
        {
            _Stars[0].SetActive(true);
        }
        else if (GoldNum >= 6 && GoldNum < 9)
        {
            _Stars[1].SetActive(true);
        }
        else if (GoldNum >= 9)
        {
            // Every coin from 9 on reaches here and schedules GoldBallUp; m_Over lets only the
            // first lift (or click) run, and GoldNum reset to -1000 keeps later coins out.
            _Stars[2].SetActive(true);
            TweenScale.Begin(gameObject, 3, new Vector3(1.5f, 1.5f, 1));
            App.MgrTool.YieldMethod(1.5f, () =>
            {
                if (m_Over)
                {
                    return;
                }
                //雪球上升
                GoldBallUp();
                m_Over = true;
            });
        }
    }
    void OnClick()
    {
        // Setting m_Over right after GoldBallUp stops the lift scheduled by ShowStar from running
        // a second time.
        if (GoldNum >= 9 && !m_Over)
        {
            //雪球上升
            GoldBallUp();
            m_Over = true;
        }
        else if (GoldNum > 0 && GoldNum < 9)
        {
            // m_OnClick is a 1 s cooldown: it is cleared here and set again by the delayed
            // callback.
            if (!m_OnClick)
                return;
            ///GoldNum > 0 && GoldNum < 9
            GoldUp();
            m_OnClick = false;
            App.MgrTool.YieldMethod(1, () =>
            {
                m_OnClick = true;
            });

        }
    }
    ///雪球上升
    void GoldBallUp()
    {
        App.MgrAudio.Play("coin");
        m_transform.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;


        m_GoldPar = Instantiate(_StarsPsPre);
        m_GoldPar.transform.position = m_transform.position;
        // Repeating at the physics step keeps the particle effect on the rising ball. The callback
        // below cancels it after 2.5 s.
        InvokeRepeating("FollowGold", 0, Time.fixedDeltaTime);

        // This applies a single upward force of _AddForce × 8, which is 80 with the default 10.
        m_transform.GetComponent<Rigidbody2D>().AddForce(Vector2.up * _AddForce * 8);
        TweenScale.Begin(gameObject, 2.5f, new Vector3(0.01f, 0.01f, 1));
        App.MgrTool.YieldMethod(2.5f, () =>
        {
            // Making the body kinematic after 2.5 s, as the shrink tween ends, stops the ball from
            // moving further.
            m_transform.GetComponent<Rigidbody2D>().isKinematic = true;
            CancelInvoke("FollowGold");
        });
        GoldNum = -1000;
    }

    void FollowGold()
    {
        if (m_GoldPar)
        {
            m_GoldPar.transform.position = m_transform.position;
        }
    }


    void GoldUp()
    {
        GameObject goPar = Instantiate(_StarsPsPre_1);
        goPar.transform.parent = _StarsPsPos;
        goPar.transform.localPosition = new Vector3(0, 0, 0);

        ParticleSystem ps = goPar.GetComponent<ParticleSystem>();
        ps.Play();
        // The instance is destroyed after the system's start lifetime, so it lives about as long
        // as its particles.
        Destroy(goPar, ps.startLifetime);
    }
    public void Flashing()
    {
    }
}
