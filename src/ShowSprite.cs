/*
 * Fades this sprite in when a SnowBall-tagged collider enters its trigger, and fades it back out
 * ten seconds later. Snow and Soil take the same path.
 */
using UnityEngine;


public class ShowSprite : MonoBehaviour
{
    public enum ShowType
    {
        Snow,
        Soil,
    }
    public ShowType _ShowType;

    /// <summary>
    /// m_Open is false during the ten-second hold, so repeated hits neither restart the fade nor
    /// extend the timer.
    /// </summary>
    private bool m_Open = true;

    // Use this for initialization
    void Start()
    {
        switch (_ShowType)
        {
            case ShowType.Snow:
            case ShowType.Soil:
                Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
                {
                    if (other.CompareTag("SnowBall") == true && m_Open==true)
                    {
                        TweenAlpha.Begin(gameObject, 0.5f, 1);
                        m_Open = false;

                        App.MgrTool.YieldMethod(10, delegate()
                        {
                            TweenAlpha.Begin(gameObject, 0.5f, 0);
                            m_Open = true;

                        });

                    }

                };
                break;
            default:
                break;
        }
      

    }


}
