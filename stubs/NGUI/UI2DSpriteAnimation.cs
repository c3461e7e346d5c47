// Stands in for NGUI's UI2DSpriteAnimation (the sprite frames are missing art): the game only
// turns it on and off.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
}
