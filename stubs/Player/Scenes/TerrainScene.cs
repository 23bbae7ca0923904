// Set-up of the terrain scenes a generated mission loads on top of AirbusA320, named after the
// scenario's place (Airport, River): the ground (or the water) under the aircraft, which the
// aircraft's settling raises, and the objects that go with it.
using static Player.Scenes;

namespace Player
{
	public static class TerrainScene
	{
		public static void Build()
		{
			Make("GroundPlane");
			Make("TerrainAttachedObjects");
		}
	}
}
