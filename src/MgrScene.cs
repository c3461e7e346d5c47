using UnityEngine;

// Base of the scene managers. A scene that starts while the game is not bought gets Lock() once
// its Starts have run; MgrUnlock calls Unlock() after a purchase.
public class MgrScene : MonoBehaviour
{
	void Awake()
	{
		App.MgrScene = this;
		App.MgrTool.YieldMethod(0, () =>
		{
			if (!App.MgrUnlock.CheckUnlock())
				Lock();
		}, gameObject);
	}

	public virtual void Lock() { }

	public virtual void Unlock() { }
}
