using System;
using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// Translates a generated scenario into the emergency scenario the simulation plays. The mission
/// starts at the impact: every passenger seated and belted, the user among them; after a short
/// reaction the passengers leave by the nearest usable exit, while the crew manage the flow at
/// their door or, if it cannot be used, block it.
/// </summary>
public static class ElevgenUtils {

	static readonly DateTime impactTime = new DateTime (2015, 1, 1, 15, 0, 0);

	/// <summary>
	/// Seconds from the impact until the passengers and crew act.
	/// </summary>
	const double reactionSeconds = 2.0;

	/// <summary>
	/// Fills dst with everything the scene needs before the terrain is loaded: the flight phase and
	/// place, passengers, crew, doors and slides. The event and target lists of the editor have no
	/// track in the emergency scenario and are not used.
	/// </summary>
	public static void PreTerrainScenarioTranslation (ElevgenScenarioType src, EmergencyScenarioType dst, Airplane plane, List<string> interestingEvents, List<string> inFlightPermanentTargets, List<string> evacuationPermanentTargets) {
		ElevgenInitialDataType initialData = src.ElevgenInitialData;
		AircraftDefinitionType aircraft = plane.aircraftDefinitionType;
		List<FloorLevelExitType> usableExits = UsableExits (src, aircraft);
		DateTime reactionTime = impactTime.AddSeconds (reactionSeconds);

		dst.StaticData = new StaticDataType { MandatoryData = new MandatoryDataType { PassengerNumber = initialData.ElevgenPassengerNumber } };
		dst.DynamicData = new DynamicDataType ();
		dst.DynamicData.SettingTracks = new SettingTracksType {
			FlightPhaseTrack = new FlightPhaseTrackType { FlightPhaseEvent = new FlightPhaseEventType[] { new FlightPhaseEventType { TimeStamp = impactTime, FlightPhase = FlightPhaseType.PostImpact } } },
			PlaceTrack = new PlaceTrackType { PlaceEvent = new PlaceEventType[] { new PlaceEventType { Place = initialData.ElevgenPlace } } }
		};

		// The user comes first; the others take seats spread evenly over the cabin, in row order.
		List<SeatType> freeSeats = new List<SeatType> ();
		for (int row = 1; row <= aircraft.SeatRows; row++) {
			foreach (SeatColumnType column in aircraft.SeatColumns) {
				if (row != initialData.ElevgenUserSeat.Row || column != initialData.ElevgenUserSeat.Column) {
					freeSeats.Add (new SeatType { Row = row, Column = column });
				}
			}
		}
		int others = initialData.ElevgenPassengerNumber - 1;
		PassengerTrackType[] passengers = new PassengerTrackType[initialData.ElevgenPassengerNumber];
		passengers[0] = new PassengerTrackType { Tag = new string[] { "User" }, InitialSeat = initialData.ElevgenUserSeat, PersonBehaviorEvent = new PersonBehaviorEventType[0] };
		for (int i = 0; i < others; i++) {
			SeatType seat = freeSeats[i * freeSeats.Count / others];
			FloorLevelExitType exit = NearestExit (usableExits, seat, aircraft);
			passengers[i + 1] = new PassengerTrackType { InitialSeat = seat, PersonBehaviorEvent = new PersonBehaviorEventType[] { BehaviorEvent (reactionTime, "ExitPlane", exit.Name) } };
		}
		dst.DynamicData.PassengersTracks = passengers;

		// One attendant at each door, seated at the placeholder "CrewSeat" + door.
		List<CrewTrackType> crew = new List<CrewTrackType> ();
		foreach (FloorLevelExitType exit in aircraft.FloorLevelExits) {
			if (!exit.IsOnWings) {
				string behavior = usableExits.Contains (exit) ? "EvacGameManageFlowOnExit" : "BlockExit";
				crew.Add (new CrewTrackType {
					Tag = new string[] { "Flight Assistant " + exit.Name },
					InitialPosition = new PlaceholderPositionType { PlaceholderName = "CrewSeat" + exit.Name },
					PersonBehaviorEvent = new PersonBehaviorEventType[] { BehaviorEvent (reactionTime, behavior, exit.Name) }
				});
			}
		}
		dst.DynamicData.CrewTracks = crew.ToArray ();

		// Doors keep their state unless damage closes them; slides can deploy from the impact.
		List<DoorStatusTrackType> doors = new List<DoorStatusTrackType> ();
		List<SlideStatusTrackType> slides = new List<SlideStatusTrackType> ();
		foreach (FloorLevelExitType exit in aircraft.FloorLevelExits) {
			doors.Add (new DoorStatusTrackType { ExitName = exit.Name, DoorStatusEvent = new DoorStatusEventType[0] });
			if (!exit.IsOnWings) {
				slides.Add (new SlideStatusTrackType { ExitName = exit.Name, SlideStatusEvent = new SlideStatusEventType[] { new SlideStatusEventType { TimeStamp = impactTime, Deployable = true } } });
			}
		}
		dst.DynamicData.AircraftTracks = new AircraftTracksType { DoorStatusTrack = doors.ToArray (), SlideStatusTrack = slides.ToArray () };
	}

