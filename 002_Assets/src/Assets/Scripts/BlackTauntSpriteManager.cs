/*
 * Drives a sprite-sheet character on this object's renderer by sliding the material's texture
 * offset across horizontal strips of frames, one frame per tick. The first Update builds the
 * animations, using the parent BlackTauntingController for run direction and speed. After that,
 * each frame adds elapsed time, AnimateBlack steps offsetX, and setSprite writes offsetX and the
 * frame width to the material. ChangeState swaps the current animation and resets its offset,
 * timing and the object's width. Idle animations ping-pong and start delayed idle sounds through a
 * coroutine, and mirrored animations keep their offsets one tile higher.
 */
using UnityEngine;
using System.Collections;

public class BlackTauntSpriteManager : MonoBehaviour
{
    /// <summary>
    /// WalkOne and WalkTwo are played back to back as one walk cycle; Flee is an 11-frame strip for
    /// the flee state.
    /// </summary>
    public Texture2D WalkOne;
    public Texture2D WalkTwo;
    public Texture2D Flee;
    /// <summary>
    /// tauntingRight has no case in ChangeState, so choosing it keeps the current animation but
    /// still resets its timing and offset.
    /// </summary>
    public enum state
    {
        runRight,
        taunting,
        runLeft,
        tauntingRight,
        flee
    }
    /// <summary>
    /// Matches the Idling animation that the first Update makes current; ChangeState keeps it in
    /// step afterwards.
    /// </summary>
    public state currentState = state.taunting;

    /// <summary>
    /// Entry i of both settings arrays belongs to IdleAnimations[i], so they must be at least as
    /// long. IdleAnimationSettings holds the frame count (x), frames per second (y) and the hold at
    /// the ping-pong end in ticks (z).
    /// </summary>
    public Texture2D[] IdleAnimations;
    public Vector3[] IdleAnimationSettings;
    /// <summary>
    /// Per-idle frame loop: loop start frame (x), loop end frame (y) and repeat count (z); a z of
    /// zero or less leaves looping off.
    /// </summary>
    public Vector3[] IdleAnimationFrameLoopSettings;
    /// <summary>
    /// 1-based index into the idle arrays, also used to pick the idle sound; the first Update
    /// replaces it with a random value.
    /// </summary>
    private int idleAnimationNumber = 3;

    /// <summary>
    /// Seconds gathered toward the next frame; AnimateBlack spends it one frame period at a time.
    /// </summary>
    private float curTime;
    /// <summary>
    /// Horizontal texture offset of the frame shown, in UV units and so a multiple of tileX; shared
    /// by whichever animation is current.
    /// </summary>
    private float offsetX;
    private AnimationType currentAnimation;
    private AnimationType Walking, WalkingLeft;
    private AnimationType Idling, IdlingTwo;
    private AnimationType Fleeing;
    public bool FadeOut;
    /// <summary>
    /// Ticks spent holding the last frame before a ping-pong turns back, compared against
    /// pingPongDelay.
    /// </summary>
    private int pingPongCounter;
    /// <summary>
    /// Passes completed through the frame-loop window in the current ping-pong leg; cleared on each
    /// turn.
    /// </summary>
    private int loopCounter;

    /// <summary>
    /// Set from outside this class; the next Update switches to runRight and clears it.
    /// </summary>
    public bool changeAnimation;

    /// <summary>
    /// Read at idleAnimationNumber - 1 in playIdleSoundFunction, so entries 0 to 4 are needed for
    /// idles 1 to 5.
    /// </summary>
    public AudioClip[] BlackIdleSounds;

