/*
 * Picks the fraction's sphere clip on a tk2d animator and plays it; Barracks calls
 * SetSphereByFracrion and then Play in its Start.
 */
using UnityEngine;

public class SphereAnimation : MonoBehaviour 
{
    #region Fields
    public tk2dSpriteAnimator _animation;
    #endregion

    #region Methods
    // Use this for initialization
	void Start () 
    {
	
	}

    /// <summary>
    /// Only DefaultClipId changes, so nothing shows until Play starts the default clip; an unknown
    /// fraction logs a warning and keeps the previous clip.
    /// </summary>
    public void SetSphereByFracrion(World.FractionsEnum fraction)
    {
        switch(fraction)
        {
            case World.FractionsEnum.Atreides:

                _animation.DefaultClipId = _animation.GetClipIdByName("Blue Sphere");

                break;

            case World.FractionsEnum.Harkonnen:

                _animation.DefaultClipId = _animation.GetClipIdByName("Red Sphere");


                break;

            case World.FractionsEnum.Ordos:

                _animation.DefaultClipId = _animation.GetClipIdByName("Green Sphere");

                break;

            case World.FractionsEnum.Emperor:

                _animation.DefaultClipId = _animation.GetClipIdByName("Emperor Sphere");

                break;


            default:
                Debug.LogWarning("[SphereAnimation] Uncknown fraction: " + fraction);
                break;
        }
    }
    
    public void Play()
    {
        _animation.Play();
    }
    #endregion
}