	/// <summary>
	/// Completes dst once the terrain is loaded and the damage applied: the audio tracks, none so far.
	/// </summary>
	public static void PostTerrainScenarioTranslation (ElevgenScenarioType src, EmergencyScenarioType dst, Airplane plane) {
		dst.DynamicData.AudioTracks = new AudioTrackType[0];
	}

	/// <summary>
	/// The exits outside a broken-off head or tail, leaving out the overwing exits of a side whose
	/// wing is broken or whose wing or engine burns; all exits if none is left.
	/// </summary>
	static List<FloorLevelExitType> UsableExits (ElevgenScenarioType src, AircraftDefinitionType aircraft) {
		List<FloorLevelExitType> usable = new List<FloorLevelExitType> (aircraft.FloorLevelExits);
		foreach (ElevgenAircraftDamageSetType damage in src.ElevgenAircraftDamageSet) {
			ElevgenAircraftComponentType part = damage.ElevgenAircraftComponent;
			if (damage.ElevgenIsBroken && part == ElevgenAircraftComponentType.Head) {
				usable.RemoveAll (e => e.Row < 1);
			}
			if (damage.ElevgenIsBroken && part == ElevgenAircraftComponentType.Tail) {
				usable.RemoveAll (e => e.Row > aircraft.SeatRows);
			}
			bool left = part == ElevgenAircraftComponentType.LeftWing || part == ElevgenAircraftComponentType.LeftEngine;
			bool right = part == ElevgenAircraftComponentType.RightWing || part == ElevgenAircraftComponentType.RightEngine;
			bool wing = part == ElevgenAircraftComponentType.LeftWing || part == ElevgenAircraftComponentType.RightWing;
			if ((left || right) && (damage.ElevgenIsOnFire || damage.ElevgenIsBroken && wing)) {
				SideType side = left ? SideType.Left : SideType.Right;
				usable.RemoveAll (e => e.IsOnWings && e.Side == side);
			}
		}
		return usable.Count > 0 ? usable : new List<FloorLevelExitType> (aircraft.FloorLevelExits);
	}

	/// <summary>
	/// The exit fewest rows away from the seat, one on the seat's side first when two are as near.
	/// </summary>
	static FloorLevelExitType NearestExit (List<FloorLevelExitType> exits, SeatType seat, AircraftDefinitionType aircraft) {
		SideType side = Array.IndexOf (aircraft.SeatColumns, seat.Column) < aircraft.SeatColumns.Length / 2 ? SideType.Left : SideType.Right;
		FloorLevelExitType nearest = null;
		int bestScore = int.MaxValue;
		foreach (FloorLevelExitType exit in exits) {
			int score = 2 * Math.Abs (exit.Row - seat.Row) + (exit.Side == side ? 0 : 1);
			if (score < bestScore) {
				bestScore = score;
				nearest = exit;
			}
		}
		return nearest;
	}

	static PersonBehaviorEventType BehaviorEvent (DateTime time, string name, string target) {
		return new PersonBehaviorEventType { TimeStamp = time, Behavior = new PersonBehaviorType { Name = name, Target = target } };
	}
}
