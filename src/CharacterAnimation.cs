/*
 * Drives a character's face and head on top of its Animation clips. Awake loads the current
 * character's sound prefab and attaches follow, rotation and repeating components to named face
 * objects. It counts the idle clips and starts a coroutine that waits for the "enter" clip before
 * setting canAnimate. From then on, LateUpdate feeds the held mouse position to the follow and
 * rotation components and returns to an idle clip whenever a repeating animation reports it
 * finished. The public Play methods share isPlayingReactionAnimation, so a tool's start and loop
 * clips are queued once until PlayIdleAnimation clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    /// <summary>
    /// Follow components created in Awake; LateUpdate updates each one, and the hair dryer and idle
    /// methods flip isInverted on those in the BlowDry group.
    /// </summary>
    private List<FollowAnimation> animations = new List<FollowAnimation>();
    private List<RotationAnimation> rotationAnimations = new List<RotationAnimation>();
    private List<RepeatingAnimation> repeatingAnimations = new List<RepeatingAnimation>();

    private Vector3 animationControlLeft;
    private Vector3 animationControlRight;
    /// <summary>
    /// Count of consecutive clips named idle1, idle2, and so on, found in Awake;
    /// PlayRandomIdleAnimation draws an index from 1 up to this value.
    /// </summary>
    private int numberOfIdleAnimations;
    /// <summary>
    /// Frame number when a new idle index was last accepted; starting at -200 puts -200 + 180 = -20
    /// below any frame count, so the first random pick is always accepted.
    /// </summary>
    private int lastIdleTime = -200;
    /// <summary>
    /// Set when a tool's reaction clips are queued and cleared by PlayIdleAnimation; while it is
    /// set, further tool calls only stop the repeating animations and queue no clips.
    /// </summary>
    private bool isPlayingReactionAnimation;

    private CharacterSounds characterSounds;
    /// <summary>
    /// False until the enter clip is nearly done; LateUpdate and every public Play method return
    /// early while it is false.
    /// </summary>
    private bool canAnimate;
    /// <summary>
    /// Decides whether tools play their start clip and sound, and whether PlayFaceAnimation runs at
    /// all; it is re-rolled on each finger down.
    /// </summary>
    private bool canPlayAnimations;

    private int lastIdleIndex;

    void Awake()
    {
        // The prefab path is built from the shared current character name, so each character needs
        // a matching "_Sounds" prefab in its Characters resources folder.
        string soundPrefabName = "Characters/" + SharedGameState.Instance.currentCharacterName + "_Sounds";
        GameObject clone = (GameObject)GameObject.Instantiate(Resources.Load(soundPrefabName));
        characterSounds = clone.GetComponent<CharacterSounds>();

        // Eye parts use the Always group, so the BlowDry inversion set by the hair dryer and
        // cleared by idle never touches them.
        AddFollowAnimation("l_eyeball", 0.4f, 0.02f, 0.8f, AnimationGroup.kAnimationGroupAlways);
        AddFollowAnimation("r_eyeball", 0.4f, 0.02f, 0.8f, AnimationGroup.kAnimationGroupAlways);

        AddFollowAnimation("face", 0.2f, 0.02f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        AddFollowAnimation("head", 0.2f, 0.03f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        AddFollowAnimation("r_eyebrow", 0.2f, 0.01f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);
        AddFollowAnimation("l_eyebrow", 0.2f, 0.01f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);

        AddRotationAnimation("head", 0.1f, 0.03f, 0.95f, AnimationGroup.kAnimationGroupBlowDry);

        // Blink runs on layer 5 at weight 0.5, is given the listed eye objects and does not
        // cross-fade to idle; reaction1 has no object list, runs on layer 0 and cross-fades to
        // idle.
        AddRepeatingAnimation(gameObject, new List<string> { "blink" }, new List<string> { "l_eyeball", "l_eyebrow", "l_over_eye", "l_under_eye", "r_eyeball", "r_eyebrow", "r_over_eye", "r_under_eye" }, 5, 0.5f, false, 1.5f, 0.6f);
        AddRepeatingAnimation(gameObject, new List<string> { "reaction1" }, new List<string> { }, 0, 0.5f, true, 10.0f, 0.8f);

        //Find Idle animation.
        for (int i = 1; i < 999; i++)
        {
            // Probes idle1, idle2 and so on until a clip is missing; with idle1 and idle2 present
            // and idle3 absent, the loop breaks at i = 3 and stores 2.
            string name = "idle" + i;
            bool exists = (GetComponent<Animation>()[name]);
            if (!exists)
            {
                this.numberOfIdleAnimations = i - 1;
                break;
            }
        }

        // The entry sounds start at once in Awake, while the animation logic stays disabled until
        // enableAnimations finishes.
        characterSounds.PlaySoundForAnimation("enter");
        SoundManager.SharedInstance.PlaySoundClip("Sounds/customer_enters");

        StartCoroutine(enableAnimations());
    }

    void OnDestroy()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
    }

    IEnumerator enableAnimations()
    {
        // Polls once per frame until the enter clip has reached 95 percent of its length.
        while (GetComponent<Animation>()["enter"].normalizedTime < 0.95f)
        {
            yield return new WaitForEndOfFrame();
        }

        // need this flag to be able to mess with the facial animations in the PlayItem and re-enable them
        PlayIdleAnimation(1, true);
        canAnimate = true;
        canPlayAnimations = true;
        // Subscribed only after enabling and removed in OnDestroy, so touches during the entrance
        // do not change canPlayAnimations.
        FingerGestures.OnFingerDown += OnFingerDown;
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Random.value lies in 0 to 1, so roughly 70 percent of finger-down events allow start
        // clips and face animations, and the rest suppress them until the next touch.
        canPlayAnimations = UnityEngine.Random.value > 0.3f;
    }

    private void AddRepeatingAnimation(GameObject target, List<string> animationNames, List<string> objectNames, int layer, float weight, bool crossFadeToIdle, float interval, float breakTime)
    {
        RepeatingAnimation repeatingAnimation = target.AddComponent<RepeatingAnimation>();
        repeatingAnimation.animationNames = animationNames;
        repeatingAnimation.objectNames = objectNames;
        repeatingAnimation.layer = layer;
        repeatingAnimation.weight = weight;
        repeatingAnimation.shouldCrossFadeToIdle = crossFadeToIdle;
        repeatingAnimation.normalizedBreakTime = breakTime;
        repeatingAnimation.interval = interval;

        // characterSounds is assigned only after Initialize has run; a component that fails
        // initialization stays attached but is not tracked, so LateUpdate and the stop loops never
        // reach it.
        repeatingAnimation.Initialize();
        repeatingAnimation.characterSounds = this.characterSounds;

        if (!repeatingAnimation.initializationOk)
            return;

        this.repeatingAnimations.Add(repeatingAnimation);
    }

    private void AddFollowAnimation(string gameObjectName, float responsiveness, float offsetFactor, float returnFactor, AnimationGroup animationGroup)
    {
        // A missing part only logs a warning, and that follow animation is skipped.
        GameObject animatedObject = GameObject.Find(gameObjectName);
        if (animatedObject == null)
        {
            Debug.LogWarning("could not find: " + gameObjectName);
            return;
        }

        FollowAnimation followAnimation = animatedObject.AddComponent<FollowAnimation>();
        followAnimation.responsiveness = responsiveness;
        followAnimation.offsetFactor = offsetFactor;
        followAnimation.returnFactor = returnFactor;
        // The part's local position at setup time is captured once here as its basePosition.
        followAnimation.basePosition = animatedObject.transform.localPosition;
        followAnimation.animationGroup = animationGroup;
        this.animations.Add(followAnimation);
    }

    private void AddRotationAnimation(string gameObjectName, float responsiveness, float offsetFactor, float returnFactor, AnimationGroup animationGroup)
    {
        GameObject animatedObject = GameObject.Find(gameObjectName);
        if (animatedObject == null)
        {
            Debug.LogWarning("could not find: " + gameObjectName);
            return;
        }

        RotationAnimation rotationAnimation = animatedObject.AddComponent<RotationAnimation>();
        rotationAnimation.responsiveness = responsiveness;
        rotationAnimation.offsetFactor = offsetFactor;
        rotationAnimation.returnFactor = returnFactor;
        rotationAnimation.baseRotation = animatedObject.transform.rotation.z;
        rotationAnimation.animationGroup = animationGroup;
        this.rotationAnimations.Add(rotationAnimation);
    }

    void LateUpdate()
    {
        if (!canAnimate)
            return;

        bool mousePressed = false;
        Vector3 mousePos = Vector3.zero;

        // While the left button is not held, mousePos stays Vector3.zero and mousePressed false,
        // and the follow components are still updated with those values.
        if (Input.GetMouseButton(0))
        {
            mousePressed = true;
            mousePos = GetMousePosition();
        }

        float dt = Time.smoothDeltaTime;

        // Repeating animations are checked every frame before the delta-time checks, so a finished
        // blink or reaction returns to idle even on frames where the follow updates are skipped.
        foreach (var repeatingAnimation in this.repeatingAnimations)
        {
            bool animationDidFinish = repeatingAnimation.checkAnimationDidFinish(dt);
            if (animationDidFinish)
            {
                PlayIdleAnimation();
            }
        }

        // Follow updates are skipped on frames whose smoothed delta exceeds 0.1 seconds (below 10
        // frames per second) or is under 0.001, which keeps very large or near-zero steps out of
        // the follow math.
        if (dt > 0.1f)
        {
            //only update animations every 1/10 seconds;
            return;
        }

        if (dt < 0.001f)
        {
            return;
        }

        foreach (var animation in this.animations)
        {
            animation.follow(mousePos, mousePressed, dt);
        }

        foreach (var rotationAnimation in this.rotationAnimations)
        {
            rotationAnimation.follow(mousePos, mousePressed, dt);
        }
    }

    public void PlayHairDryerAnimation()
    {
        // Inversion of the BlowDry group is applied even when the character has no blowdry clip,
        // and it stays until PlayIdleAnimation clears it.
        if (!canAnimate)
            return;

        foreach (var repeatingAnimation in this.repeatingAnimations)
        {
            repeatingAnimation.stopAnimation();   
        }

        foreach (var animation in this.animations)
        {
            if (animation.animationGroup == AnimationGroup.kAnimationGroupBlowDry)
                animation.isInverted = true;
        }

        foreach (var rotationAnimation in this.rotationAnimations)
        {
            if (rotationAnimation.animationGroup == AnimationGroup.kAnimationGroupBlowDry)
                rotationAnimation.isInverted = true;
        }

        if (GetComponent<Animation>()["blowdry"] == null)
            return;

        // The blowdry clip runs at double speed and cross-fades in over 0.5 seconds without
        // queueing, fading out other clips on its layer.
        GetComponent<Animation>()["blowdry"].speed = 2;
        GetComponent<Animation>().CrossFade("blowdry", 0.5f);
    }

    public void PlayRazorAnimation()
    {
        if (!canAnimate)
            return;

        // The start clip and its sound play only when canPlayAnimations allows; the razor loop is
        // queued behind the start clip, or behind whatever is currently playing when there is
        // none.
        if (!isPlayingReactionAnimation)
        {
            if (canPlayAnimations)
            {
                characterSounds.PlaySoundForAnimation("razor_start");
                GetComponent<Animation>().CrossFadeQueued("razor_start", 0.3f, QueueMode.CompleteOthers);
            }

            GetComponent<Animation>().CrossFadeQueued("razor", 0.2f);
            isPlayingReactionAnimation = true;
        }

        foreach (var repeatingAnimation in this.repeatingAnimations)
        {
            repeatingAnimation.stopAnimation();
        }
    }

    public void PlayFaceSprayAnimation()
    {
        if (!canAnimate)
            return;

        // Same pattern as the razor, except that without a start clip the loop is queued with
        // CompleteOthers and no sound plays.
        if (!isPlayingReactionAnimation)
        {
            if (canPlayAnimations)
            {
                GetComponent<Animation>().CrossFadeQueued("face_spray_start", 0.3f, QueueMode.CompleteOthers);
                GetComponent<Animation>().CrossFadeQueued("face_spray", 0.2f);   
                characterSounds.PlaySoundForAnimation("face_spray_start");
            }
            else
            {
                GetComponent<Animation>().CrossFadeQueued("face_spray", 0.2f, QueueMode.CompleteOthers);
            }

            isPlayingReactionAnimation = true;
        }

        foreach (var repeatingAnimation in this.repeatingAnimations)
        {
            repeatingAnimation.stopAnimation();
        }
    }

    public void PlayShowerAnimation() 
    {
        if (!canAnimate)
            return;

        // Follows the razor pattern with the shower clips and sound.
        if(!isPlayingReactionAnimation) {
            if(canPlayAnimations) {
                GetComponent<Animation>().CrossFadeQueued("shower_start", 0.3f, QueueMode.CompleteOthers);
                characterSounds.PlaySoundForAnimation("shower_start");
            }

            GetComponent<Animation>().CrossFadeQueued("shower", 0.2f);
            isPlayingReactionAnimation = true;
        }
        
        foreach(var repeatingAnimation in this.repeatingAnimations) {
            repeatingAnimation.stopAnimation();
        }
    }

    public void PlayFaceAnimation() 
    {
        if (!canAnimate || !canPlayAnimations)
            return;

        // Jumps to a random point of the photo_faces clip and freezes it there at speed 0, holding
        // one random expression until PlayIdleAnimation stops it.
        if (GetComponent<Animation>()["photo_faces"] != null) 
        {
            GetComponent<Animation>().Play("photo_faces");
            GetComponent<Animation>()["photo_faces"].normalizedTime = UnityEngine.Random.value;
            GetComponent<Animation>()["photo_faces"].speed = 0;        
        }
    }

    public void PlayStyleAnimation() {
        if (!canAnimate)
            return;

        // Follows the razor pattern with the style clips and sound.
        if (!isPlayingReactionAnimation)
        {
            if (canPlayAnimations)
            {
                GetComponent<Animation>().CrossFadeQueued("style_start", 0.3f, QueueMode.CompleteOthers);
                characterSounds.PlaySoundForAnimation("style_start");
            }

            GetComponent<Animation>().CrossFadeQueued("style", 0.2f);
            isPlayingReactionAnimation = true;
        }

        foreach (var repeatingAnimation in this.repeatingAnimations)
        {
            repeatingAnimation.stopAnimation();
        }
    }

    public void PlayIdleAnimation()
    {
        // Undoes what the tool methods set up: stops repeating animations, clears the BlowDry
        // inversion, queues a random idle and clears isPlayingReactionAnimation so the next tool
        // queues its clips again.
        if (!canAnimate)
            return;

        // the photo face holds still at speed zero and would never let the queued idle start
        GetComponent<Animation>().Stop("photo_faces");

        foreach (var repeatingAnimation in this.repeatingAnimations)
        {
            repeatingAnimation.stopAnimation();
        }

        foreach (var animation in this.animations)
        {
            if (animation.animationGroup == AnimationGroup.kAnimationGroupBlowDry)
                animation.isInverted = false;
        }

        foreach (var rotationAnimation in this.rotationAnimations)
        {
            if (rotationAnimation.animationGroup == AnimationGroup.kAnimationGroupBlowDry)
                rotationAnimation.isInverted = false;
        }

        PlayRandomIdleAnimation();
        isPlayingReactionAnimation = false;
    }

    private void PlayIdleAnimation(int idleIndex, bool queueAnimation)
    {
        // The idle clip is queued with CompleteOthers and an 0.8 second fade, so it starts only
        // after the current clips finish.
        string animationName = "idle" + idleIndex;
        // just crossfade/play the animation. leave existing animations alone!
        GetComponent<Animation>().CrossFadeQueued(animationName, 0.8f, QueueMode.CompleteOthers);
    }

    private void PlayRandomIdleAnimation()
    {
        // The integer overload of Range excludes its upper bound, so with 3 idle clips this yields
        // 1, 2 or 3.
        int random = UnityEngine.Random.Range(1, this.numberOfIdleAnimations + 1);

        // A different idle is accepted only after 180 frames since the last accepted change. For
        // example, if a change was accepted at frame 1000, a pick of 2 after idle1 at frame 1100
        // still plays idle1. At frame 1200 the pick is accepted and lastIdleTime becomes 1200.
        if (random != lastIdleIndex && Time.frameCount < lastIdleTime + 180)
        {
            random = lastIdleIndex;
        } 
        else
        {
            lastIdleTime = Time.frameCount;
        }

        lastIdleIndex = random;
        PlayIdleAnimation(random, false);
    }

    private Vector3 GetMousePosition()
    {
        // The main camera's own z position is passed as the depth for the conversion.
        return Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z));
    }
}
