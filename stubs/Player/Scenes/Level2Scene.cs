// Set-up of scene EG02_UnplannedDitching_A320, level 2: an A320 cabin on the water, rows 1 to 27 at
// 0.8 m (row 14 at z = 0, the front +z), ABC left and DEF right of the aisle at x = 0, each row's
// three seats under Left or Right/A320_Seats_NN. The user sits by the window in 22F, the bag in the
// bin above, the nearby passenger behind in 23E. Doors 1L and 1R at the front open onto their rafts,
// whose seats lie outboard on the water (y -1), row 01 at the far end; doors 2L and 2R at the rear
// lie in the water; the overwing exits are beside rows 10 and 11. The aisle zones, the call-to-head
// volume, the 2R redirect collider, the wing boxes, the water and the drowning water, the engine
// explosion, the lights and the crew at the front and rear.
using UnityEngine;
using Schemas;
using static Player.Scenes;
using static Player.Level1Scene;

namespace Player
{
	public static class Level2Scene
	{
		static readonly string User = SeatPath("22F") + "/MaleUser";

		static float Row(int row) { return (14 - row) * 0.8f; }

		/// <summary>The path of the seat, as "22F": its row's object in its block, then the seat.</summary>
		static string SeatPath(string seat)
		{
			string row = seat.Substring(0, seat.Length - 1);
			return (seat[seat.Length - 1] <= 'C' ? "Left" : "Right") + "/A320_Seats_" + row.PadLeft(2, '0') + "/" + seat;
		}

		public static void Build()
		{
			Make("StepCube");
			float[] columnX = { -1.5f, -1f, -0.5f, 0.5f, 1f, 1.5f };
			for (int row = 1; row <= 27; row++)
				foreach (string block in new[] { "Left", "Right" }) {
					string rowObject = block + "/A320_Seats_" + row.ToString("00");
					Add<LODGroup>(rowObject);
					for (int column = block == "Left" ? 0 : 3; column < (block == "Left" ? 3 : 6); column++) {
						Seat seat = Add<Seat>(rowObject + "/" + row + (SeatColumnType)column);
						seat.row = row;
						seat.column = (SeatColumnType)column;
						seat.transform.position = new Vector3(columnX[column], 0f, Row(row));
					}
				}
			Make("OverheadBinDoor_29");
			Place("OverheadBin_22R/LuggageOnShelf", 0.6f, Row(22), 2f);
			Place("AisleRespawnPlace", 0f, Row(22));

			Zone("Doors1", 0f, 12.2f, 3.8f, 1.6f).AddComponent<Aisle>().aisleName = Aisle.AisleName.Doors1;
			Zone("WingsTo1", 0f, 7f, 0.5f, 8.4f).AddComponent<Aisle>().aisleName = Aisle.AisleName.WingsTo1;
			Zone("WingDoors", 0f, 2.8f, 3.8f, 1.6f).AddComponent<Aisle>().aisleName = Aisle.AisleName.WingDoors;
			Zone("WingsTo2", 0f, -4.6f, 0.5f, 13.2f).AddComponent<Aisle>().aisleName = Aisle.AisleName.WingsTo2;
			Zone("CallToHeadCollider", 0f, 1.2f, 3.8f, 0.4f).AddComponent<CallToHeadCollider>();
			foreach (string side in new[] { "Left", "Right" })
				Zone(side + "WingCloseToDoor", (side == "Left" ? -4f : 4f), 2.8f, 4f, 3f);
			CapsuleCollider redirect = Place("RedirectCollider2R", 1.2f, -11.3f).AddComponent<CapsuleCollider>();
			redirect.center = new Vector3(0f, 1f, 0f);
			redirect.radius = 0.25f;

			// The doors: 1L and 1R with their rafts, 2L and 2R at the rear, and the overwing exits.
			foreach (string name in new[] { "1L", "1R", "2L", "2R" }) {
				float x = name[1] == 'L' ? -1f : 1f, z = name[0] == '1' ? 12.6f : -12.6f;
				Door door = Place(name, x * 1.9f, z).AddComponent<Door>();
				door.isFloorLevel = true;
				// The carts of the rear galley stand in the way of doors 2.
				door.isBlockedByCarts = name[0] == '2';
				door.doorModel = Place(name + "/Leaf", x * 1.9f, z);
				Solid(door.doorModel, 0.2f, 1f);
				Place(name + "/AislePlace", x * 1.4f, z, 0f, x * 90f);
				Place(name + "/InsideRespawnPlace", x * 0.9f, z, 0f, x * 90f);
				Place(name + "/OutsideRespawnPlace", x * 2.9f, z, name[0] == '1' ? -1f : -1.5f, x * 90f);
				if (name[0] == '1')
					Raft(name, x, z);
			}
			foreach (string side in new[] { "Left", "Right" })
				for (int pair = 1; pair <= 2; pair++) {
					float x = side == "Left" ? -1f : 1f, z = Row(9 + pair);
					Door exit = Place(side + "Overwing" + pair, x * 1.9f, z).AddComponent<Door>();
					exit.isOnWings = true;
					exit.doorModel = Make(side + "Overwing" + pair + "/Hatch");
					Place(side + "Overwing" + pair + "/AislePlace", x * 1.4f, z, 0f, x * 90f);
					Place(side + "Overwing" + pair + "/OutsideRespawnPlace", x * 2.9f, z, 0f, x * 90f);
				}
			Place("TerrainAttachedObjects", 0f, 0f, -1.5f);
			WaterEffectManager water = Add<WaterEffectManager>("Water");
			water.effects = new[] { Hidden("Water/CabinWater", false) };

			Add<EmergencyLightManager>("A320_Lights");
			Make("A320_Lights/FloorPathLights");
			Make("A320_Lights/ExitSigns");
			Add<AudioSource>("Explosion");
			ExplosionManager explosion = Add<ExplosionManager>("Explosion");
			explosion.effects = new[] { Hidden("Explosion/EngineFire", false), Hidden("Explosion/EngineSmoke", false) };

			// The people: passengers in their seats, the crew at the front and rear galleys, the user.
			foreach ((string name, string seat) in new[] { ("Passenger nearby", "23E"), ("Passenger redirect", "24E"), ("Passenger 12", "21A"),
				("Passenger 23", "24B"), ("Passenger 1", "3A"), ("Passenger 2", "4F"), ("Passenger 5", "10A"), ("Passenger 6", "11F") })
				Sit(SeatPath(seat) + "/" + name);
			// The nearby passenger, who heads for 2L, checks whether the carts there block it.
			Find(SeatPath("23E") + "/Passenger nearby").AddComponent<CheckDoorBlockedByCartsBehavior>();
			Crew("Flight Assistant 1", 0f, 13.2f).AddComponent<EvacGameManageFlowOnExitBehavior>();
			Crew("Flight Assistant 2", 0f, -13.2f);

			Sit(User);
			Rig(User);
			Add<SkinnedMeshRenderer>(User + "/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest").gameObject.SetActive(false);
			GameObject drownWater = Make(User + "/CameraParent/DrownWater");
			drownWater.transform.localPosition = new Vector3(0f, -2.2f, 0.4f);
			drownWater.AddComponent<DrownEffect>();

			Add<EvacGameErrorManager>("ErrorManager");
			SMForA320UnplannedDitchingEG6bis simulation = Add<SMForA320UnplannedDitchingEG6bis>("SimulationManager");
			simulation.explosionManager = explosion;
			simulation.evacuationIsOnWater = true;
		}

