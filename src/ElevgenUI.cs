using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The level editor. It keeps the scenario being edited: a new undamaged one at a random place, or
/// the one it handed on to the mission, when the player comes back from it to edit. Its controls
/// are its children: under a child named after each aircraft part, the toggles "Broken" and
/// "OnFire", and "WaterTime", the seconds the water takes to reach its highest level on water.
/// The mission gets the scenario in an ElevgenEditorScenario kept across the load. The three lists
/// are the editor's events and targets of interest, which the translation passes over.
/// </summary>
public class ElevgenUI : MonoBehaviour {

	public ElevgenScenarioType currentElevgenScenario;
	public List<string> interestingEventsList = new List<string> ();
	public List<string> inFlightPermanentTargetsList = new List<string> ();
	public List<string> evacuationPermanentTargetsList = new List<string> ();

	Sprite activeSprite;
	Sprite deactiveSprite;

	void Start () {
		activeSprite = Resources.Load<Sprite> ("Toggle_Active");
		deactiveSprite = Resources.Load<Sprite> ("Toggle_Deactive");
		ElevgenEditorScenario handedOn = FindObjectOfType<ElevgenEditorScenario> ();
		if (handedOn) {
			currentElevgenScenario = handedOn.currentElevgenScenario;
			Destroy (handedOn.gameObject);
		} else {
			currentElevgenScenario = ElevgenRandom.NewScenario (0f);
		}
		ShowScenario ();
	}

	/// <summary>
	/// Breaks off the part, an ElevgenAircraftComponentType name, or mends it.
	/// </summary>
	public void ToggleBroken (string component) {
		ElevgenAircraftDamageSetType damage = Damage (component);
		damage.ElevgenIsBroken = !damage.ElevgenIsBroken;
		ShowScenario ();
	}

	/// <summary>
	/// Sets the part, an ElevgenAircraftComponentType name, on fire, or puts it out.
	/// </summary>
	public void ToggleOnFire (string component) {
		ElevgenAircraftDamageSetType damage = Damage (component);
		damage.ElevgenIsOnFire = !damage.ElevgenIsOnFire;
		ShowScenario ();
	}

	public void SetWaterTime (float seconds) {
		currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel = seconds;
		currentElevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified = true;
		ShowScenario ();
	}

	public void StartMission () {
		new GameObject ("ElevgenEditorScenario").AddComponent<ElevgenEditorScenario> ().currentElevgenScenario = currentElevgenScenario;
		SceneManager.LoadScene ("AirbusA320");
	}

	ElevgenAircraftDamageSetType Damage (string component) {
		ElevgenAircraftComponentType part = (ElevgenAircraftComponentType)Enum.Parse (typeof (ElevgenAircraftComponentType), component);
		return Array.Find (currentElevgenScenario.ElevgenAircraftDamageSet, d => d.ElevgenAircraftComponent == part);
	}

	void ShowScenario () {
		foreach (ElevgenAircraftDamageSetType damage in currentElevgenScenario.ElevgenAircraftDamageSet) {
			Transform part = transform.Find (damage.ElevgenAircraftComponent.ToString ());
			part.Find ("Broken").GetComponent<Image> ().sprite = damage.ElevgenIsBroken ? activeSprite : deactiveSprite;
			part.Find ("OnFire").GetComponent<Image> ().sprite = damage.ElevgenIsOnFire ? activeSprite : deactiveSprite;
		}
		ElevgenDangerType danger = currentElevgenScenario.ElevgenDanger;
		transform.Find ("WaterTime/Text").GetComponent<Text> ().text = danger.ElevgenWaterTimeToReachMaxLevelSpecified ? (int)danger.ElevgenWaterTimeToReachMaxLevel + " s" : "-";
	}
}