    /// <summary>
    /// Advances at most one frame per call, and only once curTime reaches one frame period (0.04 s
    /// at 25 fps); any surplus carries over. It handles three modes: two strips played back to
    /// back, ping-pong idles with an optional inner loop, and plain strips that wrap to the start.
    /// </summary>
    public void AnimateBlack()
    {
        if (curTime >= 1f / currentAnimation.fps)
        {
            curTime -= 1f / currentAnimation.fps;

            if (currentAnimation.twoTextures)
            {
                // The 0.99 factor absorbs float drift in the summed offsets. With 10 frames and
                // tileX 0.1, offsets 0 to 0.8 still advance; at 0.9 the sum is 1.0, the test fails
                // and the other strip takes over.
                if (currentAnimation.currentTexture == 1 && currentAnimation.tileX + offsetX < currentAnimation.GetXCountFixed() * currentAnimation.tileX * 0.99)
                    offsetX += currentAnimation.tileX;
                else if (currentAnimation.currentTexture == 2 && currentAnimation.tileXTwo + offsetX < currentAnimation.GetXCountTwoFixed() * currentAnimation.tileXTwo * 0.99)
                    offsetX += currentAnimation.tileXTwo;
                else if (currentAnimation.currentTexture == 1)
                {
                    // currentTexture is set before GetResetValue because that method reads it to
                    // choose the strip's width.
                    currentAnimation.currentTexture = 2;
                    renderer.material.mainTexture = currentAnimation.texTwo;
                    offsetX = currentAnimation.GetResetValue();
                }
                else
                {
                    currentAnimation.currentTexture = 1;
                    renderer.material.mainTexture = currentAnimation.tex;
                    offsetX = currentAnimation.GetResetValue();
                }
            }
            else if (currentAnimation.pingpong)
            {
                // non loop frame
                if (!currentAnimation.loopFrames)
                {
                    // Forward steps run until the last frame, and backward steps until the first
                    // frame, whose bound GetTileXFixVal doubles for mirrored strips. Only the
                    // forward end waits pingPongDelay ticks, so a leg arriving back at the first
                    // frame turns at once.
                    if (currentAnimation.forward && currentAnimation.tileX + offsetX < currentAnimation.GetXCountFixed() * currentAnimation.tileX * 0.99)
                        offsetX += currentAnimation.tileX;
                    else if (!currentAnimation.forward && currentAnimation.tileX + offsetX > currentAnimation.GetTileXFixVal() * 1.01)
                        offsetX -= currentAnimation.tileX;
                    else if (currentAnimation.forward && pingPongCounter < currentAnimation.pingPongDelay)
                    {
                        pingPongCounter++;
                        return;
                    }
                    else
                    {
                        // Turning also steps one frame in the new direction, so the end frame is
                        // not shown twice.
                        currentAnimation.forward = !currentAnimation.forward;
                        pingPongCounter = 0;
                        playIdleSoundFunction();
                        if (currentAnimation.forward)
                        {
                            offsetX += currentAnimation.tileX;
                            return;
                        }

                        if (!currentAnimation.forward)
                        {
                            offsetX -= currentAnimation.tileX;
                            return;
                        }
                    }
                }
                // loop frame
                else
                {
                    // Same ping-pong bounds as above, but within a leg the animation first bounces
                    // between the loop start and end timesToLoop times, then runs on.
                    if (currentAnimation.forward && currentAnimation.tileX + offsetX < currentAnimation.GetXCountFixed() * currentAnimation.tileX * 0.99)
                    {
                        if (loopCounter < currentAnimation.timesToLoop)
                        {
                            // With tileX 0.1, frameLoopEnd 5 and no mirroring, the test is 0.1 +
                            // offsetX > 0.495, which first holds at offsetX 0.4.
                            if (currentAnimation.loopFrames == true
                                && currentAnimation.loopingBack == false
                                && currentAnimation.tileX + offsetX > currentAnimation.GetFrameLoopEnd() * currentAnimation.tileX * 0.99)
                            {
                                currentAnimation.loopingBack = true;
                                offsetX -= currentAnimation.tileX;
                                return;
                            }
                            else if (currentAnimation.loopingBack == true)
                            {
                                // With frameLoopStart 2 the test is 0.1 + offsetX < 0.297, met
                                // back at offsetX 0.1; that counts one loop and resumes forward
                                // steps.
                                offsetX -= currentAnimation.tileX;
                                if (currentAnimation.tileX + offsetX < currentAnimation.GetFrameLoopStart() * currentAnimation.tileX * 0.99)
                                {
                                    loopCounter++;
                                    currentAnimation.loopingBack = false;
                                }
                                return;
                            }
                            else
                            {
                                offsetX += currentAnimation.tileX;
                                return;
                            }
                        }
                        else
                        {
                            // Loops used up: run on toward the last frame.
                            offsetX += currentAnimation.tileX;
                            return;
                        }
                    }
                    else if (!currentAnimation.forward && currentAnimation.tileX + offsetX > currentAnimation.GetTileXFixVal() * 1.01)
                    {
                        if (loopCounter < currentAnimation.timesToLoop)
                        {
                            if (currentAnimation.loopFrames == true
                                && currentAnimation.loopingBack == false
                                && currentAnimation.tileX + offsetX > currentAnimation.GetFrameLoopEnd() * currentAnimation.tileX * 0.99)
                            {
                                currentAnimation.loopingBack = true;
                                offsetX -= currentAnimation.tileX;
                                return;
                            }
                            else if (currentAnimation.loopingBack == true)
                            {
                                offsetX -= currentAnimation.tileX;
                                if (currentAnimation.tileX + offsetX < currentAnimation.GetFrameLoopStart() * currentAnimation.tileX * 0.99)
                                {
                                    loopCounter++;
                                    currentAnimation.loopingBack = false;
                                }
                                return;
                            }
                            else
                            {
                                offsetX += currentAnimation.tileX;
                                return;
                            }
                        }
                        else
                        {
                            // Loops used up: keep stepping toward the first frame.
                            offsetX -= currentAnimation.tileX;
                            return;
                        }
                    }
                    else if (currentAnimation.forward && pingPongCounter < currentAnimation.pingPongDelay)
                    {
                        pingPongCounter++;
                        return;
                    }
                    else
                    {
                        // Both counters are cleared so the new leg loops again, and
                        // PingpongLoopFunction takes its first step before the idle sound is
                        // queued.
                        currentAnimation.forward = !currentAnimation.forward;
                        pingPongCounter = 0;
                        loopCounter = 0;
                        PingpongLoopFunction();
                        playIdleSoundFunction();
                    }
                }
            }
            else
            {
                // Plain strips wrap to GetResetValue after the last frame; this bound uses xCount
                // rather than GetXCountFixed.
                if (currentAnimation.tileX + offsetX < currentAnimation.xCount * currentAnimation.tileX * 0.99)
                    offsetX += currentAnimation.tileX;
                else
                    offsetX = currentAnimation.GetResetValue();
            }
        }
    }

