/*
 * A component with no behaviour; its constructor is empty.
 */
using UnityEngine;


public class SnowCtroller : MonoBehaviour
{
    public SnowCtroller()
    {

    }




}
