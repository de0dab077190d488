/*
 * Plays menu sounds through one AudioSource with PlayOneShot, so several sounds can overlap.
 */
using UnityEngine;

public class SoundMainMenu : MonoBehaviour {
	
	public static SoundMainMenu instance;
	
	public AudioSource audioSource;
	public AudioClip menuSelect;
	public AudioClip positiveSelect;
	public AudioClip invalidSelect;
	public AudioClip scream;	
	
	void Awake()
	{
		instance = this;
    }
	
	void Start () {
	}
	
	public void PlayMenuSelect() { audioSource.PlayOneShot(menuSelect); }
	public void PlayPositiveSelect() { audioSource.PlayOneShot(positiveSelect); }
	public void PlayInvalidSelect() { audioSource.PlayOneShot(invalidSelect); }
	public void PlayScream() { audioSource.PlayOneShot(scream); }
	public void PlayRandomInvalidSelect() 
    {
        // Range(0,4) yields 0 to 3. Values 2 and 3 play the invalid sound and 0 and 1 play the
        // scream, so each plays half the time.
        if (Random.Range(0, 4) >= 2)
        {
            PlayInvalidSelect();
        }
        else
        {
		    PlayScream();
        }
    }
}
