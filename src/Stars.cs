/*
 * Collectible star that reacts once when an object tagged Bus enters its trigger. It plays a
 * random hit sound, hides its sprite, shows _SmallStars and makes the dinos react. It then removes
 * its handler so it can't repeat, and destroys itself 3 s later.
 */
using UnityEngine;

public class Stars : MonoBehaviour
{
    public GameObject _SmallStars;
    SpriteRenderer m_Sr;

    // Use this for initialization
    void Start()
    {
        m_Sr = GetComponent<SpriteRenderer>();
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go, other) =>
        {

            if (other.CompareTag("Bus"))
            {
                App.MgrAudio.RandomPlay(new string[] { "magic-hit-1", "magic-hit-2", "magic-hit-3" });
                m_Sr.enabled = false;
                _SmallStars.SetActive(true);
                (App.MgrScene as Mgr_Exp)._Bus.RandomPlayDinoState(true);
                Collider2DEvent.Get(gameObject).Event_TriggerEnter2D = null;

                Destroy(gameObject, 3);
            }


        };

    }
}
