/*
 * Animation-event handlers that pass clip names to App.MgrAudio. The default, stop and loop
 * handlers play or stop without any check. AE_PlayAudio, AE_MultPlayAudio and AE_PlayRandomAudio
 * play only while the SpriteRenderer cached in Start is visible.
 */
using UnityEngine;

[AddComponentMenu("Norvalia/AE_Audio")]
[RequireComponent (typeof(Animator))]
public class AE_Audio : MonoBehaviour {

	private SpriteRenderer m_Sprite;

	void Start()
	{
		m_Sprite = GetComponent<SpriteRenderer>();
	}

	public void AE_DefaultPlayAudio(string audioName)
	{
		App.MgrAudio.Play(audioName);
	}
	
	public void AE_DefaultMultPlayAudio(string audioName)
	{
		App.MgrAudio.MultPlay(audioName);
	}

	public void AE_PlayAudio(string audioName)
	{
		if (m_Sprite.isVisible)
		{
			App.MgrAudio.Play(audioName);
		}
	}

	public void AE_MultPlayAudio(string audioName)
	{
		if (m_Sprite.isVisible)
		{
			App.MgrAudio.MultPlay(audioName);
		}
	}

	public void AE_StopAudio(string audioName)
	{
		App.MgrAudio.Stop(audioName);
	}

	public void AE_PlayLoopAudio(string audioName)
	{
		App.MgrAudio.Play(audioName, true);
	}

	public void AE_PlayRandomAudio(string audioNames)
	{
		if (m_Sprite.isVisible)
		{
			// Names are separated by spaces, so "a b c" gives three entries. The integer
			// Random.Range excludes its upper bound, so index stays within 0 to Length-1.
			string[] list = audioNames.Split(' ');
			int index = Random.Range(0, list.Length);
			App.MgrAudio.MultPlay(list[index]);
		}
	}
}
