// Set-up of scene EG01_Overrun_777, level 1: a stretch of a B777 cabin between doors 3 (front,
// +z) and 4, rows 17 to 21 in three seat blocks (ABC left, DEFG across the centreline, HJK right)
// with the two aisles at x = -1.25 and 1.25; the user sits in 19G beside the nearby passenger in
// 19F. The aisle zones, the redirect and call-to-head volumes, the fire and smoke behind door 4,
// the aircraft's gear, engines and lights, and the UI that the controls and the error manager use.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Schemas;
using static Player.Scenes;

namespace Player
{
	public static class Level1Scene
	{
		const string User = "Seats/Centre/19G/MaleUser";
		const string Spine = User + "/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/";
		static readonly float[] columnX = { -2.75f, -2.25f, -1.75f, -0.75f, -0.25f, 0.25f, 0.75f, 1.75f, 2.25f, 2.75f };

		public static void Build()
		{
			Add<EventSystem>("EventSystem");
			Add<EvacGameLogger>("Logger");
			Picture("Fade");
			Add<FadeInOut>("Fade");
			Add<AudioSource>("2DSoundEvent");
			Make("StepCube");
			Make("AisleRespawnPlace").transform.position = new Vector3(1.25f, 0f, 0f);
			Make("OverHeadBin_RC 19/LuggageOnShelf").transform.position = new Vector3(1f, 2f, 0f);


			// The cabin: seat blocks, aisle zones and the volumes the level script watches.
			for (int row = 17; row <= 21; row++)
				for (int column = 0; column < 10; column++) {
					string block = column < 3 ? "Left" : column < 7 ? "Centre" : "Right";
					Seat seat = Add<Seat>("Seats/" + block + "/" + row + (SeatColumnType)column);
					seat.row = row;
					seat.column = (SeatColumnType)column;
					seat.transform.position = new Vector3(columnX[column], 0f, (19 - row) * 0.85f);
				}
			foreach (string block in new[] { "Left", "Centre", "Right" })
				Add<LODGroup>("Seats/" + block);
			Zone("Doors3", 0f, 3.5f, 6f, 1f).AddComponent<Aisle>().aisleName = Aisle.AisleName.Doors3;
			Zone("Doors4", 0f, -4f, 6f, 1f).AddComponent<Aisle>().aisleName = Aisle.AisleName.Doors4;
			Zone("From3To4L", -1.25f, -0.25f, 0.4f, 6.5f).AddComponent<Aisle>().aisleName = Aisle.AisleName.From3To4L;
			Zone("From3To4R", 1.25f, -0.25f, 0.4f, 6.5f).AddComponent<Aisle>().aisleName = Aisle.AisleName.From3To4R;
			Zone("Door3To2LCollider", -1.25f, 5f, 1f, 1f).AddComponent<RedirectCollider>();
			Zone("Door3To2RCollider", 1.25f, 5f, 1f, 1f).AddComponent<RedirectCollider>();
			Zone("CallToHeadCollider", 0f, 2.6f, 6f, 0.5f).AddComponent<CallToHeadCollider>();
			Zone("RedirectCollider4R", 2f, -4f, 1.5f, 1f).AddComponent<RedirectCollider>();
			Place("PlayerBlockerNear4RS", 2.3f, -4.8f).AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 0.4f);
			RedirectCollider[] wings = { Zone("WingL", -6f, 2f, 6f, 4f).AddComponent<RedirectCollider>(), Zone("WingR", 6f, 2f, 6f, 4f).AddComponent<RedirectCollider>() };
			FireSource fire = Zone("FireSource", 0f, -9f, 1f, 1f).AddComponent<FireSource>();
			fire.size = new Vector3(6f, 3f, 6f);
			SmokeSource smoke = Zone("SmokeSource", 0f, -6f, 1f, 1f).AddComponent<SmokeSource>();
			smoke.size = new Vector3(6f, 3f, 6f);
			foreach (string door in new[] { "3L", "3R", "4L", "4R" }) {
				float side = door[1] == 'L' ? -1f : 1f, z = door[0] == '3' ? 3.5f : -4f;
				Place(door, side * 2.95f, z).AddComponent<Door>().isFloorLevel = true;
				Place(door + "/AislePlace", side * 2.5f, z);
				Place(door + "/OutsideRespawnPlace", side * 4f, z);
			}
			Place("ExternalRespawnPlaceL", -15f, 2f);
			Place("ExternalRespawnPlaceR", 15f, 2f);

			foreach (string part in new[] { "NoseGear", "Wheels", "RearGear_L", "RearGear_R", "Engine_L", "Engine_R", "AfterImpact_Engine_L", "AfterImpact_Engine_R" })
				Make("B777/" + part);
			Add<EmergencyLightManager>("B777_Lights");
			Make("B777_Lights/FloorPathLights");
			Make("B777_Lights/ExitSigns");

