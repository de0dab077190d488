using UnityEngine;

/// <summary>
/// A special version of tk2dSpriteAnimator which updates using tk2dUITime.deltaTime
/// </summary>
[AddComponentMenu("2D Toolkit/UI/Core/tk2dUISpriteAnimator")]
public class tk2dUISpriteAnimator : tk2dSpriteAnimator
{
    public override void LateUpdate()
    {
         // Uses the unscaled UI delta, so the animation keeps playing while timeScale is zero.
         UpdateAnimation( tk2dUITime.deltaTime );
    }
}
