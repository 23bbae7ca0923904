using UnityEngine;

/// <summary>
/// Asks the phone about installed apps. Off a phone, no store and no app is installed.
/// </summary>
public static class MobileUtility {

	public static bool GoogleStoreInstalled () {
		return false;
	}

	public static bool IsAppInstalled (string bundleId) {
		return false;
	}
}
