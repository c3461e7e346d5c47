using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace APP
{
	// Timers and small effects. They run as coroutines on App's object, so they outlive their caller.
	public class MgrTool : MonoBehaviour
	{
		// The press bounce (CarButton has the same): each step 0.01 s shorter than the last.
		static readonly float[] s_Shake = { 1.2f, 0.9f, 1.1f, 1f, 1.05f, 1f };
		static readonly float[] s_Press = { 1.2f, 1f };

		// Runs method once after time (0 = next frame), unless go was given and is gone by then.
		public void YieldMethod(float time, Action method, GameObject go = null)
		{
			StartCoroutine(IE_Yield(time, method, go));
		}

		IEnumerator IE_Yield(float time, Action method, GameObject go)
		{
			yield return new WaitForSeconds(time);
			if (ReferenceEquals(go, null) || go)
				method();
		}

		// Runs method again and again after random waits between minTime and maxTime while go lives.
		public void RandomMethod(GameObject go, Action method, float minTime, float maxTime)
		{
			RandomMethod(go, wait => method(), minTime, maxTime);
		}

		// The same, handing method the wait just taken; loop = false runs it once.
		public void RandomMethod(GameObject go, Action<float> method, float minTime, float maxTime, bool loop = true)
		{
			StartCoroutine(IE_Random(go, method, minTime, maxTime, loop));
		}

		IEnumerator IE_Random(GameObject go, Action<float> method, float minTime, float maxTime, bool loop)
		{
			do
			{
				float wait = Random.Range(minTime, maxTime);
				yield return new WaitForSeconds(wait);
				if (!go)
					yield break;
				method(wait);
			} while (loop);
		}

		// A random int in [min, max) other than except.
		public int RandomExcept(int min, int max, int except)
		{
			int value;
			do
				value = Random.Range(min, max);
			while (value == except && max - min > 1);
			return value;
		}

		public void TweenShake(GameObject go, float delay = 0)
		{
			StartCoroutine(IE_Bounce(go, delay, s_Shake));
		}

		// A short bounce: the shake's first step, then back to scale 1.
		public void TweenPress(GameObject go)
		{
			StartCoroutine(IE_Bounce(go, 0, s_Press));
		}

		IEnumerator IE_Bounce(GameObject go, float delay, float[] scales)
		{
			yield return new WaitForSeconds(delay);
			for (int i = 0; i < scales.Length && go; i++)
			{
				float time = 0.1f - 0.01f * i;
				TweenScale.Begin(go, time, Vector3.one * scales[i]);
				yield return new WaitForSeconds(time);
			}
		}
	}
}
