// Set-up of scene AirbusA320, the generated missions (levels 7 and 8): an A320 standing on its
// gear, the ground at y 0 and the cabin floor at y 2.6, front +z. Rows 1 to 27 run aft from
// z 10.4 at 0.8 m, seats ABC left of the aisle (x 0) and DEF right of it; doors 1L/1R lie ahead of
// row 1, 2L/2R behind row 27, the overwing exits 1 beside row 10 and 2 beside row 11, onto the
// wings. Each exit has its way out (AislePlace inside, OutsideRespawnPlace at the sill or on the
// wing, and its Slide down to the ground), the safe areas lie 10 m out on each side and beyond the
// nose and tail. The head and tail break off at z 11 and -11, with rows 1 and 27 and the doors.
// Placeholders of the scenario: CrewSeat + door (also the crew's voice), SmokePlace and FirePlace
// + part. The user, the models the passengers and crew are made from, and the UI of the controls
// and of the game over.
using UnityEngine;
using UnityEngine.AI;
using Schemas;
using static Player.Scenes;
using static Player.Level1Scene;

namespace Player
{
	public static class AirbusA320Scene
	{
		const string Plane = "PlaneAndPlaceholders/";
		static readonly string[] parts = System.Enum.GetNames(typeof(ElevgenAircraftComponentType));