    /// <summary>
    /// One strip animation's settings and playback state. tileX is one frame's width in UV units (1
    /// / xCount). The Get helpers shift bounds by one tile when mirrored, because a mirrored strip
    /// is sampled leftwards from its offset.
    /// </summary>
    private class AnimationType
    {
        public float xCount;
        public float xCountTwo;
        public float tileX;
        public float tileXTwo;
        public float fps;
        public Texture2D tex;
        public Texture2D texTwo;
        public bool twoTextures = false;
        /// <summary>
        /// 1 or 2, naming the strip a two-texture animation shows; only read when twoTextures is
        /// set.
        /// </summary>
        public int currentTexture;

        public bool pingpong;
        public int pingPongDelay;
        /// <summary>
        /// Lives on the object, so an animation that is re-entered keeps its last direction.
        /// </summary>
        public bool forward = true;

        public bool loopFrames;
        /// <summary>
        /// Loop start and end are frame numbers, compared against (offsetX + tileX) in units of
        /// tileX.
        /// </summary>
        public int frameLoopStart;
        public int frameLoopEnd;
        public int timesToLoop;
        /// <summary>
        /// True while stepping back from the loop end toward the loop start.
        /// </summary>
        public bool loopingBack;

        public bool reversed;

        /// <summary>
        /// setSprite uses 1 divided by this value, clamped to 0..1, as the vertical texture scale;
        /// at 1 the full height shows.
        /// </summary>
        public float scale = 1;

        public AnimationType(float xC, float f, Texture2D t1)
        {
            tex = t1;
            xCount = xC;
            fps = f;
            tileX = 1f / xCount;
        }

        public AnimationType(float xC, float f, Texture2D t1, Texture2D t2, float xC2)
        {
            tex = t1;
            texTwo = t2;
            twoTextures = true;
            xCount = xC;
            xCountTwo = xC2;
            fps = f;
            tileX = 1f / xCount;
            tileXTwo = 1f / xCountTwo;
            currentTexture = 1;
        }

        /// <summary>
        /// Ping-pong animation; count becomes the hold at the forward end.
        /// </summary>
        public AnimationType(float xC, float f, Texture2D t1, bool pingPong, bool delay, int count)
        {
            tex = t1;
            xCount = xC;
            fps = f;
            tileX = 1f / xCount;
            pingpong = true;
            pingPongDelay = count;
        }

