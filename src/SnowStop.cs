/*
 * Turns the camera's Snow particle system off or back on as the bus crosses this trigger, so snow
 * stops on one side of it. The starting emission rate is stored in Start and put back later. Which
 * side is snow-free depends on _Dir and on which side of the trigger's pivot the bus is when it
 * enters or leaves.
 */
using UnityEngine;


public class SnowStop : MonoBehaviour
{
    public enum Dir
    {
        Left,
        Right,

    }
    public Dir _Dir = Dir.Left;

    private ParticleSystem m_SnowPs;
    private float m_EmissionRate;

    // Use this for initialization
    void Start()
    {
        // Start throws if the main camera has no child named Snow with a ParticleSystem.
        m_SnowPs = Camera.main.transform.Find("Snow").GetComponent<ParticleSystem>();
        // Kept so a crossing the other way can restore the original rate.
        m_EmissionRate = m_SnowPs.emissionRate;

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus") == true)
            {


                // dirNum < 0 means the bus is left of the trigger's pivot at the time of the event.
                float dirNum = other.transform.position.x - transform.position.x;
                
                switch (_Dir)
                {
                    case Dir.Left:

                        // For Left, entering from the left stops the snow and entering from the
                        // right restores it. Example: bus at x 8 and trigger at x 10 give dirNum
                        // -2, so emission becomes 0.
                        if (dirNum < 0)
                        {
                            // Unity's null check covers the particle object being destroyed after
                            // Start.
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = 0;
                            }

                        }
                        else
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = m_EmissionRate;
                            }
                        }

                        break;
                    case Dir.Right:

                        // Right mirrors Left: entering from the right, where dirNum is above 0,
                        // stops the snow.
                        if (dirNum > 0)
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = 0;
                            }

                        }
                        else
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = m_EmissionRate;
                            }
                        }

                        break;
                    default:
                        break;

                }


            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus") == true)
            {
                float dirNum = other.transform.position.x - transform.position.x;

                switch (_Dir)
                {
                    case Dir.Left:

                        // On exit the test is reversed. For Left, leaving on the right stops the
                        // snow and leaving on the left restores it. Passing left to right
                        // therefore ends with no snow, and right to left ends with it restored.
                        if (dirNum > 0)
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = 0;
                            }

                        }
                        else
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = m_EmissionRate;
                            }
                        }

                        break;
                    case Dir.Right:

                        // For Right, leaving on the left stops the snow, so moving right to left
                        // ends with none and left to right ends restored.
                        if (dirNum < 0)
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = 0;
                            }

                        }
                        else
                        {
                            if (m_SnowPs)
                            {
                                m_SnowPs.emissionRate = m_EmissionRate;
                            }
                        }

                        break;
                    default:
                        break;

                }
            }
        };
    }


}
