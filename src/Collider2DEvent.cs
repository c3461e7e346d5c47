/*
 * Relays Unity's 2D collision and trigger callbacks to public delegate fields, passing this
 * GameObject and the contact data. Callers fetch the component through Get and assign or combine
 * handlers on its fields.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/Collider2DListener")]
public class Collider2DEvent : MonoBehaviour
{
	/// <summary>
	/// Collision handlers receive Collision2D contact details; trigger handlers receive only the
	/// other Collider2D.
	/// </summary>
	public delegate void Collider2DDelegate(GameObject go, Collision2D other);
	public delegate void Trigger2DDelegate(GameObject go, Collider2D other);
	
	
	/// <summary>
	/// Each event field stays null until a handler is assigned, and each callback checks for null,
	/// so an unassigned event is skipped.
	/// </summary>
	public Collider2DDelegate Event_ColliderEnter2D;
	
	public Collider2DDelegate Event_ColliderStay2D;
	
	public Collider2DDelegate Event_ColliderExit2D;
	
	public Trigger2DDelegate Event_TriggerEnter2D;
	
	public Trigger2DDelegate Event_TriggerStay2D;
	
	public Trigger2DDelegate Event_TriggerExit2D;

	void OnCollisionEnter2D(Collision2D other)
	{
		if(Event_ColliderEnter2D != null)
			Event_ColliderEnter2D(gameObject,other);
	}
	void OnCollisionStay2D(Collision2D other)
	{
		if(Event_ColliderStay2D != null)
			Event_ColliderStay2D(gameObject,other);
	}
	void OnCollisionExit2D(Collision2D other)
	{
		if(Event_ColliderExit2D != null)
			Event_ColliderExit2D(gameObject,other);
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		if(Event_TriggerEnter2D != null)
			Event_TriggerEnter2D(gameObject,other);
	}
	void OnTriggerStay2D(Collider2D other)
	{
		if(Event_TriggerStay2D != null)
			Event_TriggerStay2D(gameObject,other);
	}
	void OnTriggerExit2D(Collider2D other)
	{
		if(Event_TriggerExit2D != null)
			Event_TriggerExit2D(gameObject,other);
	}
	
	/// <summary>
	/// Reuses an existing component or adds one, so repeated calls on one GameObject share a single
	/// listener and its handlers.
	/// </summary>
	static public Collider2DEvent Get(GameObject go)
	{
		Collider2DEvent listener = go.GetComponent<Collider2DEvent>();
		if(listener == null)
			listener = go.AddComponent<Collider2DEvent>();
		return listener;
	}
}
