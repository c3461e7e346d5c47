using System;
using UnityEngine;

namespace APP
{
	// Prefabs by name from Resources.
	public class MgrPrefab : MonoBehaviour
	{
		// Instantiates under parent at position (local), then calls back.
		public void Create(GameObject parent, string name, Vector3 position, Action<GameObject> callback, PrefabFrom from)
		{
			Create(parent, name, go =>
			{
				go.transform.localPosition = position;
				callback(go);
			}, from);
		}

		// Instantiates under parent (none: at the root) keeping the prefab's local transform, then calls back.
		public void Create(GameObject parent, string name, Action<GameObject> callback, PrefabFrom from)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>(name));
			if (parent)
				go.transform.SetParent(parent.transform, false);
			callback(go);
		}

		// Hands the loaded prefab without instantiating it.
		public void PreLoad(string name, Action<UnityEngine.Object> callback, PrefabFrom from)
		{
			callback(Resources.Load<GameObject>(name));
		}

		public void Unload(GameObject go, float delay)
		{
			Destroy(go, delay);
		}
	}
}
