using UnityEngine;

// A stretch of water: the bus swims in Interaction water; EnterWater switches it to Animation.
public class Water : MonoBehaviour
{
	public enum Type
	{
		Interaction,
		Animation
	}

	public Type _Type;
}
