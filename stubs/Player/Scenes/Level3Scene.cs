// Set-up of scene EG03_AFatalEncounter, level 3: level 1's B777 cabin (Level1Scene.Cabin) after a
// collision with another aircraft on the ground. The user sits in 20C by the left aisle, the bag in
// the left bin over the row. The other aircraft's scrap lies outside door 3L, and the user who
// opens it comes back inside it, facing door 3R: the way out by door 3R, its wing and slide.
using UnityEngine;
using static Player.Scenes;
using static Player.Level1Scene;

namespace Player
{
	public static class Level3Scene
	{
		public static void Build()
		{
			Cabin("20C");
			Place("AisleRespawnPlace", -1.25f, -0.85f);
			Place("OverHeadBin_L 22", -1.5f, -0.85f, 2f).transform.localEulerAngles = new Vector3(270f, 90f, 180f);
			Make("OverHeadBin_L 22/LuggageOnShelf");
			Place("3L/InsideRespawnPlace", -1.25f, 3.5f, 0f, 90f);
			Place("Scrap", -4f, 3.5f, 0f).AddComponent<Animator>();

			Add<SMFor777Incursion>("SimulationManager").scrap = Find("Scrap");
		}
	}
}