		/// <summary>A solid box 2 m high over the object's floor, width by depth, that stops the user.</summary>
		static GameObject Solid(GameObject go, float width, float depth)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(width, 2f, depth);
			return go;
		}

		/// <summary>The raft of the door at (x * 1.9, z), deployed outboard on the water: two seats a row
		/// from 01 at the far end to 04 near the door, all facing out like the user coming aboard, and the
		/// barrier at the far end that goes up when it deploys.</summary>
		static void Raft(string door, float x, float z)
		{
			string raft = door + "/A320_SlideRaft";
			Animator animator = Place(raft, x * 5f, z, -1f).AddComponent<Animator>();
			// The deploying clip ends in the deployed pose, where the raft then stays.
			animator.defaultState = "SlideFullyDeployed";
			Add<MeshRenderer>(raft).bounds = new Bounds(new Vector3(x * 5f, -1f, z), new Vector3(4.4f, 0.5f, 2f));
			Hidden(raft + "/SlideCollider", false);
			for (int row = 1; row <= 4; row++)
				foreach (string column in new[] { "A", "B" })
					Zone(raft + "/Seats/0" + row + column, x * (7.2f - 0.8f * row), z + (column == "A" ? 0.4f : -0.4f), 0.5f, 0.5f, -1f).transform.rotation = Quaternion.Euler(0f, x * 90f, 0f);
			Solid(Hidden(door + "/RaftBarriers", false), 0.2f, 2.4f).transform.position = new Vector3(x * 7.3f, -1f, z);
			Find(door).AddComponent<Slide>().slideGameObject = Find(raft);
		}
	}
}
