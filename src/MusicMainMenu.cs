/*
 * Plays menu music by enum, using each MusicEnum value as an index into the music array, so the
 * array order must match the enum order.
 */
using UnityEngine;

public class MusicMainMenu : MonoBehaviour {
	
	public static MusicMainMenu instance;
	
	public AudioSource audioSource;
	public AudioClip[] music;
	
	public enum MusicEnum 
	{ 
		Title, 
		ChosenDestiny, 
		CyrilsCouncil, 
		AmmonsAdvice, 
		RadnorsScheme, 
		EvasiveAction 
	};
	
	void Awake()
	{
		instance = this;
	}
	
	void Start () {
	}
	
	public void PlayMusic(MusicEnum m)
	{
		audioSource.clip = music[(int)m];
		audioSource.Play();
	}
	
	public void Stop()
	{
		audioSource.Stop();
	}
}
