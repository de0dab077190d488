/*
 * Plays game sound effects indexed by SoundsEnum, so the sounds array order must match the enum.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {
	
	public static SoundController instance;
	
	public AudioSource audioSource;
	public AudioClip[] sounds;
	
	public bool isMute;
	
	void Awake()
	{
		instance = this;
	}
	
	void Start () 
	{
	}
	
	public void Off() { audioSource.mute = true; }
	public void On() { audioSource.mute = false; }
	
	public void PlaySound(SoundsEnum sound)
	{
		audioSource.PlayOneShot(sounds[(int)sound]);
	}

	/// <summary>
	/// Unlike PlaySound, this replaces the source's clip, so new speech cuts off the previous one.
	/// </summary>
	public void PlaySoundSpeach(SoundsEnum sound)
	{
		audioSource.clip = sounds[(int)sound];
		audioSource.Play();
	}
}
