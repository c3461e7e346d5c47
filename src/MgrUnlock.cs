using System;
using UnityEngine;
using Billing;

namespace APP
{
	// Whether the full game is bought. Kept in memory here only; a locked item asks the store.
	public class MgrUnlock : MonoBehaviour
	{
		const string ProductID = "full_game";

		bool m_Bought, m_Asking;

		// True when bought. Otherwise, given a callback and no request open, it asks the store:
		// paid unlocks the scene and calls onUnlocked, not paid calls onCancel.
		public bool CheckUnlock(Action onUnlocked = null, Action onCancel = null)
		{
			if (m_Bought)
				return true;
			if ((onUnlocked != null || onCancel != null) && !m_Asking)
			{
				m_Asking = true;
				Store.Purchase(ProductID, paid =>
				{
					m_Asking = false;
					if (paid)
					{
						m_Bought = true;
						if (App.MgrScene)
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
