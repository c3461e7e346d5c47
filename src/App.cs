using UnityEngine;
using APP;

// The studio framework's entry: the managers live on one persistent object named "App", made on
// first use (and again if it was destroyed), so no scene has to hold it.
public static class App
{
	static GameObject s_App;

	// The running scene's manager; set by MgrScene.Awake.
	public static MgrScene MgrScene { get; internal set; }

	public static MgrAudio MgrAudio { get { return Get<MgrAudio>(); } }
	public static MgrTool MgrTool { get { return Get<MgrTool>(); } }
	public static MgrLevel MgrLevel { get { return Get<MgrLevel>(); } }
	public static MgrUnlock MgrUnlock { get { return Get<MgrUnlock>(); } }
	public static MgrPrefab MgrPrefab { get { return Get<MgrPrefab>(); } }
	public static MgrData MgrData { get { return Get<MgrData>(); } }

	static T Get<T>() where T : Component
	{
		if (!s_App)
		{
			s_App = new GameObject("App");
			Object.DontDestroyOnLoad(s_App);
			s_App.AddComponent<MgrData>();
			s_App.AddComponent<MgrAudio>();
			s_App.AddComponent<MgrTool>();
			s_App.AddComponent<MgrLevel>();
			s_App.AddComponent<MgrUnlock>();
			s_App.AddComponent<MgrPrefab>();
		}
		return s_App.GetComponent<T>();
	}
}
