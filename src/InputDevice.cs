namespace MelmevelEnums {

	/// <summary>
	/// The controller the user plays with, as chosen by the PlayerPrefs key "InputDevice".
	/// </summary>
	public enum InputDevice {
		XboxController,
		MouseAndKeyboard
	}
}
