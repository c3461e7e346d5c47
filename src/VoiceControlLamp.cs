/*
 * Turns the lamp light on with a sound when the bus enters, ignoring entries while it is already
 * on. The light turns off once it becomes invisible, which re-arms the lamp for the next pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceControlLamp : MonoBehaviour
{
    public GameObject _Light;

    void Start()
    {
        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate(GameObject go, Collider2D other)
        {
            if (other.CompareTag("Bus"))
            {
                if(_Light.activeSelf)
                {
                    return;
                }

                App.MgrAudio.MultPlay("bridge_light");
                _Light.SetActive(true);
            }
        };

        VisibleEvent.Get(_Light).Event_BecameInvisible += () =>
        {
            _Light.SetActive(false);
        };
    }

}
