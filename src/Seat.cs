/*
 * Holds a seat position, its Dino and an empty flag; Start is empty.
 */
using UnityEngine;

public class Seat : MonoBehaviour 
{
    public Transform _SeatPos;
    public Dino _Dino;
    public bool _NoBody = true;

    void Start()
    {
    }
}