        /// <summary>
        /// Only changes how offsets and bounds are computed and the sign of the texture scale in
        /// setSprite.
        /// </summary>
        public void Reverse()
        {
            reversed = true;
        }
        /// <summary>
        /// First-frame offset: 0 normally, tileX when mirrored, since with xCount 10, (11 * 0.1) -
        /// 1 = 0.1. The second strip of a two-texture animation uses its own count and width.
        /// </summary>
        public float GetResetValue()
        {
            float offset = 0f;
            if (reversed)
            {
                offset = ((xCount + 1) * tileX) - 1;
                if (twoTextures && currentTexture == 2)
                    offset = ((xCountTwo + 1) * tileXTwo) - 1;
            }
            return offset;
        }
        /// <summary>
        /// Lower bound for backward steps: one tile, or two when mirrored, matching the shifted
        /// first frame.
        /// </summary>
        public float GetTileXFixVal()
        {
            if (reversed)
                return tileX * 2;
            return tileX;
        }
        public float GetTileXTwoFixVal()
        {
            if (reversed)
                return tileXTwo * 2;
            return tileXTwo;
        }
        /// <summary>
        /// One extra frame when mirrored, so the last frame is still reached from the shifted
        /// start.
        /// </summary>
        public float GetXCountFixed()
        {
            if (reversed)
                return xCount + 1;
            return xCount;
        }
        public float GetXCountTwoFixed()
        {
            if (reversed)
                return xCountTwo + 1;
            return xCountTwo;
        }
        public int GetFrameLoopEnd()
        {
            if (reversed)
                return frameLoopEnd + 1;
            return frameLoopEnd;
        }
        /// <summary>
        /// Loop start as used in the bound test: frameLoopStart + 1, plus one more when mirrored.
        /// </summary>
        public int GetFrameLoopStart()
        {
            if (reversed)
                return frameLoopStart + 2;
            else
                return frameLoopStart + 1;
        }
    }

