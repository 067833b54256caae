/*
 * Animates the shop's own transform and canvas for its opening, closing and purchase transitions
 * with iTween. The rest position and scale are captured in Start and restored before each
 * transition. Appearing grows and moves the object from 10% scale at the bottom-centre screen
 * point of the main camera, and disappearing shrinks and moves it there. A state field admits one
 * transition at a time, and the single stored completion runs from OnAnimationCompletion when the
 * scale tween ends.
 */
using UnityEngine;

public class ShopAnimations : MonoBehaviour
{
    /// <summary>
    /// Shared tween settings; the Scale, FadeAlpha and Move names are built by prefixing
    /// Transition.
    /// </summary>
    public struct Animation
    {
        public struct Scale
        {
            public static string Name = Animation.Name + "Scale";
            public static Vector3 Value = Vector3.one * 0.10f;
        }

        public struct FadeAlpha
        {
            public static string Name = Animation.Name + "Alpha";
            public static float Value = 0.10f;
        }

        public struct Move
        {
            public static string Name = Animation.Name + "Move";
            public static Vector3 Value = Vector3.zero;
        }

        public static string Name = "Transition";
        public static float Duration = 0.25f;
        public static float ParticlesDuration = 3f;
        public static string EasingIn = "easeInQuart";
        public static string EasingOut = "easeOutQuart";
    }

    /// <summary>
    /// Idle lets a transition start; Animating lasts until OnAnimationCompletion resets it.
    /// </summary>
    [System.FlagsAttribute]
    private enum AnimationState
    {
        Idle = 0,
        Animating = 1 << 0
    }

    private Vector3 originalPosition;
    private Vector3 originalScale;

    private AnimationState state;
    private System.Action completion;
    private ParticleSystem particles;

    void Start()
    {
        originalPosition = gameObject.transform.localPosition;
        originalScale = gameObject.transform.localScale;
    }

    public void StartAppearAnimation(float duration = float.NaN, System.Action completionAction = null)
    {
        // When AssertAndChangeState rejects the move from Idle, the method returns without storing
        // completionAction.
        if (!State.AssertAndChangeState(ref state, AnimationState.Idle, AnimationState.Animating))
        {
            return;
        }

        completion = completionAction;

        // A NaN duration, the default, selects Animation.Duration of 0.25 s.
        float usingDuration = float.IsNaN(duration) ? Animation.Duration : duration;

        Vector3 startPosition = GetAnimationOriginPosition();

        // Resetting to the rest pose makes ScaleFrom and MoveFrom end exactly at the original
        // scale and position.
        RestorePositionAndScale();

        // Only the scale tween names oncomplete, so the completion fires once, when scaling ends.
        iTween.ScaleFrom(gameObject, iTween.Hash(
            "scale", Animation.Scale.Value,
            "islocal", true,
            "time", usingDuration,
            "name", Animation.Scale.Name,
            "easetype", Animation.EasingOut,
            "oncomplete", "OnAnimationCompletion",
            "oncompletetarget", gameObject));
        iTween.MoveFrom(gameObject, iTween.Hash(
            "position", startPosition,
            "islocal", true,
            "time", usingDuration,
            "name", Animation.Move.Name,
            "easetype", Animation.EasingOut));

        this.CanvasFadeIn(usingDuration);
    }

    public void StartDisappearAnimation(float duration = float.NaN, System.Action completionAction = null)
    {
        if (!State.AssertAndChangeState(ref state, AnimationState.Idle, AnimationState.Animating))
        {
            return;
        }

        completion = completionAction;

        float usingDuration = float.IsNaN(duration) ? Animation.Duration : duration;

        Vector3 startPosition = GetAnimationOriginPosition();

        RestorePositionAndScale();

        iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", Animation.Scale.Value,
            "islocal", true,
            "time", usingDuration,
            "name", Animation.Scale.Name,
            "easetype", Animation.EasingIn,
            "oncomplete", "OnAnimationCompletion",
            "oncompletetarget", gameObject));
        iTween.MoveTo(gameObject, iTween.Hash(
            "position", startPosition,
            "islocal", true,
            "time", usingDuration,
            "name", Animation.Move.Name,
            "easetype", Animation.EasingIn));
        this.CanvasFadeOut(usingDuration);
    }

    /// <summary>
    /// Runs the disappear transition with the caller's completion, plus glitter particles and a
    /// white fullscreen flash. With the default 0.25 s, the fade-in lasts 0.025 s, the fade-out 2.5
    /// s, and the particles start after max(0.025, 0.25 - 3) = 0.025 s.
    /// </summary>
    public void StartPurchaseAnimation(float duration = float.NaN, System.Action completion = null)
    {
        float usingDuration = float.IsNaN(duration) ? Animation.Duration : duration;
        float fadeInDuration = 0.1f * usingDuration;
        float fadeOutDuration = 10.0f * usingDuration;

        float particlesStartDelay = Mathf.Max(fadeInDuration, usingDuration - Animation.ParticlesDuration);

        StartDisappearAnimation(duration:usingDuration, completionAction:completion);

        this.WaitForSecondsAndRun(particlesStartDelay, () => { this.StartParticles("Shop/PurchaseGlitter"); });
        this.FullscreenFadeOutIn(fadeInDuration, fadeOutDuration, Color.white);
    }

    /// <summary>
    /// Called by iTween through the oncomplete name; Animating is cleared before the completion
    /// runs, so the completion may start another transition.
    /// </summary>
    private void OnAnimationCompletion()
    {
        state = AnimationState.Idle;

        if (completion != null)
        {
            completion();
        }
    }

    private void RestorePositionAndScale()
    {
        gameObject.transform.localScale = originalScale;
        gameObject.transform.localPosition = originalPosition;
    }

    private Vector3 GetAnimationOriginPosition()
    {
        var camera = Camera.main; 

        if (camera != null)
        {
            return camera.ViewportToScreenPoint(new Vector3(0.5f, 0, 0));
        }

        // Used when there is no main camera.
        return Animation.Move.Value;
    }
}
