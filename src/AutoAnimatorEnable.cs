/*
 * Keeps the Animator disabled except while the sprite is visible to some camera: it is switched
 * off in Start and toggled by the visibility callbacks.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/AutoAnimatorEnable")]
[RequireComponent (typeof(SpriteRenderer))]
[RequireComponent (typeof(Animator))]
public class AutoAnimatorEnable : MonoBehaviour {

	private Animator m_Animator;
	
	void Start()
	{
		m_Animator = GetComponent<Animator>();
		m_Animator.enabled = false;
	}

	void OnBecameVisible()
	{
		m_Animator.enabled = true;
	}

	void OnBecameInvisible()
	{
		m_Animator.enabled = false;
	}
}
