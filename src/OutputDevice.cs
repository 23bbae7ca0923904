namespace MelmevelEnums {

	/// <summary>
	/// The display the game is shown on; the user controls pick their look and camera blends by it.
	/// </summary>
	public enum OutputDevice {
		DesktopMonitor,
		OculusRift,
		SonyHMD,
		MobileDisplay
	}
}
