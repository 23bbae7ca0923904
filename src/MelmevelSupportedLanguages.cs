namespace MelmevelEnums {

	/// <summary>
	/// The languages of the subtitles, as chosen by the PlayerPrefs key "Language".
	/// </summary>
	public enum MelmevelSupportedLanguages {
		English,
		Italiano
	}
}
