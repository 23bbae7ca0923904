using System.Collections;
using UnityEngine;

/// <summary>
/// Leaves the wing by the slide of the exit the user came out by, target: to the top of the
/// exit's Slide, then down it to its SlideEnd on the ground.
/// </summary>
public class JumpAndSlideBehavior : UserScriptedBehavior {

	protected override IEnumerator Play () {
		Transform slide = GameObject.Find (target).transform.Find ("Slide");
		yield return StartCoroutine (GlideTo (slide, 0.5f));
		yield return StartCoroutine (GlideTo (slide.Find ("SlideEnd"), 2f));
	}
}
