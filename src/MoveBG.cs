/*
 * Each frame moves this background to 0.9 times the camera's y position, leaving x and z
 * unchanged, for a parallax effect.
 */
using UnityEngine;

public class MoveBG : MonoBehaviour
{
    Vector3 m_CameraPos;

    private void Start()
    {

    }

    void Update()
    {
        Debug.Log(m_CameraPos.y);

        transform.position = new Vector3(transform.position.x, Camera.main.GetComponent<Camera>().transform.position.y * 0.9f, transform.position.z);
    }
}
