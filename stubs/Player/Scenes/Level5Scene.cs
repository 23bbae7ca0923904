// Set-up of scene EG05_RejectedTakeOff, level 5: an ERJ145 cabin, rows 5 to 18 at 0.8 m (row 13 at
// z = 0, the front +z), seat A left of the aisle (x = -0.25), B and C right of it. The user sits by
// the window in 16C beside the nearby passenger in 16B, the bag in the bin above; the luggagers in
// 14C, 10B and 8B have theirs in bins 05, 03 and 02, and the follower sits behind in 18B. The
// overwing exits at row 11 give onto the burning wing; door 1R at the front, with the crew at 1L,
// is the way out, a jump down to the tarmac. The aisle zones, the luggage traps and blocks, the
// door colliders and respawn places, the unsafe and safe areas outside, the aircraft's animator
// and lights, and the B777 that takes off ahead.
using UnityEngine;
using UnityEngine.AI;
using Schemas;
using static Player.Scenes;
using static Player.Level1Scene;

namespace Player
{
	public static class Level5Scene
	{
		internal const float AisleX = -0.25f, Ground = -2f;
		const string Hand = "/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal";

		/// <summary>The z of a row; the rows before the exit row, 11, have its legroom too.</summary>
		internal static float Row(int row) { return (13 - row) * 0.8f + (row <= 10 ? 0.6f : 0f); }

		public static void Build()
		{
			Cabin(5);
			// The bins over the right block, each over two rows, with the bags on their shelves.
			foreach ((string bin, int row) in new[] { ("06", 16), ("05", 14), ("03", 10), ("02", 8) }) {
				Place("OverheadBins/OverheadBin_" + bin, 0.5f, Row(row), 2f);
				Place("OverheadBins/LuggageOnShelf" + (bin == "06" ? "" : "Passenger_" + bin), 0.25f, Row(row), 2f);
			}

			// Each luggager's trap and block: the user reaches the trap behind him, and the block holds
			// the aisle ahead until he has his bag.
			Zone("LuggageTrap1Collider", AisleX, -1.9f, 0.6f, 0.2f).AddComponent<CallToHeadCollider>();
			Zone("LuggageTrap2Collider", AisleX, 1.9f, 0.6f, 0.2f).AddComponent<CallToHeadCollider>();
			Zone("CallToHeadCollider", AisleX, 5.3f, 0.6f, 0.2f).AddComponent<CallToHeadCollider>();
			foreach ((string block, float z) in new[] { ("Luggager1Block", -1.6f), ("Luggager2Block", 2.2f), ("Luggager3Block", 3.8f) })
				Place(block, AisleX, z).AddComponent<BoxCollider>().size = new Vector3(0.6f, 4f, 0.2f);
			Zone("PreDoor1RCollider", AisleX, 7.9f, 0.6f, 0.6f).AddComponent<RedirectCollider>();
			Zone("PostDoor1RCollider", 0f, 10.2f, 3f, 0.6f).AddComponent<RedirectCollider>();
			Place("AisleRespawnPlace", AisleX, Row(16));
			Place("WingsAisleRespawnPlace", AisleX, 1f);
			Place("DoorAisleRespawnPlace", AisleX, 9f);

			// Door 1R is gone out by as a floor-level door onto a wing (ExitFLDoorOnWings): onto its
			// sill, 2 m over the tarmac, from which the user jumps.
			Door door = Place("1R", 1.2f, 9f).AddComponent<Door>();
			door.isFloorLevel = true;
			door.isOnWings = true;
			Place("1R/AislePlace", 0.7f, 9f, 0f, 90f);
			Place("1R/OutsideRespawnPlace", 1.6f, 9f, 0f, 90f);
			Place("1R/JumpPlace", 1.8f, 9f, 0f, 90f);
			Place("1R/JumpPlace/Landing", 3f, 9f, Ground);
			Zone("UnsafeAreas/Wing", 4f, 2f, 6f, 8f, Ground).AddComponent<RedirectCollider>();
			Zone("SafeAreas/Front", 4f, 18f, 10f, 4f, Ground);

			Transform b777 = Place("B777", 0f, -400f).transform;

			Sit("Seats/Right/16B/Passenger nearby");
			Sit("Seats/Right/18B/Follower 18B");
			foreach (string seat in new[] { "14C", "10B", "8B" }) {
				string luggager = "Seats/Right/" + seat + "/Luggager " + seat;
				Sit(luggager);
				Hidden(luggager + Hand, false);
			}
			Crew("Flight Assistant 1L", -0.9f, 9f).AddComponent<EvacGameManageFlowOnExitBehavior>();
			Sit("Seats/Right/16C/MaleUser");
			Rig("Seats/Right/16C/MaleUser");
			// Once in the aisle the user holds up those walking behind, the follower first.
			Find("Seats/Right/16C/MaleUser").GetComponent<NavMeshObstacle>().carving = true;

			Add<EvacGameErrorManager>("ErrorManager");
			SMForERJ145AbortedTakeOff simulation = Add<SMForERJ145AbortedTakeOff>("SimulationManager");
			simulation.takingOffB777 = b777;
			simulation.insideAudioSourcesParents = new Transform[0];
		}

		/// <summary>The ERJ145 cabin levels 5 and 6 share, from the first row to row 18: the seats, the
		/// aisle zones, the overwing exits at row 11 with their places inside and out, and the
		/// aircraft's animator and lights.</summary>
		internal static void Cabin(int firstRow)
		{
			Make("StepCube");
			for (int row = firstRow; row <= 18; row++)
				foreach (SeatColumnType column in new[] { SeatColumnType.A, SeatColumnType.B, SeatColumnType.C }) {
					Seat seat = Add<Seat>("Seats/" + (column == SeatColumnType.A ? "Left/" : "Right/") + row + column);
					seat.row = row;
					seat.column = column;
					seat.transform.position = new Vector3(column == SeatColumnType.A ? -0.75f : column == SeatColumnType.B ? 0.25f : 0.75f, 0f, Row(row));
				}
			Add<LODGroup>("Seats/Left");
			Add<LODGroup>("Seats/Right");
			Zone("WingsTo2", AisleX, -1.6f, 0.5f, 5.6f).AddComponent<Aisle>().aisleName = Aisle.AisleName.WingsTo2;
			Zone("WingsTo1", AisleX, 4.6f, 0.5f, 6.8f).AddComponent<Aisle>().aisleName = Aisle.AisleName.WingsTo1;
			Zone("Doors1", 0f, 9f, 3f, 2f).AddComponent<Aisle>().aisleName = Aisle.AisleName.Doors1;
			foreach (string side in new[] { "Left", "Right" }) {
				float x = side == "Left" ? -1f : 1f;
				Door exit = Place(side + "Overwing1", x * 1.2f, Row(11)).AddComponent<Door>();
				exit.isOnWings = true;
				exit.doorModel = Make(side + "Overwing1/Hatch");
				Place(side + "Overwing1/AislePlace", AisleX, Row(11), 0f, x * 90f);
				Place(side + "Overwing1/OutsideRespawnPlace", x * 2.5f, Row(11), 0f, x * 90f);
				Place("ExternalRespawnPlace" + side.Substring(0, 1), x * 4f, 10f, Ground);
			}
			Add<Animator>("ERJ145_Prefab");
			Add<EmergencyLightManager>("ERJ145_Lights");
			Make("ERJ145_Lights/FloorPathLights");
			Make("ERJ145_Lights/ExitSigns");
		}
	}
}
