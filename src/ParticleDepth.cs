/*
 * Adds a component menu entry that requires a ParticleSystem, with no behaviour of its own.
 */
using UnityEngine;
[AddComponentMenu("Norvalia/ParticleDepth")]
[RequireComponent(typeof(ParticleSystem))]
public class ParticleDepth : MonoBehaviour
{}
