using System;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// Translates a generated scenario into the emergency scenario the simulation plays. It starts a
/// few seconds before the aircraft comes to rest (the impact), every passenger seated and belted,
/// the user among them. After a short reaction each passenger unfastens the belt and leaves by the
/// usable exit nearest their seat, while an attendant at each door manages the flow through it
/// or, if it cannot be used, blocks it. Exits in a broken-off part, and the overwing exits beside
/// a broken wing or a burning wing or engine, cannot be used. A burning part fills the cabin with
/// smoke and then with fire; on water the cabin floods. Placeholders of the scene named in the
/// tracks: "CrewSeat" + exit, "SmokePlace" + part and "FirePlace" + part.
/// </summary>
public static class ElevgenUtils {

	static readonly DateTime startTime = new DateTime (2015, 1, 1, 15, 0, 0);

	/// <summary>
	/// Seconds from the start to the impact, while the aircraft settles.
	/// </summary>
	const double approachSeconds = 5.0;

	/// <summary>
	/// Seconds after the impact when the smoke of a burning part comes into the cabin, when it has
	/// filled it and when the fire has reached across it.
	/// </summary>
	const double smokeDelaySeconds = 5.0, smokeSeconds = 60.0, fireSeconds = 90.0;

	/// <summary>
	/// Seconds a passenger takes to unfasten the seat belt.
	/// </summary>
	const double unfastenSeconds = 2.0;

	/// <summary>
	/// Rows around the user's whose passengers are detailed models.
	/// </summary>
	const int highQualityRows = 2;

	const float childShare = 0.1f;

	static DateTime Impact { get { return startTime.AddSeconds (approachSeconds); } }

	/// <summary>
	/// Fills dst with everything the scene builds before the terrain is loaded: the flight phases
	/// and place, passengers, crew, doors, slides, water, smoke and fire. The event and target lists
	/// of the editor have no track in the emergency scenario and are not used.
	/// </summary>
	public static void PreTerrainScenarioTranslation (ElevgenScenarioType src, EmergencyScenarioType dst, Airplane plane, List<string> interestingEvents, List<string> inFlightPermanentTargets, List<string> evacuationPermanentTargets) {
		ElevgenInitialDataType initialData = src.ElevgenInitialData;
		AircraftDefinitionType aircraft = plane.aircraftDefinitionType;
		List<FloorLevelExitType> usableExits = UsableExits (src, aircraft);

		dst.StaticData = new StaticDataType { MandatoryData = new MandatoryDataType { PassengerNumber = initialData.ElevgenPassengerNumber } };
		dst.DynamicData = new DynamicDataType ();
		dst.DynamicData.SettingTracks = new SettingTracksType {
			FlightPhaseTrack = new FlightPhaseTrackType { FlightPhaseEvent = new FlightPhaseEventType[] {
				new FlightPhaseEventType { TimeStamp = startTime, FlightPhase = FlightPhaseType.Landing },
				new FlightPhaseEventType { TimeStamp = Impact, FlightPhase = FlightPhaseType.PostImpact }
			} },
			PlaceTrack = new PlaceTrackType { PlaceEvent = new PlaceEventType[] { new PlaceEventType { Place = initialData.ElevgenPlace } } }
		};
		dst.DynamicData.PassengersTracks = Passengers (initialData, aircraft, usableExits);

		List<CrewTrackType> crew = new List<CrewTrackType> ();
		List<DoorStatusTrackType> doors = new List<DoorStatusTrackType> ();
		List<SlideStatusTrackType> slides = new List<SlideStatusTrackType> ();
		foreach (FloorLevelExitType exit in aircraft.FloorLevelExits) {
			bool usable = usableExits.Contains (exit);
			if (!exit.IsOnWings) {
				crew.Add (new CrewTrackType {
					Tag = new string[] { "Flight Assistant " + exit.Name },
					Gender = RandomGender (),
					InitialPosition = Placeholder ("CrewSeat" + exit.Name),
					PersonBehaviorEvent = new PersonBehaviorEventType[] { BehaviorEvent (Impact.AddSeconds (1.0), usable ? "EvacGameManageFlowOnExit" : "BlockExit", exit.Name) }
				});
			}
			// Only the exits that cannot be used change: the damage makes them so at the impact.
			doors.Add (new DoorStatusTrackType { ExitName = exit.Name, DoorStatusEvent = usable ? new DoorStatusEventType[0] : new DoorStatusEventType[] { new DoorStatusEventType { TimeStamp = Impact, Openable = false } } });
			slides.Add (new SlideStatusTrackType { ExitName = exit.Name, SlideStatusEvent = new SlideStatusEventType[] { new SlideStatusEventType { TimeStamp = Impact, Deployable = usable } } });
		}
		dst.DynamicData.CrewTracks = crew.ToArray ();
		dst.DynamicData.AircraftTracks = new AircraftTracksType { DoorStatusTrack = doors.ToArray (), SlideStatusTrack = slides.ToArray () };

		if (initialData.ElevgenPlace == PlaceType.River) {
			dst.DynamicData.AircraftTracks.WaterTrack = new WaterTrackType[] { new WaterTrackType { WaterKind = WaterKindType.Cabin, WaterEvent = new WaterEventType[] { new WaterEventType { TimeStamp = Impact } } } };
		}

		List<SmokeTrackType> smoke = new List<SmokeTrackType> ();
		List<FireTrackType> fire = new List<FireTrackType> ();
		foreach (ElevgenAircraftDamageSetType damage in src.ElevgenAircraftDamageSet) {
			if (damage.ElevgenIsOnFire) {
				PositionType cabin = Placeholder ("SmokePlace" + damage.ElevgenAircraftComponent);
				PositionType outside = Placeholder ("FirePlace" + damage.ElevgenAircraftComponent);
				smoke.Add (new SmokeTrackType { SmokeKind = SmokeKindType.Cabin, SmokeEvent = new SmokeEventType[] {
					new SmokeEventType { TimeStamp = Impact.AddSeconds (smokeDelaySeconds), Density = 0.3, Size = Size (4, 2.5, 1), Position = cabin },
					new SmokeEventType { TimeStamp = Impact.AddSeconds (smokeSeconds), Density = 1.0, Size = Size (4, 2.5, 30), Position = cabin }
				} });
				fire.Add (new FireTrackType { FireEvent = new FireEventType[] {
					new FireEventType { TimeStamp = Impact, Size = Size (3, 3, 3), Position = outside },
					new FireEventType { TimeStamp = Impact.AddSeconds (fireSeconds), Size = Size (16, 5, 30), Position = outside }
				} });
			}
		}
		dst.DynamicData.AircraftTracks.SmokeTrack = smoke.ToArray ();
		dst.DynamicData.AircraftTracks.FireTrack = fire.ToArray ();
	}

