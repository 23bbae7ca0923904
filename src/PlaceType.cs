namespace Schemas {

	/// <summary>
	/// Where the aircraft comes to rest; its name is the name of the terrain scene.
	/// </summary>
	public enum PlaceType {
		Airport,
		River
	}
}
