// Set-up of scene EG04_Survivor, level 4: an A320 cabin (front +z), rows 8 to 27 in two seat
// blocks, ABC left and DEF right of the one aisle at x = 0, each row's block under "Left" or
// "Right" with its oxygen masks, hidden until they drop, and the lid of their compartment. The
// overwing exits are by rows 10 (Overwing1) and 11 (Overwing2); the user sits in 11D, on the aisle
// by RightOverwing2, across from the nearby passenger in 11C. The level script burns the user
// forward of row 7 and smothers him aft of row 21; smoke fills the aft cabin to head height and the
// blown right engine burns outside the right wing. Out of LeftOverwing2, aft along the wing to the
// slide, down to the ground and away to the safe area.
using UnityEngine;
using Schemas;
using static Player.Level1Scene;
using static Player.Scenes;

namespace Player
{
	public static class Level4Scene
	{
		const string User = "Right/A320_Seats_11/11D/MaleUser";

		/// <summary>The floor position of a row: row 11 at z 2.6, 0.8 m a row.</summary>
		static float RowZ(int row) { return (11 - row) * 0.8f + 2.6f; }

		public static void Build()
		{
			Make("StepCube");
			Place("AisleRespawnPlace", 0f, 1.4f);
			Make("OverheadBinDoor_11");
			Make("LuggageOnShelf").transform.position = new Vector3(0.5f, 2f, RowZ(11));

			for (int row = 8; row <= 27; row++)
				foreach (string side in new[] { "Left", "Right" }) {
					string block = side + "/A320_Seats_" + row.ToString("00");
					Add<LODGroup>(block);
					Transform lid = Place(block + "/MaskDoor", side == "Left" ? -1f : 1f, RowZ(row), 2.1f).transform;
					for (int i = 0; i < 3; i++) {
						int column = side == "Left" ? i : 3 + i;
						float x = (side == "Left" ? -1.5f : 0.5f) + i * 0.5f;
						Seat seat = Place(block + "/" + row + (SeatColumnType)column, x, RowZ(row)).AddComponent<Seat>();
						seat.row = row;
						seat.column = (SeatColumnType)column;
						GameObject mask = Place(block + "/Mask" + (SeatColumnType)column, x, RowZ(row), 1.8f);
						mask.AddComponent<MeshRenderer>().enabled = false;
						mask.AddComponent<LODGroup>();
						mask.AddComponent<OxygenMask>().door = lid;
					}
				}

			// The volumes the level script watches: the aisle by the wing exits, the wings' outer parts,
			// the ground around the burning engine, and three smoke volumes, the third filling the aft
			// cabin up to head height.
			Zone("NearWingsCTHCollider", 0f, 3f, 0.4f, 1.6f).AddComponent<CallToHeadCollider>();
			RedirectCollider[] wings = { Zone("WingL", -8.5f, 2f, 6f, 6f).AddComponent<RedirectCollider>(), Zone("WingR", 8.5f, 2f, 6f, 6f).AddComponent<RedirectCollider>() };
			Zone("UnsafeAreas/EngineR", 6f, 2f, 6f, 8f, -3f).AddComponent<RedirectCollider>();
			Zone("SafeAreas/Away", -3.5f, -14f, 10f, 6f, -3f);
			Zone("SmokeSources/Front", 0f, 8f, 1f, 1f).AddComponent<SmokeSource>().size = new Vector3(4f, 1.5f, 4f);
			Zone("SmokeSources/RightWing", 5f, 2f, 1f, 1f).AddComponent<SmokeSource>().size = new Vector3(4f, 1.5f, 4f);
			Zone("SmokeSources/Aft", 0f, -4f, 1f, 1f).AddComponent<SmokeSource>().size = new Vector3(4f, 1.5f, 6f);

			// The overwing exits: the hatch, the aisle spot facing it, the wing outside it facing aft, the
			// slide's top on the wing and its end on the ground, 3 m below.
			foreach (string side in new[] { "Left", "Right" })
				for (int n = 1; n <= 2; n++) {
					float x = side == "Left" ? -1f : 1f, z = RowZ(9 + n);
					string exit = side + "Overwing" + n;
					Door door = Place(exit, x * 1.95f, z).AddComponent<Door>();
					door.isOnWings = true;
					door.doorModel = Place(exit + "/Hatch", x * 1.95f, z, 1f);
					Place(exit + "/AislePlace", x * 0.3f, z, 0f, x * 90f);
					Place(exit + "/OutsideRespawnPlace", x * 3.2f, z, 0f, 180f);
					Place(exit + "/Slide", x * 3.5f, 0.8f, 0f, 180f);
					Place(exit + "/Slide/SlideEnd", x * 3.5f, -2.2f, -3f, 180f);
				}
			Place("WingRespawnPlace", -3.2f, 2f, 0f, 180f);
			Place("ExternalRespawnPlace", -3.5f, -3f, -3f, 180f);

			// The aircraft: its hull section and engines that crash, the right engine's explosion, the
			// windows it breaks, the gear hidden at the impact and the emergency lights.
			foreach (string part in new[] { "Sez_A", "Engine_L", "Engine_R" })
				Add<Animator>("A320/" + part);
			ExplosionManager explosion = Add<ExplosionManager>("A320/Engine_R/Explosion");
			explosion.gameObject.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/EngineExplosion");
			explosion.effects = new[] { Hidden("A320/Engine_R/Explosion/Fire", false), Hidden("A320/Engine_R/Explosion/Smoke", false) };
			foreach (string window in new[] { "BrokenWindow1", "BrokenWindow2" })
				Add<MeshRenderer>("A320/" + window).enabled = false;
			Make("A320/Gear");
			Add<EmergencyLightManager>("A320_Lights");
			Make("A320_Lights/FloorPathLights");
			Make("A320_Lights/ExitSigns");

			Sit("Left/A320_Seats_11/11C/Passenger nearby");
			Sit("Left/A320_Seats_10/10C/Passenger 10C");
			Sit("Right/A320_Seats_13/13D/Passenger 13D");
			Sit(User);
			Rig(User);

			Add<EvacGameErrorManager>("ErrorManager");
			SMForA320Survivor simulation = Add<SMForA320Survivor>("SimulationManager");
			simulation.explosionManager = explosion;
			simulation.wingColliders = wings;
			simulation.insideAudioSourcesParents = new Transform[0];
			simulation.objectToHideAtImpact = new[] { Find("A320/Gear") };
		}
	}
}
