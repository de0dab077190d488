/*
 * Plays in-game music from a clip array indexed by MusicEnum. Whenever nothing is playing and
 * music isn't muted, it picks a random track from indices 6 to 9.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
	
	public static MusicController instance;
	
	public AudioSource audioSource;
	public AudioClip[] music;
	public int prevSoundIndex = 0;
	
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
	
	public void PLay(MusicEnum m)
	{
		audioSource.loop = false;
		audioSource.clip = music[(int)m];
		audioSource.Play();
		
		prevSoundIndex = (int)m;
	}
	
	public void PLayLoop(MusicEnum m)
	{
		audioSource.loop = true;
		audioSource.clip = music[(int)m];
		audioSource.Play();
		
		prevSoundIndex = (int)m;
	}
	
	void Update()
	{
		if (!audioSource.isPlaying && !isMute)
		{
			// The upper bound is exclusive, so this gives 6..9. A repeat of the last track is
			// skipped and another draw happens on a later frame.
			int random = Random.Range(6, 10);

			if (random != prevSoundIndex)
			{
				audioSource.clip = music[random];
				audioSource.Play();
			}
			
			prevSoundIndex = random;
		}
		
		if (Input.GetKey (KeyCode.LeftControl) && Input.GetKeyDown (KeyCode.RightArrow))
		{
			// Ctrl+Right stops the clip, so the next frame starts another random track unless
			// muted.
			audioSource.Stop ();
		}
	}
}
