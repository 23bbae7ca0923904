using System;
using UnityEngine;
using Schemas;

/// <summary>
/// Makes a new random scenario when it wakes: place, passenger count, user seat, damage to each
/// aircraft part and, on water, how fast the water rises. Kept across scene loads by its creator,
/// so a retry plays the same scenario again.
/// </summary>
public class ElevgenRandom : MonoBehaviour {

	public ElevgenScenarioType currentElevgenScenario;

	/// <summary>
	/// The chance of each part to be broken, and of each to burn.
	/// </summary>
	const float damageChance = 0.25f;

	void Awake () {
		currentElevgenScenario = NewScenario (damageChance);
	}

	/// <summary>
	/// A scenario of the A320 at a random place, with 20 to 60 passengers, the user in a random
	/// seat away from the first and last rows, which a broken head or tail takes off, and each part
	/// broken and burning at the chance given.
	/// </summary>
	public static ElevgenScenarioType NewScenario (float damageChance) {
		AircraftDefinitionType aircraft = new Airplane (ElevgenAircraftModelType.A320).aircraftDefinitionType;
		Array places = Enum.GetValues (typeof (PlaceType));

		ElevgenInitialDataType initialData = new ElevgenInitialDataType ();
		initialData.ElevgenAircraftModel = ElevgenAircraftModelType.A320;
		initialData.ElevgenPlace = (PlaceType)places.GetValue (UnityEngine.Random.Range (0, places.Length));
		initialData.ElevgenPassengerNumber = UnityEngine.Random.Range (20, 61);
		initialData.ElevgenUserSeat = new SeatType ();
		initialData.ElevgenUserSeat.Row = UnityEngine.Random.Range (2, aircraft.SeatRows);
		initialData.ElevgenUserSeat.Column = aircraft.SeatColumns[UnityEngine.Random.Range (0, aircraft.SeatColumns.Length)];

		Array components = Enum.GetValues (typeof (ElevgenAircraftComponentType));
		ElevgenAircraftDamageSetType[] damageSet = new ElevgenAircraftDamageSetType[components.Length];
		for (int i = 0; i < damageSet.Length; i++) {
			damageSet[i] = new ElevgenAircraftDamageSetType ();
			damageSet[i].ElevgenAircraftComponent = (ElevgenAircraftComponentType)components.GetValue (i);
			damageSet[i].ElevgenIsBroken = UnityEngine.Random.Range (0f, 1f) < damageChance;
			damageSet[i].ElevgenIsOnFire = UnityEngine.Random.Range (0f, 1f) < damageChance;
		}

		ElevgenDangerType danger = new ElevgenDangerType ();
		if (initialData.ElevgenPlace == PlaceType.River) {
			danger.ElevgenWaterTimeToReachMaxLevelSpecified = true;
			danger.ElevgenWaterTimeToReachMaxLevel = UnityEngine.Random.Range (60f, 180f);
		}

		ElevgenScenarioType scenario = new ElevgenScenarioType ();
		scenario.ElevgenInitialData = initialData;
		scenario.ElevgenAircraftDamageSet = damageSet;
		scenario.ElevgenDanger = danger;
		return scenario;
	}
}