	/// <summary>
	/// Completes dst once the terrain is loaded and the damage applied: the attendants' calls from
	/// their placeholders, which a broken-off part has taken with it.
	/// </summary>
	public static void PostTerrainScenarioTranslation (ElevgenScenarioType src, EmergencyScenarioType dst, Airplane plane) {
		List<FloorLevelExitType> usableExits = UsableExits (src, plane.aircraftDefinitionType);
		List<AudioTrackType> audio = new List<AudioTrackType> ();
		foreach (FloorLevelExitType exit in plane.aircraftDefinitionType.FloorLevelExits) {
			if (!exit.IsOnWings) {
				AudioEventType call = usableExits.Contains (exit)
					? new AudioEventType { ResourceName = "EvacGameSounds/Shared/English/FA_Evacuate", Subtitle = "Release seat belts! Leave everything! Come this way!", ItalianSubtitle = "Slacciate le cinture! Lasciate tutto! Venite da questa parte!" }
					: new AudioEventType { ResourceName = "EvacGameSounds/Shared/English/FA_ExitBlocked", Subtitle = "This exit is blocked! Go to another exit!", ItalianSubtitle = "Questa uscita è bloccata! Andate verso un'altra uscita!" };
				call.TimeStamp = Impact.AddSeconds (1.0);
				call.Loop = true;
				call.Volume = 1.0;
				audio.Add (new AudioTrackType { Source = Placeholder ("CrewSeat" + exit.Name), AudioEvent = new AudioEventType[] { call } });
			}
		}
		dst.DynamicData.AudioTracks = audio.ToArray ();
	}

	/// <summary>
	/// The user first, in the seat chosen; the others spread evenly over the remaining seats in row
	/// order, each with a random gender and age, detailed near the user, who a few seconds after the
	/// impact unfasten the seat belt and leave by the usable exit nearest their seat.
	/// </summary>
	static PassengerTrackType[] Passengers (ElevgenInitialDataType initialData, AircraftDefinitionType aircraft, List<FloorLevelExitType> usableExits) {
		SeatType userSeat = initialData.ElevgenUserSeat;
		List<SeatType> freeSeats = new List<SeatType> ();
		for (int row = 1; row <= aircraft.SeatRows; row++) {
			foreach (SeatColumnType column in aircraft.SeatColumns) {
				if (row != userSeat.Row || column != userSeat.Column) {
					freeSeats.Add (new SeatType { Row = row, Column = column });
				}
			}
		}
		int others = initialData.ElevgenPassengerNumber - 1;
		PassengerTrackType[] passengers = new PassengerTrackType[initialData.ElevgenPassengerNumber];
		passengers[0] = new PassengerTrackType { Tag = new string[] { "User" }, Quality = QualityType.High, Gender = GenderType.Male, AgeRange = AgeRangeType.Adult, InitialSeat = userSeat, PersonBehaviorEvent = new PersonBehaviorEventType[0] };
		for (int i = 0; i < others; i++) {
			SeatType seat = freeSeats[i * freeSeats.Count / others];
			DateTime reaction = Impact.AddSeconds (UnityEngine.Random.Range (1f, 5f));
			passengers[i + 1] = new PassengerTrackType {
				Quality = Math.Abs (seat.Row - userSeat.Row) <= highQualityRows ? QualityType.High : QualityType.Low,
				Gender = RandomGender (),
				AgeRange = UnityEngine.Random.Range (0f, 1f) < childShare ? AgeRangeType.Child : AgeRangeType.Adult,
				InitialSeat = seat,
				PersonBehaviorEvent = new PersonBehaviorEventType[] {
					BehaviorEvent (reaction, "UnfastenSeatBelt", null),
					BehaviorEvent (reaction.AddSeconds (unfastenSeconds), "ExitPlane", NearestExit (usableExits, seat, aircraft).Name)
				}
			};
		}
		return passengers;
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

	static GenderType RandomGender () {
		return UnityEngine.Random.Range (0, 2) == 0 ? GenderType.Male : GenderType.Female;
	}

	static PlaceholderPositionType Placeholder (string name) {
		return new PlaceholderPositionType { PlaceholderName = name };
	}

	static SizeType Size (double x, double y, double z) {
		return new SizeType { X = x, Y = y, Z = z };
	}

	static PersonBehaviorEventType BehaviorEvent (DateTime time, string name, string target) {
		return new PersonBehaviorEventType { TimeStamp = time, Behavior = new PersonBehaviorType { Name = name, Target = target } };
	}
}
