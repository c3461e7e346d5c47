/*
 * A reusable snowball for the spawners' pools. Hitting the bus or land hides and freezes it, shows
 * _SnowParticle, and plays a smash sound if _Visible is on screen. After one second it hides the
 * particles and sets _isRestore so a spawner may pick it; Rest undoes the hide and freeze.
 */
using UnityEngine;


public class TestSnow : MonoBehaviour
{

    public GameObject _SnowParticle;
    public bool _isRestore;
    public GameObject _Visible;
    private Collider2D m_Co;
    private SpriteRenderer m_Sprite;

    // Use this for initialization
    void Start()
    {
        m_Co = GetComponent<Collider2D>();
        m_Sprite = GetComponent<SpriteRenderer>();

        Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate(GameObject go, Collision2D other)
        {
            if (other.transform.CompareTag("Bus") == true || other.transform.CompareTag("Land"))
            {
                // With the collider off, further contacts cannot retrigger until Rest.
                m_Co.enabled = false;
                m_Sprite.enabled = false;
                transform.GetComponent<Rigidbody2D>().isKinematic = true;
                // Zeroing velocity as well as going kinematic leaves the ball still, so after Rest
                // it falls from rest at its new spawn point.
                transform.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                _SnowParticle.SetActive(true);
                App.MgrTool.YieldMethod(1, delegate()
                {
                       _SnowParticle.SetActive(false);
                    _isRestore = true;         
                        
                });
                if (_Visible.GetComponent<Renderer>().isVisible == true)
                {
                    App.MgrAudio.RandomPlay(new string[] { "snow_ball_smash_1", "snow_ball_smash_2" }, false);
                }


            }
        };
    }

   

    public void Rest()
    {
        _isRestore = false;
        m_Co.enabled = true;
        m_Sprite.enabled = true;
        transform.GetComponent<Rigidbody2D>().isKinematic = false;
    }
}