			// The people: passengers in their seats, the crew at doors 3 and 4R, and the user.
			Seated("Passenger nearby", "19F");
			Seated("Passenger redirect", "18D");
			Seated("Passenger 4To3 1", "21B");
			Seated("Passenger 4To3 2", "21J");
			Seated("Passenger 1", "17A");
			Seated("Passenger 2", "18H");
			Seated("Passenger 3", "20E");
			Crew("Flight Assistant 3L", -2.6f, 3.5f);
			Crew("Flight Assistant 3R", 2.6f, 3.5f).AddComponent<EvacGameManageFlowOnExitBehavior>();
			Crew("Flight Assistant 4R", 2.6f, -4f).AddComponent<BlockExitBehavior>();

			GameObject user = Seated("MaleUser", "19G");
			user.tag = "Player";
			user.layer = LayerMask.NameToLayer("Player");
			user.AddComponent<Rigidbody>();
			Make(Spine + "Bip001 Neck/Bip001 Head");
			Hidden(Spine + "Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal", false);
			Make(User + "/CameraParent").transform.localPosition = new Vector3(0f, 1.2f, 0f);
			Make(User + "/CameraPlaceHolder").transform.localPosition = new Vector3(0f, 1.2f, 0f);
			Add<Camera>(User + "/CameraParent/Camera");
			Add<ShakeCamera>(User + "/CameraParent/Camera");

			EvacGameUserControlsNew controls = user.AddComponent<EvacGameUserControlsNew>();
			LevelControls(controls);

			Add<EvacGameErrorManager>("ErrorManager");
			SMFor777OverrunEG5 simulation = Add<SMFor777OverrunEG5>("SimulationManager");
			simulation.wingColliders = wings;
			simulation.insideAudioSourcesParents = new Transform[0];
		}

		/// <summary>An object standing on the cabin floor at (x, z).</summary>
		static GameObject Place(string path, float x, float z)
		{
			GameObject go = Make(path);
			go.transform.position = new Vector3(x, 0f, z);
			return go;
		}

		/// <summary>A trigger volume 2 m high over the floor, width by depth, that rays go through.</summary>
		static GameObject Zone(string name, float x, float z, float width, float depth)
		{
			GameObject go = Place(name, x, z);
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(width, 2f, depth);
			box.isTrigger = true;
			return go;
		}

		/// <summary>A person with what every person has: body, animator and level of detail. The
		/// animator's table: bracing, standing up and sitting down on the seat block, the side steps
		/// onto the aisle, and the still poses seated and standing on the seat block.</summary>
		static GameObject Person(GameObject go)
		{
			go.layer = LayerMask.NameToLayer("Person");
			CapsuleCollider body = go.AddComponent<CapsuleCollider>();
			body.center = new Vector3(0f, 0.9f, 0f);
			body.radius = 0.25f;
			body.height = 1.8f;
			go.AddComponent<LODGroup>();
			go.AddComponent<NavMeshObstacle>().enabled = false;
			Animator animator = go.AddComponent<Animator>();
			animator.controller.Add((null, true, "Seated", "IdleSeatedStill"));
			animator.controller.Add((null, true, "OnSeatBlock !Seated", "IdleOnSeatBlockStill"));
			animator.controller.Add(("Brace", true, null, "Brace"));
			animator.controller.Add(("Brace", false, null, "Unbrace"));
			animator.controller.Add(("Seated", false, "OnSeatBlock", "StandUpOnSeatBlock"));
			animator.controller.Add(("Seated", true, "OnSeatBlock", "SitDownOnSeatBlock"));
			animator.controller.Add(("SideStepRight", true, "!OnSeatBlock", "StepOnRightAisleFrontFacing"));
			animator.controller.Add(("SideStepLeft", true, "!OnSeatBlock", "StepOnLeftAisleFrontFacing"));
			return go;
		}

		/// <summary>A person sitting in the seat (row and letter), a child of the seat's object.</summary>
		static GameObject Seated(string name, string seat)
		{
			string block = seat[2] <= 'C' ? "Left" : seat[2] <= 'G' ? "Centre" : "Right";
			GameObject go = Person(Make("Seats/" + block + "/" + seat + "/" + name));
			go.AddComponent(name == "MaleUser" ? typeof(UserPassenger) : typeof(Passenger));
			Animator animator = go.GetComponent<Animator>();
			animator.SetBool("Seated", true);
			animator.SetBool("OnSeatBlock", true);
			return go;
		}

		static GameObject Crew(string name, float x, float z)
		{
			GameObject go = Person(Place(name, x, z));
			go.AddComponent<CrewMember>();
			return go;
		}
	}
}
