/*
 * Plays one-shot sounds through the sibling AudioSource: its own clip, either now or after a
 * delay, or an entry of audioClips picked by index. Indexes outside the array are ignored.
 */
using UnityEngine;
using System.Collections;

public class PlayEffect : MonoBehaviour
{
	private AudioSource audioSource;

	public AudioClip[] audioClips;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	public void Play()
	{
		audioSource.PlayOneShot(audioSource.clip);
	}

	public void PlayVectorClips(int i)
	{
		if (i >= 0 && i < audioClips.Length)
		{
			audioSource.PlayOneShot(audioClips[i]);
		}
	}

	public void PlayDelayed(float delay)
	{
		StartCoroutine(PlayDelayedAnim(delay));
	}

	private IEnumerator PlayDelayedAnim(float delay)
	{
		yield return new WaitForSeconds(delay);
		audioSource.PlayOneShot(audioSource.clip);
	}
}
