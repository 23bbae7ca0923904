using UnityEngine;

/// <summary>
/// A crew member's behaviour that calls out to the passengers: the call's clip repeats, with its
/// subtitle shown each time round, until it is stopped or the behaviour ends.
/// </summary>
public abstract class CrewCallBehavior : MelmevelBehavior {

	AudioSource voice;
	string clipPath = string.Empty;
	string subtitle;
	float sinceSubtitle;

	void Awake () {
		voice = gameObject.AddComponent<AudioSource> ();
		voice.loop = true;
	}

	/// <summary>
	/// Starts calling the clip at this Resources path, or stops calling when the path is empty.
	/// A call that is already going on goes on.
	/// </summary>
	protected void Call (string path, string subtitle) {
		if (path == clipPath)
			return;
		clipPath = path;
		this.subtitle = subtitle;
		voice.Stop ();
		if (path == string.Empty)
			return;
		voice.clip = Resources.Load<AudioClip> (path);
		voice.Play ();
		ShowSubtitle ();
	}

	void Update () {
		if (clipPath == string.Empty)
			return;
		sinceSubtitle += Time.deltaTime;
		if (sinceSubtitle >= voice.clip.length)
			ShowSubtitle ();
	}

	void ShowSubtitle () {
		sinceSubtitle = 0f;
		if (subtitle != string.Empty && SubtitleManager.subtitleManagerInstance)
			SubtitleManager.subtitleManagerInstance.StartNewSubtitle (subtitle);
	}

	public override void SafelyDestroy () {
		Destroy (voice);
		base.SafelyDestroy ();
	}
}
