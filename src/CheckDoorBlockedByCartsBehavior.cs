using UnityEngine;
using Schemas;

/// <summary>
/// A passenger who reaches an exit checks whether service carts block it.
/// </summary>
public class CheckDoorBlockedByCartsBehavior : MelmevelBehavior {

	/// <summary>Keeps the passenger silent and on the same target, e.g. during a game-over scene.</summary>
	public bool noPlay;

	/// <summary>
	/// At an exit the carts block, the passenger calls out his cue and heads the same way for the
	/// nearest exit they leave free.
	/// </summary>
	public void Check (string exit) {
		if (noPlay || !GameObject.Find (exit).GetComponent<Door> ().isBlockedByCarts) {
			return;
		}
		AudioSource voice = GetComponent<AudioSource> ();
		voice.clip = Resources.Load<AudioClip> ("Sounds/EvacGameSounds/LV6/" + SimulationManager.simulationManagerInstance.subtitleLanguage + "/NP_Carts");
		voice.Play ();
		Door nearest = null;
		foreach (Door door in FindObjectsOfType<Door> ()) {
			if (!door.isBlockedByCarts && (nearest == null || Utils.FloorDistance (door.transform.position, transform.position) < Utils.FloorDistance (nearest.transform.position, transform.position))) {
				nearest = door;
			}
		}
		Person person = GetComponent<Person> ();
		person.SetTrackBehavior (new PersonBehaviorType { Name = person.mainBehavior.behaviorName, Target = nearest.name });
	}
}
