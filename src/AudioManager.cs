/*
 * Caches the AudioSource on this object in Awake; PlaySoundeffect plays soundsEffects[idClip] with
 * PlayOneShot, so sounds can overlap.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private AudioSource audioSource;
	public AudioClip[] soundsEffects;
	public AudioClip[] musics;

	// Use this for initialization
	void Awake () 
	{
		audioSource = GetComponent<AudioSource> ();
	}

	public void PlaySoundeffect(int idClip) 
	{
		audioSource.PlayOneShot (soundsEffects [idClip]);
	}
}
