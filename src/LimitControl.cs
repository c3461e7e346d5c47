/*
 * A zone that brakes the bus along one axis. While a Bus-tagged body stays inside, a velocity
 * component past its limit gets an opposing force of velocity times ratio times mass. The zone can
 * also set the bus's angular drag.
 */
using UnityEngine;

public class LimitControl : MonoBehaviour
{
	public enum LimitType
	{
		LimitVelocityX,
		LimitVelocityY,
	}

	public LimitType _LimitType;

	public bool _UserAngleDrag;
	[Tooltip ("超过限制值进行限制X")]
	public float _LimitVelocityX = 4;
	[Tooltip ("超过限制值进行限制Y")]
	public float _LimitVelocityY = 4;
	[Tooltip ("限制比率X")]
	public float _RatioX = 0.4f;
	[Tooltip ("限制比率Y")]
	public float _RatioY = 0.4f;
	public float _AngleDrag = 0.5f;

	void Start ()
	{
		Collider2DEvent.Get (gameObject).Event_TriggerStay2D += (go, other) => {
			if (other.CompareTag ("Bus")) {
				switch (_LimitType) {
				case LimitType.LimitVelocityX:
					// Example with the defaults: limit 4, ratio 0.4, mass 2 and vx 6 give a force
					// of -6 * 0.4 * 2 = -4.8 on X, applied on every stay step until vx drops to 4
					// or below.
					if ((other.GetComponent<Rigidbody2D>().velocity.x > _LimitVelocityX && other.GetComponent<Rigidbody2D>().velocity.x > 0) || (other.GetComponent<Rigidbody2D>().velocity.x < _LimitVelocityX && other.GetComponent<Rigidbody2D>().velocity.x < 0)) {
						Vector2 forceLimit = new Vector2 (-other.GetComponent<Rigidbody2D> ().velocity.x * _RatioX * other.GetComponent<Rigidbody2D> ().mass, 0);
						// The angular drag keeps the value _AngleDrag after the bus leaves, since
						// this handler never restores it.
						if (_UserAngleDrag && other.GetComponent<Rigidbody2D> ()) {
							other.GetComponent<Rigidbody2D> ().angularDrag = _AngleDrag;
						}
						// The force is along world X, the axis of the velocity it brakes, however
						// the bus is tilted.
						other.GetComponent<Rigidbody2D> ().AddForce (forceLimit);
					}
					break;
				case LimitType.LimitVelocityY:
                    if ((other.GetComponent<Rigidbody2D>().velocity.y > _LimitVelocityY&& other.GetComponent<Rigidbody2D>().velocity.y > 0) || (other.GetComponent<Rigidbody2D>().velocity.y < _LimitVelocityY && other.GetComponent<Rigidbody2D>().velocity.y < 0))
					{
						// Same rule on Y: vy 10, ratio 0.4 and mass 1 give a force of -4, pushing
						// down.
						Vector2 forceLimit = new Vector2(0, -other.GetComponent<Rigidbody2D>().velocity.y * _RatioY * other.GetComponent<Rigidbody2D>().mass);
                        if (_UserAngleDrag && other.GetComponent<Rigidbody2D>())
                        {
                            other.GetComponent<Rigidbody2D>().angularDrag = _AngleDrag;
                        }
                        other.GetComponent<Rigidbody2D>().AddForce(forceLimit);
                    }
                    break;
				}
			}
		};
	}
}
