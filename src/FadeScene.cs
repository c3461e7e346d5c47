using UnityEngine;

// The screen fade: a persistent black overlay whose alpha is tweened.
public static class FadeScene
{
	// Seconds a fade takes.
	public const float _Time = 0.5f;

	static GameObject s_Overlay;

	static GameObject Overlay()
	{
		if (!s_Overlay)
		{
			s_Overlay = new GameObject("FadeScene");
			s_Overlay.AddComponent<SpriteRenderer>().color = Color.clear;
			Object.DontDestroyOnLoad(s_Overlay);
		}
		return s_Overlay;
	}

	// From opaque to clear.
	public static void FadeIn()
	{
		Overlay().GetComponent<SpriteRenderer>().color = Color.black;
		TweenAlpha.Begin(s_Overlay, _Time, 0);
	}

	// From the current alpha to opaque.
	public static void FadeOut()
	{
		TweenAlpha.Begin(Overlay(), _Time, 1);
	}
}
