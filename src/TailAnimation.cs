/*
 * Shows and plays a tk2d animation, or stops it and hides its GameObject; Play activates the
 * object before starting the clip.
 */
using UnityEngine;

public class TailAnimation : MonoBehaviour 
{
    #region Fields
    public GameObject go_animation;
    public tk2dSpriteAnimator _animation;
    #endregion

    #region Methods
    // Use this for initialization
    void Start () 
    {
    	
    }


    public void Play()
    {
        go_animation.SetActive(true);

        _animation.Play();
    }

    public void Stop()
    {
        go_animation.SetActive(false);

        _animation.Stop();
    }
    #endregion
}
