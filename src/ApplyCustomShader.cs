/*
 * On Start, reads every shared material's shader name first, then assigns the Shader.Find result
 * for that name back to the same material.
 */
using UnityEngine;

public class ApplyCustomShader : MonoBehaviour
{
	private Material[] m_Materials;
	
	private string[] m_Shaders;

	public ApplyCustomShader(){}

	void Start()
	{
		this.m_Materials = base.GetComponent<Renderer>().sharedMaterials;
		this.m_Shaders = new string[this.m_Materials.Length];
		for (int i = 0; i < this.m_Materials.Length; i++)
		{
			this.m_Shaders[i] = this.m_Materials[i].shader.name;
		}
		// These are sharedMaterials, so the reassignment also affects every other renderer that
		// uses these materials.
		for (int j = 0; j < this.m_Materials.Length; j++)
		{
			this.m_Materials[j].shader = Shader.Find(this.m_Shaders[j]);
		}
	}
}
