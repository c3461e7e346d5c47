/*
 * A falling snowball that bursts on its first contact with the bus or land. It freezes its body,
 * turns off its collider, plays a smash sound and spawns a short-lived particle effect. A bus hit
 * also asks the bus to play a random dino state. One second after either hit it sets _isRestore
 * and destroys itself. Rest turns physics, collider and sprite back on.
 */
using UnityEngine;



public class SnowBall : MonoBehaviour
{

    public ParticleSystem _PS;
    public GameObject _PSE;
    public GameObject _Visible;
    public bool _isRestore;
    private Collider2D m_Collider;
    private Transform m_Transform;
    private SpriteRenderer m_SpriteR;
    private bool m_hit;

    // Use this for initialization
    void Start()
    {
        m_Transform = transform;
        m_Collider = GetComponent<Collider2D>();
        m_SpriteR = GetComponent<SpriteRenderer>();
        transform.GetComponent<Rigidbody2D>().isKinematic = false;

        Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate(GameObject go, Collision2D other)
        {


            // m_hit stops a second contact, with bus or land, from bursting the ball twice within
            // the same second.
            if (other.transform.CompareTag("Bus") == true && m_hit == false)
            {
                m_hit = true;
                m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
                m_Collider.enabled = false;
                // Bus hits always sound; land hits below sound only when _Visible is on screen.
                App.MgrAudio.RandomPlay(new string[] { "snow_ball_smash_1", "snow_ball_smash_2" }, false);
                InitSnowPar();

               Bus bus= (App.MgrScene as Mgr_Exp)._Bus;
               bus.RandomPlayDinoState(true);

                App.MgrTool.YieldMethod(1, delegate()
                {
                    m_hit = false;
                    _isRestore = true;
                    Destroy(gameObject);
      
                });
                                
            }

            if(other.transform.CompareTag("Land") == true && m_hit == false)
            {
                m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
                m_Collider.enabled = false;
                m_hit = true;

                App.MgrTool.YieldMethod(1, delegate()
                {

                    m_hit = false;
                    _isRestore = true;

                    Destroy(gameObject);

                });
                if (_Visible.GetComponent<Renderer>().isVisible == true)
                {
                    App.MgrAudio.RandomPlay(new string[] { "snow_ball_smash_1", "snow_ball_smash_2" }, false);
                }
                InitSnowPar();
            }
        };

     
    }

    void InitSnowPar()
    {
        // The effect is placed at the ball's world position without a parent, so destroying the
        // ball does not remove it early.
        GameObject pse = GameObject.Instantiate(_PSE);
        pse.transform.position = m_Transform.position;
        // The effect is removed 0.6 s after spawning.
        GameObject.Destroy(pse, 0.6f);
    }

    public void Rest()
    {
        m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;
        m_Collider.enabled = true;
        m_SpriteR.enabled = true;
        _isRestore = false;
    }


}
