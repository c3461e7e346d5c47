using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace APP
{
	// Scene loads. The Fade types fade the screen out first; FadeAsync fades the new scene in, while
	// after FadeInAsync the scene fades itself in (FadeScene.FadeIn) once it is ready.
	public class MgrLevel : MonoBehaviour
	{
		public Action<string> Event_BeforeLoad;

		// The scene asked for, until it is the active one.
		string m_Next;

		// A load asked while one is pending, or of the scene already showing, is ignored (the
		// logo asks on a tap and again after four seconds).
		public void Load(string levelName, float delay, LoadType type)
		{
			string active = SceneManager.GetActiveScene().name;
			if (levelName == active || m_Next != null && m_Next != active)
				return;
			m_Next = levelName;
			StartCoroutine(IE_Load(levelName, delay, type));
		}

		IEnumerator IE_Load(string levelName, float delay, LoadType type)
		{
			yield return new WaitForSeconds(delay);
			if (Event_BeforeLoad != null)
				Event_BeforeLoad(levelName);
			if (type != LoadType.StreamAsync)
			{
				FadeScene.FadeOut();
				yield return new WaitForSeconds(FadeScene._Time);
			}
			SceneManager.LoadScene(levelName);
			if (type == LoadType.LoadingCacheStreamFadeAsync)
			{
				yield return null;
				FadeScene.FadeIn();
			}
		}
	}
}
