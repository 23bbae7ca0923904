// Set-up of scene EG01_Overrun_777, level 1: a stretch of a B777 cabin between doors 3 (front,
// +z) and 4, rows 17 to 21 in three seat blocks (ABC left, DEFG across the centreline, HJK right)
// with the two aisles at x = -1.25 and 1.25; the user sits in 19G beside the nearby passenger in
// 19F, the bag in the bin above. The aisle zones, the redirect and call-to-head volumes, the fire
// and smoke behind door 4, doors 3 onto the wings with their slides, the wing colliders and the safe
// areas outside, the aircraft's gear, engines and lights, and the UI that the controls and the
// error manager use.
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
		static readonly float[] columnX = { -2.75f, -2.25f, -1.75f, -0.75f, -0.25f, 0.25f, 0.75f, 1.75f, 2.25f, 2.75f };

		public static void Build()
		{
			RedirectCollider[] wings = Cabin("19G");
			Make("AisleRespawnPlace").transform.position = new Vector3(1.25f, 0f, 0f);
			Place("OverHeadBin_RC 19", 1f, 0f, 2f).transform.localEulerAngles = new Vector3(270f, -90f, 0f);
			Make("OverHeadBin_RC 19/LuggageOnShelf");
			SMFor777OverrunEG5 simulation = Add<SMFor777OverrunEG5>("SimulationManager");
			simulation.wingColliders = wings;
			simulation.insideAudioSourcesParents = new Transform[0];
		}

		/// <summary>What levels 1 and 3 share: the cabin, its doors, the wings and the aircraft, the
		/// people with the user in the seat (row and letter), and the error manager; returns the wing
		/// colliders.</summary>
		internal static RedirectCollider[] Cabin(string userSeat)
		{
			Make("StepCube");

			// The cabin: seat blocks, aisle zones and the volumes the level script watches.
			for (int row = 17; row <= 21; row++)
				for (int column = 0; column < columnX.Length; column++) {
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
			RedirectCollider[] wings = { Zone("WingL", -10f, 2f, 6f, 8f).AddComponent<RedirectCollider>(), Zone("WingR", 10f, 2f, 6f, 8f).AddComponent<RedirectCollider>() };
			// The fire and smoke volumes, sized and placed by the level's data; the cabin's flames and
			// clouds, in pairs over the aisles from door 4 forward, light up as the volumes reach them.
			Zone("FireSource", 0f, -9f, 1f, 1f).AddComponent<FireSource>();
			Zone("SmokeSource", 0f, -6f, 1f, 1f).AddComponent<SmokeSource>();
			for (int i = 0; i < 16; i++)
				Place("CabinFire" + (i + 1), i % 2 == 0 ? -1.25f : 1.25f, -4.5f + i / 2 * 0.5f, 1f).AddComponent<Fire>().slowActivationSeconds = 3f;
			for (int i = 0; i < 12; i++)
				Place("CabinSmoke" + (i + 1), i % 2 == 0 ? -1.25f : 1.25f, -4.5f + i / 2, 1.5f).AddComponent<Smoke>().slowActivationSeconds = 3f;
			// Doors 4 give onto the fire. Doors 3 give onto the wings, 3 m above the ground (y -3): out of
			// the door onto the wing, aft along it to the top of the slide, down to the ground; the
			// outer wing is the wing collider, and the safe areas lie 11 m aft of the slides.
			foreach (string door in new[] { "4L", "4R" })
				Place(door, (door[1] == 'L' ? -1f : 1f) * 2.95f, -4f).AddComponent<Door>().isFloorLevel = true;
			foreach (string side in new[] { "L", "R" }) {
				float x = side == "L" ? -1f : 1f;
				Door door = Place("3" + side, x * 2.95f, 3.5f).AddComponent<Door>();
				door.isFloorLevel = true;
				door.isOnWings = true;
				Place("3" + side + "/AislePlace", x * 2.5f, 3.5f, 0f, x * 90f);
				Place("3" + side + "/OutsideRespawnPlace", x * 4f, 3.5f, 0f, x * 90f);
				Place("3" + side + "/Slide", x * 4f, 1f, 0f, 180f);
				Place("3" + side + "/Slide/SlideEnd", x * 4f, -3f, -3f, 180f);
				Place("ExternalRespawnPlace" + side, x * 4f, -4f, -3f, 180f);
				Zone("SafeAreas/" + side, x * 4f, -14f, 10f, 6f, -3f);
			}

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

			Seated("MaleUser", userSeat);
			Rig(SeatPath(userSeat) + "/MaleUser");

			Add<EvacGameErrorManager>("ErrorManager");
			return wings;
		}

		/// <summary>What every level's scene has: the event system, the logger, the fade and the 2D
		/// sound, and the user at the path: the player's body, hand luggage, camera and controls.</summary>
		internal static void Rig(string user)
		{
			Add<EventSystem>("EventSystem");
			Add<EvacGameLogger>("Logger");
			Picture("Fade");
			Add<FadeInOut>("Fade");
			Add<AudioSource>("2DSoundEvent");
			GameObject go = Find(user);
			go.tag = "Player";
			go.layer = LayerMask.NameToLayer("Player");
			go.AddComponent<Rigidbody>();
			string spine = user + "/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/";
			Make(spine + "Bip001 Neck/Bip001 Head");
			Hidden(spine + "Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal", false);
			Make(user + "/CameraParent").transform.localPosition = new Vector3(0f, 1.2f, 0f);
			Make(user + "/CameraPlaceHolder").transform.localPosition = new Vector3(0f, 1.2f, 0f);
			Add<Camera>(user + "/CameraParent/Camera");
			Add<ShakeCamera>(user + "/CameraParent/Camera");
			LevelControls(go.AddComponent<EvacGameUserControlsNew>());
		}

		/// <summary>An object standing at (x, z) on the cabin floor or at height y, facing the yaw.</summary>
		internal static GameObject Place(string path, float x, float z, float y = 0f, float yaw = 0f)
		{
			GameObject go = Make(path);
			go.transform.position = new Vector3(x, y, z);
			go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
			return go;
		}

		/// <summary>A trigger volume 2 m high over the floor (or height y), width by depth, that rays go through.</summary>
		internal static GameObject Zone(string name, float x, float z, float width, float depth, float y = 0f)
		{
			GameObject go = Place(name, x, z, y);
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(width, 2f, depth);
			box.isTrigger = true;
			return go;
		}

		/// <summary>A person with what every person has: body, animator and level of detail. The
		/// animator's table: bracing, bending down and rising, standing up and sitting down on the seat
		/// block, the side steps onto the aisle facing front or back, and the still poses seated and
		/// standing on the seat block.</summary>
		internal static GameObject Person(GameObject go)
		{
			go.layer = LayerMask.NameToLayer("Person");
			CapsuleCollider body = go.AddComponent<CapsuleCollider>();
			body.center = new Vector3(0f, 0.9f, 0f);
			body.radius = 0.25f;
			body.height = 1.8f;
			go.AddComponent<LODGroup>();
			go.AddComponent<NavMeshObstacle>().enabled = false;
			go.AddComponent<NavMeshAgent>().enabled = false;
			Animator animator = go.AddComponent<Animator>();
			animator.controller.Add((null, true, "Seated", "IdleSeatedStill"));
			animator.controller.Add((null, true, "OnSeatBlock !Seated", "IdleOnSeatBlockStill"));
			animator.controller.Add(("Brace", true, null, "Brace"));
			animator.controller.Add(("Brace", false, null, "Unbrace"));
			animator.controller.Add(("BentDown", true, null, "BendDown"));
			animator.controller.Add(("BentDown", false, null, "Rise"));
			animator.controller.Add(("Seated", false, "OnSeatBlock", "StandUpOnSeatBlock"));
			animator.controller.Add(("Seated", true, "OnSeatBlock", "SitDownOnSeatBlock"));
			animator.controller.Add(("SideStepRight", true, "!OnSeatBlock", "StepOnRightAisleFrontFacing"));
			animator.controller.Add(("SideStepLeft", true, "!OnSeatBlock", "StepOnLeftAisleFrontFacing"));
			animator.controller.Add(("SideStepRight", true, "!OnSeatBlock Backwards", "StepOnRightAisleBackFacing"));
			animator.controller.Add(("SideStepLeft", true, "!OnSeatBlock Backwards", "StepOnLeftAisleBackFacing"));
			return go;
		}

		/// <summary>A person sitting in the seat (row and letter), a child of the seat's object.</summary>
		static GameObject Seated(string name, string seat)
		{
			return Sit(SeatPath(seat) + "/" + name);
		}

		static string SeatPath(string seat)
		{
			return "Seats/" + (seat[2] <= 'C' ? "Left" : seat[2] <= 'G' ? "Centre" : "Right") + "/" + seat;
		}

		/// <summary>A person sitting in the seat whose object is the path's parent; MaleUser is the user.</summary>
		internal static GameObject Sit(string path)
		{
			GameObject go = Person(Make(path));
			go.AddComponent(go.name == "MaleUser" ? typeof(UserPassenger) : typeof(Passenger));
			Animator animator = go.GetComponent<Animator>();
			animator.SetBool("Seated", true);
			animator.SetBool("OnSeatBlock", true);
			return go;
		}

		internal static GameObject Crew(string name, float x, float z)
		{
			GameObject go = Person(Place(name, x, z));
			go.AddComponent<CrewMember>();
			return go;
		}
	}
}
