/*
 * Wraps a tk2d sprite animator as a reusable one-shot effect. Play activates the object, sets
 * isUsing and starts the clip. The completion handler hooked in Start clears isUsing and
 * deactivates the object, so AnimationPool can hand it out again.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

	public GameObject go_this;
	public Transform tr_trans;
    public tk2dSpriteAnimator animation;
    public bool isLoop;
    public bool isUsing;
    public float spriteDepth = -7;
    
	// Use this for initialization
	void Start () {
        animation.AnimationCompleted = AnimationCompletedDelegate;
	}
	
    public void GoToPosition(Vector3 position)
    {
        // Keeps x and y but always forces z to spriteDepth, -7 by default.
        tr_trans.position = new Vector3(position.x, position.y, spriteDepth);
    }

    void AnimationCompletedDelegate(tk2dSpriteAnimator animation, tk2dSpriteAnimationClip clip)
    {
        isUsing = false;
        go_this.SetActive(false);
    }
    
    public void Play()
    {
        isUsing = true;
        go_this.SetActive(true);
        animation.Play();
    }

    public void Play(Vector3 position)
    {

        GoToPosition(position);
        Play();
    }
}
