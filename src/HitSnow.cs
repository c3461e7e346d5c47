/*
 * A snow lump that stays frozen until it becomes visible and starts falling 0.2 s later. On its
 * first contact with the bus it hides its sprite, stops its physics and spawns a particle burst as
 * a child, then removes itself a second later.
 */
using UnityEngine;


public class HitSnow : MonoBehaviour
{
    public GameObject _PSE;

    private SpriteRenderer m_Spriter;
    private Collider2D m_Collider;

    private bool m_Open = true;

    // Use this for initialization
    void Start()
    {
        m_Spriter = GetComponent<SpriteRenderer>();
        m_Collider = GetComponent<Collider2D>();
        transform.GetComponent<Rigidbody2D>().isKinematic = true;

        VisibleEvent.Get(gameObject).Event_BecameVisible += delegate()
        {
            App.MgrTool.YieldMethod(0.2f, delegate()
            {
                transform.GetComponent<Rigidbody2D>().isKinematic = false;
            });
        };

        Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate(GameObject go, Collision2D other)
        {
            if (other.transform.CompareTag("Bus") == true && m_Open==true)
            {
                // The smash sound plays only when the lump is on screen, so off-screen hits stay
                // silent.
                if (GetComponent<Renderer>().isVisible == true)
                {
                    App.MgrAudio.RandomPlay(new string[] { "snow_ball_smash_1","snow_ball_smash_2" }, false);
                }

                m_Spriter.enabled = false;
                m_Collider.isTrigger = true;
                transform.GetComponent<Rigidbody2D>().isKinematic = true;
                // m_Open makes further bus contacts during the one-second wait do nothing.
                m_Open = false;

                GameObject burst = GameObject.Instantiate(_PSE);
                // Parenting the burst to this object means it is removed together with it.
                burst.transform.parent = transform;
                burst.transform.localPosition = new Vector3(0, 0, 0);
                App.MgrTool.YieldMethod(1f, delegate()
                {
                    GameObject.DestroyImmediate(gameObject);
                });
            }
        };
    }
}
