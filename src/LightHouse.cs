/*
 * Lights the lighthouse while the bus is inside its trigger. Entering shows _Light01 and restarts
 * the alpha tweens on both lights; leaving hides _Light01 again.
 */
using UnityEngine;


public class LightHouse : MonoBehaviour
{
    public GameObject _Light01;
    public GameObject _Light02;
    private bool m_OpenLight= false;

    private TweenAlpha m_Light01;
    private TweenAlpha m_Light02;

    // Use this for initialization
    void Start()
    {
        m_Light01 = _Light01.GetComponent<TweenAlpha>();
        m_Light02 = _Light02.GetComponent<TweenAlpha>();

        // Starting hidden means the beam appears only after the first bus entry.
        _Light01.SetActive(false);
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus") == true)
            {
                _Light01.SetActive(true);
                m_OpenLight = true;

                m_Light01.ResetToBeginning();
                m_Light01.PlayForward();
                m_Light02.ResetToBeginning();
                m_Light02.PlayForward();
            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
        {
            // m_OpenLight makes an exit without a matching entry do nothing.
            if (other.CompareTag("Bus") == true && m_OpenLight==true)
            {
                _Light01.SetActive(false);
                m_OpenLight = false;
            }
        };
    }
}
