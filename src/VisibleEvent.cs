using UnityEngine;
using System;

/// <summary>
/// Unity sends the visibility messages only to objects with a Renderer.
/// </summary>
[AddComponentMenu("Norvalia/VisibleEvent")]
public class VisibleEvent : MonoBehaviour
{
	public System.Action Event_BecameVisible;
	public System.Action Event_BecameInvisible;

	/// <summary>
	/// Returns the existing component or adds one, never a second copy.
	/// </summary>
	static public VisibleEvent Get(GameObject go)
	{
		VisibleEvent listener = go.GetComponent<VisibleEvent>();
		if(listener == null)
			listener = go.AddComponent<VisibleEvent>();
		return listener;
	}

	// invok when a renderer is visible by any camera
	void OnBecameVisible()	
	{
		if(Event_BecameVisible != null)
			Event_BecameVisible();
	}

	// invok when a renderer is not visible by any camera
	void OnBecameInvisible()
	{
		if(Event_BecameInvisible != null)
			Event_BecameInvisible();
	}

	void OnApplicationQuit()
	{
		enabled = false;
	}
}