    void Start()
    {

    }
    /// <summary>
    /// Set once the first Update has built the animations; until then the animations are null.
    /// </summary>
    private bool init = false;
    // Update is called once per frame
    void Update()
    {
        if (init == false)
        {
            // Random.Range with int arguments excludes the maximum, giving 1 to
            // IdleAnimations.Length; an empty array makes the lookups below throw.
            idleAnimationNumber = Random.Range(1, IdleAnimations.Length + 1);
            Debug.Log(idleAnimationNumber);
            // Fleeing runs 11 frames at 15 fps. The walks run two 10-frame strips at 25 fps before
            // setSpeed scales them, and WalkingLeft is mirrored whatever the parent says.
            Fleeing = new AnimationType(11, 15, Flee);
            Walking = new AnimationType(10, 25, WalkOne, WalkTwo, 10);
            WalkingLeft = new AnimationType(10, 25, WalkOne, WalkTwo, 10);
            WalkingLeft.Reverse();
            Idling = new AnimationType(IdleAnimationSettings[idleAnimationNumber - 1].x,IdleAnimationSettings[idleAnimationNumber - 1].y,IdleAnimations[idleAnimationNumber-1],true, true, (int)IdleAnimationSettings[idleAnimationNumber - 1].z);
                IdlingTwo = new AnimationType(IdleAnimationSettings[idleAnimationNumber - 1].x, IdleAnimationSettings[idleAnimationNumber - 1].y, IdleAnimations[idleAnimationNumber - 1], true, true, (int)IdleAnimationSettings[idleAnimationNumber - 1].z);
            // Needs a parent with a BlackTauntingController. Inverting mirrors idle, walk and
            // flee.
            if (transform.parent.GetComponent<BlackTauntingController>().InvertRunDirections)
            {
                Idling.Reverse();
                Walking.Reverse();
                Fleeing.Reverse();
            }

            currentAnimation = Idling;
            
            if (IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].z > 0)
            {
                Idling.loopFrames = true;
                Idling.frameLoopStart = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].x;
                Idling.frameLoopEnd = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].y;
                Idling.timesToLoop = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].z;
            }
            if (IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].z > 0)
            {
                IdlingTwo.loopFrames = true;
                IdlingTwo.frameLoopStart = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].x;
                IdlingTwo.frameLoopEnd = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].y;
                IdlingTwo.timesToLoop = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].z;
            }

            Vector3 scale = transform.localScale;
            // Width is one frame's aspect ratio times the height: a 1000x100 strip of 10 frames
            // gives 1000 / 10 / 100 = 1, so scale.x equals scale.y.
            scale.x = currentAnimation.tex.width / currentAnimation.xCount / currentAnimation.tex.height * scale.y;
            transform.localScale = scale;

            renderer.material.mainTexture = currentAnimation.tex;

            Vector3 pos = transform.position;
            // Raises the object by half its extra height (1 unit for scale.y 3), which keeps the
            // bottom edge in place for a unit-tall mesh centred on its pivot.
            pos.y += (scale.y - 1) / 2;
            transform.position = pos;
            // Must come after Walking and WalkingLeft exist, since setSpeed multiplies their fps;
            // the parent speed is negated first.
            setSpeed(transform.parent.GetComponent<BlackTauntingController>().speed * -1);
            init = true;
        }
        else
        {
            if (FadeOut)
            {
                Color tmpColor = renderer.material.color;
                // Alpha drops 4 per second, so from 1 it reaches 0 in 0.25 s, after which the
                // renderer is hidden and fading stops.
                tmpColor.a -= Time.deltaTime * 4f;
                renderer.material.color = tmpColor;
                if (tmpColor.a <= 0)
                {
                    renderer.enabled = false;
                    FadeOut = false;
                }
            }
            // Time is added before stepping, and the step before setSprite, so the material shows
            // the frame just chosen.
            curTime += Time.deltaTime;
            AnimateBlack();
            setSprite();
            if (changeAnimation)
            {
                ChangeState(state.runRight);
                changeAnimation = false;
            }
        }
    }

    /// <summary>
    /// The negative x scale of a mirrored animation flips the strip and samples leftwards from
    /// offsetX, which is why mirrored offsets start one tile in.
    /// </summary>
    public void setSprite()
    {
        float x = currentAnimation.tileX;
        float xTwo = currentAnimation.tileXTwo;
        if (currentAnimation.reversed)
        {
            x *= -1;
            xTwo *= -1;
        }
        renderer.material.mainTextureOffset = new Vector2(offsetX, 0);
        if (currentAnimation.twoTextures)
        {
            if (currentAnimation.currentTexture == 1)
                renderer.material.mainTextureScale = new Vector2(x, 1f / Mathf.Clamp(currentAnimation.scale, 0, 1));
            else
                renderer.material.mainTextureScale = new Vector2(xTwo, 1f / Mathf.Clamp(currentAnimation.scale, 0, 1));
        }
        else
        {
            renderer.material.mainTextureScale = new Vector2(x, 1f / Mathf.Clamp(currentAnimation.scale, 0, 1));
        }
    }
    /// <summary>
    /// Stops sound and any pending delayed idle sound, then restarts the chosen animation at its
    /// first frame with curTime 0. The width is recomputed from the new strip's frame aspect, and
    /// the material gets the first texture.
    /// </summary>
    public void ChangeState(state S)
    {
        audio.Stop();
        StopAllCoroutines();
        switch (S)
        {
            case state.runRight:
                currentAnimation = Walking;
                // Restart on the first strip, matching the texture assigned below.
                if (Walking.twoTextures)
                    currentAnimation.currentTexture = 1;
                break;
            case state.taunting:
                // Each taunt builds a fresh Idling with a new random idle, so direction and loop
                // state start over.
                setNewIdleAnimation(0);
                currentAnimation = Idling;
                break;
            case state.runLeft:
                currentAnimation = WalkingLeft;
                if (WalkingLeft.twoTextures)
                    currentAnimation.currentTexture = 1;
                break;
            case state.flee:
                // Re-entering flee keeps the same object; offset and timing are still reset below.
                if (currentAnimation != Fleeing)
                    currentAnimation = Fleeing;
                break;
            default:
                break;
        }
        curTime = 0;
        offsetX = currentAnimation.GetResetValue();

        Vector3 scale = transform.localScale;
        scale.x = currentAnimation.tex.width / currentAnimation.xCount / currentAnimation.tex.height * scale.y;
        transform.localScale = scale;

        renderer.material.mainTexture = currentAnimation.tex;

        currentState = S;
        setSprite();
    }

    /// <summary>
    /// Takes the first step of a freshly turned ping-pong leg with AnimateBlack's frame-loop rules,
    /// but with unshifted bounds (xCount, tileX, frameLoopEnd, frameLoopStart + 1) whether or not
    /// the animation is mirrored. If neither bound test passes, offsetX is left as is.
    /// </summary>
    private void PingpongLoopFunction()
    {
        if (currentAnimation.forward && currentAnimation.tileX + offsetX < currentAnimation.xCount * currentAnimation.tileX * 0.99)
        {
            if (loopCounter < currentAnimation.timesToLoop)
            {
                if (currentAnimation.loopFrames == true
                    && currentAnimation.loopingBack == false
                    && currentAnimation.tileX + offsetX > currentAnimation.frameLoopEnd * currentAnimation.tileX * 0.99)
                {
                    currentAnimation.loopingBack = true;
                    offsetX -= currentAnimation.tileX;
                    return;
                }
                else if (currentAnimation.loopingBack == true)
                {
                    offsetX -= currentAnimation.tileX;
                    if (currentAnimation.tileX + offsetX < (currentAnimation.frameLoopStart + 1) * currentAnimation.tileX * 0.99)
                    {
                        loopCounter++;
                        currentAnimation.loopingBack = false;
                    }
                    return;
                }
                else
                {
                    offsetX += currentAnimation.tileX;
                    return;
                }
            }
            else
            {
                offsetX += currentAnimation.tileX;
                return;
            }
        }
        else if (!currentAnimation.forward && currentAnimation.tileX + offsetX > currentAnimation.tileX * 1.01)
        {
            if (loopCounter < currentAnimation.timesToLoop)
            {
                if (currentAnimation.loopFrames == true
                    && currentAnimation.loopingBack == false
                    && currentAnimation.tileX + offsetX > currentAnimation.frameLoopEnd * currentAnimation.tileX * 0.99)
                {
                    currentAnimation.loopingBack = true;
                    offsetX -= currentAnimation.tileX;
                    return;
                }
                else if (currentAnimation.loopingBack == true)
                {
                    offsetX -= currentAnimation.tileX;
                    if (currentAnimation.tileX + offsetX < (currentAnimation.frameLoopStart + 1) * currentAnimation.tileX * 0.99)
                    {
                        loopCounter++;
                        currentAnimation.loopingBack = false;
                    }
                    return;
                }
                else
                {
                    offsetX += currentAnimation.tileX;
                    return;
                }
            }
            else
            {
                offsetX -= currentAnimation.tileX;
                return;
            }
        }
    }

    /// <summary>
    /// Rebuilds Idling for a 1-based idle, where 0 picks one at random. Setting idleAnimationNumber
    /// here also changes which idle sound plays.
    /// </summary>
    private void setNewIdleAnimation(int number)
    {
        idleAnimationNumber = number;
        if (idleAnimationNumber == 0)
            idleAnimationNumber = Random.Range(1, IdleAnimations.Length + 1);
        Idling = new AnimationType(IdleAnimationSettings[idleAnimationNumber - 1].x, IdleAnimationSettings[idleAnimationNumber - 1].y, IdleAnimations[idleAnimationNumber - 1], true, true, (int)IdleAnimationSettings[idleAnimationNumber - 1].z);

        if (IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].z > 0)
        {
            Idling.loopFrames = true;
            Idling.frameLoopStart = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].x;
            Idling.frameLoopEnd = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].y;
            Idling.timesToLoop = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber - 1].z;
        }

        if (transform.parent.GetComponent<BlackTauntingController>().InvertRunDirections)
        {
            Idling.Reverse();
        }
    }

    /// <summary>
    /// Multiplies rather than sets the walk fps, so calls compound: a speed of 2 turns 25 fps into
    /// 50, and a second call with 2 makes it 100.
    /// </summary>
    public void setSpeed(float val)
    {
        Debug.Log(Walking + "  " + WalkingLeft + "  " + val);
        Walking.fps *= val;
        WalkingLeft.fps *= val;
    }

    /// <summary>
    /// Waits the given seconds, then plays the clip on this object's AudioSource; StopAllCoroutines
    /// in ChangeState cancels it while it waits.
    /// </summary>
    IEnumerator playIdleSound(int clip, float time)
    {
        yield return new WaitForSeconds(time);
        audio.clip = BlackIdleSounds[clip];
        audio.Play();
    }

    private void playIdleSoundFunction()
    {
        // Starts a sound only when none is playing. Idle 1 waits 0.3 s and idles 2 to 5 wait 0.5
        // s, each using clip idleAnimationNumber - 1; other idle numbers stay silent.
        if (!audio.isPlaying)
        {
            switch (idleAnimationNumber)
            {
                case 1:
                    StartCoroutine(playIdleSound(0, 0.3f));
                    break;
                case 2:
                    StartCoroutine(playIdleSound(1, 0.5f));
                    break;
                case 3:
                    StartCoroutine(playIdleSound(2, 0.5f));
                    break;
                case 4:
                    StartCoroutine(playIdleSound(3, 0.5f));
                    break;
                case 5:
                    StartCoroutine(playIdleSound(4, 0.5f));
                    break;
                default:
                    break;
            }
        }
    }
}