		public static void Build()
		{
			// First, so the simulation has made the user a passenger before the controls start.
			SimulationManagerForMG simulation = Add<SimulationManagerForMG>("SimulationManager");
			Add<GameOverManager>("GameOverManager");
			Add<PlaneAnimator>("PlaneAnimator");
			Add<DamageManager>("PlaneAnimator");
			Add<EmergencyLightManager>("A320_Lights");
			Make("A320_Lights/FloorPathLights");
			Make("A320_Lights/ExitSigns");
			Make("StepCube");

			// The aircraft's levels, gear and engines that the animator moves.
			Level("FuselageBottomLevel", 0f, 2f, 0f);
			Level("FloorLevel", 0f, 2.6f, 0f);
			Level("HeadBottomLevel", 0f, 2f, 11f);
			Level("TailBottomLevel", 0f, 2f, -11f);
			Level("LeftWingBottomLevel", -4f, 2.2f, 2.5f);
			Level("RightWingBottomLevel", 4f, 2.2f, 2.5f);
			Level("LeftEngineBottomLevel", -5.7f, 1.2f, 4.5f);
			Level("RightEngineBottomLevel", 5.7f, 1.2f, 4.5f);
			Make(Plane + "LeftEngineBottomLevel/Helix_L");
			Make(Plane + "RightEngineBottomLevel/Helix_R");
			Level("NoseGear/Wheel", 0f, 1f, 9f);
			Level("RearGear_L/Wheels", -2.5f, 1f, 1f);
			Level("RearGear_R/Wheels", 2.5f, 1f, 1f);

			for (int row = 1; row <= 27; row++)
				for (int column = 0; column < 6; column++) {
					Seat seat = Add<Seat>(Plane + "Seats/" + (column < 3 ? "Left/" : "Right/") + row + (SeatColumnType)column);
					seat.row = row;
					seat.column = (SeatColumnType)column;
					seat.transform.position = new Vector3(SeatX(column), 2.6f, (14 - row) * 0.8f);
				}
			Place(Plane + "OverheadBins/Bin10L/LuggageOnShelf", -1.2f, 3.2f, 4.3f);

			// The exits: a door and slide at each end, the overwing hatches onto the wings.
			foreach (string side in new[] { "L", "R" }) {
				float x = side == "L" ? -1f : 1f;
				Exit("1" + side, x, 11.5f, "AttachToHead");
				Exit("2" + side, x, -11.5f, "AttachToTail");
				string wing = side == "L" ? "Left" : "Right";
				Exit(wing + "Overwing1", x, 3.2f, "Untagged");
				Exit(wing + "Overwing2", x, 2.4f, "Untagged");
				Voice(Place(Plane + "CrewSeat1" + side, x * 1.2f, 11.1f, 2.6f, 180f), "AttachToHead");
				Voice(Place(Plane + "CrewSeat2" + side, x * 1.2f, -11.1f, 2.6f), "AttachToTail");
				Zone("SafeAreas/" + wing, x * 15f, 0f, 10f, 34f, -1f).AddComponent<RedirectCollider>();
				Zone("UnsafeAreas/UA" + wing + "Wing", x * 8f, 4f, 8f, 5f, -1f).AddComponent<RedirectCollider>();
				Zone("WingColliders/Wing" + side, x * 10f, 2.5f, 6f, 4f, 2.3f).AddComponent<RedirectCollider>();
			}
			foreach (string end in new[] { "Head", "Tail" }) {
				float z = end == "Head" ? 1f : -1f;
				Zone("SafeAreas/" + end, 0f, z * 22f, 20f, 8f, -1f).AddComponent<RedirectCollider>();
				Zone("UnsafeAreas/UA" + end, 0f, z * 13f, 6f, 4f, -1f).AddComponent<RedirectCollider>();
			}

			// Where the fire and smoke of each part start, and its big fire and smoke, on the part or,
			// for a broken part, on the piece that comes off.
			float[][] fires = { new[] { 0f, 2f, 12.5f }, new[] { 0f, 2f, -12.5f }, new[] { -9f, 2.3f, 2f }, new[] { 9f, 2.3f, 2f }, new[] { -5.7f, 1.2f, 4.5f }, new[] { 5.7f, 1.2f, 4.5f } };
			float[] smokeZ = { 10f, -10f, 2.8f, 2.8f, 4f, 4f };
			string[] pieces = { "HeadBottomLevel", "TailBottomLevel", "LeftWingBottomLevel", "RightWingBottomLevel", "LeftEngineBottomLevel", "RightEngineBottomLevel" };
			for (int i = 0; i < parts.Length; i++) {
				Place(Plane + "SmokePlace" + parts[i], 0f, smokeZ[i], 3.5f);
				Place(Plane + "FirePlace" + parts[i], fires[i][0], fires[i][2], fires[i][1]);
				foreach (string path in new[] { Plane + "Effects/", Plane + pieces[i] + "/" }) {
					string detached = path.EndsWith("Level/") ? "Detached" : string.Empty;
					Place(path + "BigFire" + parts[i] + detached, fires[i][0], fires[i][2], fires[i][1]).AddComponent<Fire>();
					Make(path + "BigFire" + parts[i] + detached + "/Flames");
					Place(path + "BigSmoke" + parts[i] + detached, fires[i][0], fires[i][2], fires[i][1] + 2f).AddComponent<Smoke>();
					Make(path + "BigSmoke" + parts[i] + detached + "/Clouds");
				}
			}
			Source(Add<SmokeSource>(Plane + "Smoke_Cabin"));
			Source(Add<FireSource>(Plane + "FireSourceTemplate"));
			Add<WaterSource>(Plane + "WaterTemplates/Water_Cabin");
			Place(Plane + "WaterActivator", 0f, 0f, 2f).AddComponent<WaterActivator>().maxLevel = 3.6f;

			// The models the passengers (quality, gender, age) and the crew are made from.
			GameObject[] models = new GameObject[8];
			for (int i = 0; i < models.Length; i++) {
				models[i] = Model("Scenario/PassengerTemplates/Passenger" + i);
				PassengerPersonalizationManager looks = models[i].AddComponent<PassengerPersonalizationManager>();
				looks.highQuality = (i & 1) != 0;
				looks.female = (i & 2) != 0;
				looks.child = (i & 4) != 0;
			}
			simulation.passengerModels = models;
			simulation.passengerModelExpectedFrequencies = new[] { 20, 20, 20, 20, 5, 5, 5, 5 };
			simulation.crewModels = new[] { Model("Scenario/CrewTemplates/FemaleCrew"), Model("Scenario/CrewTemplates/MaleCrew") };
			simulation.crewModels[0].AddComponent<CrewPersonalizationManager>().female = true;
			simulation.crewModels[1].AddComponent<CrewPersonalizationManager>();

			GameObject user = Person(Make("MaleUser"));
			user.GetComponent<Animator>().SetBool("Seated", true);
			user.GetComponent<Animator>().SetBool("OnSeatBlock", true);
			Rig("MaleUser");
			Make("MaleUser/CameraParent/UserCamera");
			Add<DrownEffect>("MaleUser/CameraParent/DrownWater");
			Hidden("Canvas/MessageTextPanel/TouchToContinue");
			foreach (string button in new[] { "Retry", "NewEdit", "ExitToMenu" })
				Label("Canvas/MessageTextPanel/RetryOrExitButtons/" + button + "/Text", button == "Retry" ? "RETRY" : button == "NewEdit" ? "NEW" : "MENU");
		}

