/*
 * When a collider tagged Bus enters this object's trigger, turns _GanCo into a trigger so it stops
 * blocking, and destroys _Stone if it still exists.
 */
using UnityEngine;

public class DestoryStone : MonoBehaviour
{

    public GameObject _Stone;
    public Collider2D _GanCo;

    // Use this for initialization
    void Start () {

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {

            if (other.CompareTag("Bus") == true)
            {
                _GanCo.isTrigger = true;
                if (_Stone)
                    Destroy(_Stone);

            }


        };

    }

}
