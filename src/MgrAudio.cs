using System.Collections.Generic;
using UnityEngine;

namespace APP
{
	// Sounds by clip name (Resources). The sources sit on an object of the running scene, so loading
	// another scene ends them: each scene starts its own music and none stops the last one's.
	public class MgrAudio : MonoBehaviour
	{
		GameObject m_Holder;
		Dictionary<string, AudioSource> m_Sources = new Dictionary<string, AudioSource>();

		AudioSource NewSource(string name)
		{
			if (!m_Holder)
				m_Holder = new GameObject("Audio");
			AudioSource source = m_Holder.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>(name);
			return source;
		}

		AudioSource Find(string name)
		{
			AudioSource source;
			return m_Sources.TryGetValue(name, out source) && source ? source : null;
		}

		// The source of that name; one already playing is not restarted.
		public AudioSource Play(string name, bool loop = false, float volume = 1, float pitch = 1)
		{
			AudioSource source = Find(name) ?? (m_Sources[name] = NewSource(name));
			source.loop = loop;
			source.volume = volume;
			source.pitch = pitch;
			if (!source.isPlaying)
				source.Play();
			return source;
		}

		// An overlapping one-shot on its own source, removed after the clip.
		public void MultPlay(string name, float volume = 1, float pitch = 1)
		{
			AudioSource source = NewSource(name);
			source.volume = volume;
			source.pitch = pitch;
			source.Play();
			Destroy(source, source.clip.length);
		}

		public AudioSource RandomPlay(string[] names, bool loop = false)
		{
			return Play(names[Random.Range(0, names.Length)], loop);
		}

		public bool IsPlaying(string name)
		{
			AudioSource source = Find(name);
			return source != null && source.isPlaying;
		}

		public void Stop(string name)
		{
			AudioSource source = Find(name);
			if (source != null)
				source.Stop();
		}

		// Removes the named source after delay.
		public void DestroyAudio(string name, float delay, bool fade)
		{
			AudioSource source = Find(name);
			if (source == null)
				return;
			m_Sources.Remove(name);
			Destroy(source, delay);
		}
	}
}