		static float SeatX(int column) { return (column < 3 ? -1.5f : 0.5f) + (column % 3) * 0.5f; }

		/// <summary>A part of the aircraft at its place, with its child if one is named after a slash.</summary>
		static void Level(string path, float x, float y, float z)
		{
			Place(Plane + path.Split('/')[0], x, z, y);
			Make(Plane + path);
		}

		/// <summary>An exit on the side (-1 left, 1 right) at z, facing out, the way out through it and
		/// its slide, which deploys by its animator and ends on the ground; tagged to go with a part.</summary>
		static void Exit(string name, float side, float z, string tag)
		{
			bool overwing = name.Contains("Overwing");
			string path = Plane + name;
			GameObject exit = Place(path, side * 1.95f, z, 2.6f, side * 90f);
			exit.tag = tag;
			exit.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider box = exit.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.isTrigger = true;
			exit.AddComponent<AudioSource>();
			Door door = exit.AddComponent<Door>();
			door.isFloorLevel = !overwing;
			door.isOnWings = overwing;
			door.doorModel = Make(path + "/DoorModel");
			Place(path + "/AislePlace", side * 1.3f, z, 2.6f, side * 90f);
			Place(path + "/InsideRespawnPlace", side * 0.8f, z, 2.6f, side * 90f);
			Place(path + "/OutsideRespawnPlace", side * (overwing ? 2.8f : 2.6f), z, 2.5f, side * 90f);
			// A door's slide goes straight down from the sill; an overwing one from the trailing edge.
			GameObject slide = Place(path + "/Slide", side * (overwing ? 3.5f : 3f), overwing ? z - 1f : z, 2.5f, side * (overwing ? 135f : 90f));
			Animator animator = slide.AddComponent<Animator>();
			animator.controller.Add(("StartDeploy", true, null, "SlideFullyDeployed"));
			slide.AddComponent<MeshRenderer>().bounds = new Bounds(slide.transform.position, new Vector3(1.5f, 0.2f, 4f));
			slide.AddComponent<BoxCollider>().enabled = false;
			Hidden(path + "/Slide/SlideCollider", false);
			Place(path + "/Slide/SlideEnd", side * 6.5f, overwing ? z - 3.5f : z, 0f, side * 90f);
			exit.AddComponent<Slide>().slideGameObject = slide;
		}

		/// <summary>A fire or smoke source's volume, a trigger of unit size that its size scales.</summary>
		static void Source(Component source)
		{
			source.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			source.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		}

		/// <summary>A placeholder the crew's voice comes from, tagged to go with a part.</summary>
		static void Voice(GameObject placeholder, string tag)
		{
			placeholder.tag = tag;
			placeholder.AddComponent<AudioSource>();
			placeholder.AddComponent<ElevaidAudioSource>();
		}

		/// <summary>A person's model, walking on the navigation mesh when told to.</summary>
		static GameObject Model(string path)
		{
			GameObject model = Person(Make(path));
			model.AddComponent<NavMeshAgent>();
			model.AddComponent<AudioSource>();
			return model;
		}
	}
}
