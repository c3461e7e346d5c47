/*
 * Runs layout adjustments only on very elongated screens. The DeviceType overload wraps Adapter in
 * an action, and the Action overload runs it when one screen side is more than twice the other.
 * Adapter replaces only the local x of the GameObject with a fixed value per type, keeping y and
 * z.
 */
using UnityEngine;
using System;

public class Detection : MonoBehaviour
{
	
	public	enum	DeviceType
	{
		None		=	0,
		Home		=	1,
		Ad			=	2,
		AdClose		=	3,
		Rate		=	4,
	}

	private DeviceType m_DeviceType;

	public static void DetectionDeviceModel(GameObject go,DeviceType type)
	{
		DetectionDeviceModel(go,() => Adapter(go,type));
	}
	public static void Adapter(GameObject go,DeviceType type)
	{
		// None and any unlisted value fall through the switch and leave the position unchanged.
		switch(type)
		{
		case DeviceType.Ad:
			go.transform.localPosition = new Vector3(-170,go.transform.localPosition.y,go.transform.localPosition.z);
			break;
		case DeviceType.AdClose:
			go.transform.localPosition = new Vector3(-432.3f,go.transform.localPosition.y,go.transform.localPosition.z);
			break;
		case DeviceType.Home:
			go.transform.localPosition = new Vector3(50,go.transform.localPosition.y,go.transform.localPosition.z);
			break;
		case DeviceType.Rate:
			go.transform.localPosition = new Vector3(-3.5f,go.transform.localPosition.y,go.transform.localPosition.z);
			break;
		}
	}
	public static void DetectionDeviceModel(GameObject go,Action action,bool iphonex = true)
	{	
		// A null action or iphonex set to false skips the screen check entirely.
		if(action != null && iphonex)
		{
			// For example, 2436 x 1125 qualifies because 2436 > 2250, while 1920 x 1080 does not
			// because 1920 < 2160.
			if(Screen.width > 2 * Screen.height || Screen.height > 2 * Screen.width) action(); // 19.5:9, the iPhone X-class screens
		}
	}
}
