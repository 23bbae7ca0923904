// Set-up of scene EG00_Tutorial_A320, the boarding tutorial: the user's avatar in the boarding
// tunnel west of door 1L, facing the crew member in the front galley; the aisle runs aft (-z)
// from the galley to row 19, whose seats D, E and F go towards the right-hand windows (+x). The
// tutorial's own distances and angles turn these places into its phases.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Player.Scenes;
using static Player.Level1Scene;

namespace Player
{
	public static class TutorialScene
	{
		const string Spine = "Player/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/";

		public static void Build()
		{
			Add<EventSystem>("EventSystem");
			Add<EvacGameLogger>("Logger");
			Picture("Fade");
			Add<FadeInOut>("Fade");
			foreach (string sound in new[] { "InsidePlaneSoundFront", "InsidePlaneSoundMid", "TunnelSound", "TunnelSoundSlow" })
				Add<AudioSource>("Sounds/" + sound).clip = Resources.Load<AudioClip>("Sounds/" + sound);

			Add<Animator>("Canvas/TutorialTitlePanel", true);
			Label("Canvas/TutorialTitlePanel/TutorialTitleText", string.Empty);
			foreach (string hint in new[] { "Swipe", "Touch", "Move", "Step" })
				Picture("Canvas/Hints/" + hint, hint);

			Place("1L", -2f, 12f).AddComponent<Door>().isFloorLevel = true;
			Place("AircraftFront", 0f, 15f);
			Box(Place("Flight Assistant 1", 0.5f, 12f), "Person");
			Box(Place("WingsTo1", -3f, -4f), "Default").isTrigger = true;
			Place("SeatPlaceholderOnAisle", 0f, 4f);
			Place("LuggagePlaceholderOnAisle", 0f, 4.3f, yaw: 90f);
			Make("LuggageOnShelf").transform.position = new Vector3(0.9f, 2f, 4.3f);
			Place("D19", 0.6f, 4f);
			Place("E19", 1.1f, 4f);
			Place("F19", 1.6f, 4f);

			GameObject player = Place("Player", -6f, 12f, yaw: 90f);
			Box(player, "Person");
			player.AddComponent<Rigidbody>();
			Animator animator = player.AddComponent<Animator>();
			animator.controller.Add(("Seated", true, "OnSeatBlock", "SitDownOnSeatBlock"));
			animator.controller.Add(("Seated", false, "OnSeatBlock", "StandUpOnSeatBlock"));
			Make(Spine + "Bip001 Neck/Bip001 Head");
			Make(Spine + "Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal");
			Make("Player/CameraParent/Camera");
			Make("Player/CameraParent").transform.localPosition = new Vector3(0f, 1.7f, 0f);
			Make("Player/CameraPlaceHolder").transform.localPosition = new Vector3(0f, 1.7f, 0f);

			BoardingTutorialUserControlsA320 controls = player.AddComponent<BoardingTutorialUserControlsA320>();
			controls.frontBackMovementLayerMask = 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Person");
			controls.sideMovementLayerMask = controls.frontBackMovementLayerMask;
			controls.luggageTexture = Resources.Load<Sprite>("Luggage");
			controls.moveRightTexture = Resources.Load<Sprite>("MoveRight");
			controls.moveLeftTexture = Resources.Load<Sprite>("MoveLeft");
			controls.fastenSeatBeltsTexture = Resources.Load<Sprite>("FastenSeatBelts");
			controls.sitDownTexture = Resources.Load<Sprite>("SitDown");
			controls.standUpTexture = Resources.Load<Sprite>("StandUp");
			ControlsPanel(controls);
		}

		/// <summary>A person-sized box collider on the named layer.</summary>
		static BoxCollider Box(GameObject go, string layer)
		{
			go.layer = LayerMask.NameToLayer(layer);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0.9f, 0f);
			box.size = new Vector3(0.5f, 1.8f, 0.5f);
			return box;
		}
	}
}
