// Set-up of scene EG06_CabinSmoke, level 6: level 5's ERJ145 cabin from row 4, with an oxygen mask
// over each seat, hidden until they drop. The user sits by the window in 4C beside the nearby
// passenger in 4B, the bag in bin 00 above; the crew at 1L calls the passengers back from the front,
// where the fumes come from. The way out is aft to the overwing exits at row 11, out onto the wing,
// aft along it to the jump place on its trailing edge and down to the ground; the wing's outer part
// and leading edge are no place to jump from, the engines on the tail are unsafe, and the safe
// areas lie off the wingtips.
using System.Collections.Generic;
using UnityEngine;
using static Player.Scenes;
using static Player.Level1Scene;
using static Player.Level5Scene;

namespace Player
{
	public static class Level6Scene
	{
		const string User = "Seats/Right/4C/MaleUser";

		public static void Build()
		{
			Cabin(4);
			// The user's bag in bin 00 over row 4, the aisle's respawn place by it, and the masks.
			Place("OverheadBins/OverheadBin_00", 0.5f, Row(4), 2f);
			Place("OverheadBins/LuggageOnShelf", 0.25f, Row(4), 2f);
			Place("AisleRespawnPlace", AisleX, Row(4));
			foreach (Seat seat in Object.FindObjectsOfType<Seat>()) {
				Vector3 at = seat.transform.position;
				GameObject mask = Place("Masks/" + seat.name, at.x, at.z, 1.8f);
				mask.AddComponent<MeshRenderer>().enabled = false;
				mask.AddComponent<OxygenMask>();
			}

			// The volumes the level script watches: the front, the two passenger activation lines on the
			// way aft, the aisle between the wing exits and the stretches before and after it, and the
			// fumes' sources, the galley's and the tail's, with their clouds along the aisle.
			Zone("AwayFromHeadCollider", 0f, 9f, 3f, 1.6f).AddComponent<RedirectCollider>();
			Zone("PassengerActivation1Collider", AisleX, Row(6), 0.6f, 0.2f).AddComponent<CallToHeadCollider>();
			Zone("PassengerActivation2Collider", AisleX, Row(9), 0.6f, 0.2f).AddComponent<CallToHeadCollider>();
			Zone("WingDoors", AisleX, 1.675f, 0.6f, 1.35f).AddComponent<Aisle>().aisleName = Aisle.AisleName.WingDoors;
			Zone("PreWingDoorCollider", AisleX, 3.7f, 0.6f, 2.2f).AddComponent<RedirectCollider>();
			Zone("PostWingDoorCollider", AisleX, -0.6f, 0.6f, 3.2f).AddComponent<RedirectCollider>();
			Place("DoorAisleRespawnPlace", AisleX, 2f, 0f, 180f);
			Zone("SmokeSources/Galley", 0f, 9.5f, 1f, 1f).AddComponent<SmokeSource>();
			Zone("SmokeSources/Tail", 0f, -5f, 1f, 1f).AddComponent<SmokeSource>();
			for (int i = 0; i < 12; i++)
				Place("CabinSmoke" + (i + 1), AisleX, 9f - i * 1.2f, 1.5f).AddComponent<Smoke>().slowActivationSeconds = 3f;

			// Outside each exit: the jump place 2 m aft on the wing's trailing edge, facing aft, its
			// landing below facing away and the respawn place beside it; the wing's outer part and
			// leading edge, the engine's ground and the safe area.
			List<RedirectCollider> wings = new List<RedirectCollider>();
			foreach (string side in new[] { "Left", "Right" }) {
				float x = side == "Left" ? -1f : 1f;
				Place(side + "Overwing1/JumpPlace", x * 2.5f, -0.4f, 0f, 180f);
				Place(side + "Overwing1/JumpPlace/Landing", x * 2.5f, -1.4f, Ground, x * 90f);
				Place("ExternalRespawnPlace" + side[0], x * 4f, -1.4f, Ground, x * 90f);
				wings.Add(Zone("WingColliders/" + side, x * 6.5f, 1.2f, 5f, 6f).AddComponent<RedirectCollider>());
				wings.Add(Zone("WingColliders/" + side + "Front", x * 2.6f, 4.1f, 2.8f, 1.8f).AddComponent<RedirectCollider>());
				Zone("UnsafeAreas/Engine" + side[0], x * 2f, -9f, 3f, 5f, Ground).AddComponent<RedirectCollider>();
				Zone("SafeAreas/" + side, x * 10f, -1f, 6f, 12f, Ground);
			}

			Sit("Seats/Right/4B/Passenger nearby");
			Sit("Seats/Left/5A/Passenger 5A");
			Sit("Seats/Right/7B/Passenger 7B");
			Sit("Seats/Left/14A/Passenger 14A");
			Sit("Seats/Right/17C/Passenger 17C");
			Crew("Flight Assistant 1L", -0.9f, 9f).AddComponent<BlockExitBehavior>();
			Sit(User);
			Rig(User);

			Add<EvacGameErrorManager>("ErrorManager");
			SMForERJ145CabinSmoke simulation = Add<SMForERJ145CabinSmoke>("SimulationManager");
			simulation.wingColliders = wings.ToArray();
			simulation.insideAudioSourcesParents = new Transform[0];
		}
	}
}
