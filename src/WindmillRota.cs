/*
 * Spins the object about its z axis while it is visible, and clicks temporarily speed it up.
 */
using UnityEngine;

public class WindmillRota : MonoBehaviour
{
    public int _RotateSpeed = 5;

    private bool m_AddRoate = false;

    private float m_CumTime = 0f;

    void Update()
    {
        if (gameObject.GetComponent<Renderer>().isVisible)
        {
            // Rotation is 0.01 * _RotateSpeed degrees per frame, not scaled by frame time, so the
            // default speed of 5 turns 0.05 degrees each frame.
            gameObject.transform.Rotate(new Vector3(0, 0, 0.01f) * _RotateSpeed, Space.Self);
        }

        if (m_AddRoate)
        {
            if (m_CumTime < 0.5)
            {
                m_CumTime += Time.deltaTime;
            }
            else
            {
                // Every half second the speed drops by 2 until it is at most 5. One click from 5
                // gives 10, then 8, 6 and finally 4, which is below the starting speed.
                _RotateSpeed -= 2;
                m_CumTime = 0f;
                if (_RotateSpeed <= 5)
                {
                    m_AddRoate = false;
                }
            }
        }
        else
        {
            m_CumTime = 0f;
        }
    }

    void OnClick()
    {
        // Clicks are ignored above 50, so the speed can reach at most 55.
        if (_RotateSpeed > 50)
        {
            return;
        }

        _RotateSpeed += 5;
        m_AddRoate = true;
    }
}
