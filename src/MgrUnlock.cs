using System;
using UnityEngine;
using Billing;

namespace APP
{
	// Whether the full game is bought. Kept in memory here only; a locked item asks the store.
	public class MgrUnlock : MonoBehaviour
	{
		const string ProductID = "full_game";

		bool m_Bought;

		// True when bought. Otherwise, given a callback, it asks the store:
		// paid unlocks the scene and calls onUnlocked, not paid calls onCancel.
		public bool CheckUnlock(Action onUnlocked = null, Action onCancel = null)
		{
			if (m_Bought)
				return true;
			if (onUnlocked != null || onCancel != null)
			{
				Store.Purchase(ProductID, paid =>
				{
					if (paid)
					{
						m_Bought = true;
						App.MgrScene.Unlock();
						if (onUnlocked != null)
							onUnlocked();
					}
					else if (onCancel != null)
						onCancel();
				});
			}
			return false;
		}
	}
}
