/*
 * Drives a physics character from one pointer: pressing near the lower half of the character
 * starts a crouch, dragging aims, and releasing jumps, while holding elsewhere on the ground
 * walks. Update reads the mouse, or input injected through updateInput while tutorialBlock is set,
 * and steps a state machine over CharStates. It then clamps x to the camera range and broadcasts
 * the state and facing through sendState on every frame. FixedUpdate caps the fall speed and
 * applies air control or walk-off velocity. The collision callbacks keep collisionCount, which the
 * state machine treats as being in contact, and other components hear about the player through the
 * Landed, Jumped, LookingRight and RecieveState messages.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Raised on every collision enter and lowered on every exit. A value above zero is read as
    /// touching something, whether ground or wall.
    /// </summary>
    public int collisionCount = 0;
    public Material arrowMatGreen;
    public Material arrowMatRed;
    public CharStates currentState;
    /// <summary>
    /// Offset used to build the climb path. Start sets it to (0.1, 0.15, 0), and setAnchors flips
    /// the sign of its x to match the facing.
    /// </summary>
    public Vector3 anchor;
    public Vector3 tPosOne;
    public Vector3 tPosTwo;
    /// <summary>
    /// Three climb waypoints filled by setTransformPositions. Start allocates the array.
    /// </summary>
    public Vector3[] tPositions;
    /// <summary>
    /// Holds the drag in screen pixels first. crouchLookDir rescales it to 0..maxForce, and
    /// calcJumpArrow then rotates it within 50 degrees of vertical.
    /// </summary>
    public Vector3 jumpForce;
    public float addJumpForce;
    /// <summary>
    /// Jump strength range. A release at or below minForce aborts the jump.
    /// </summary>
    public float maxForce;
    public float minForce;
    /// <summary>
    /// The full half-length of the jump bar and the local y of its fully charged position.
    /// </summary>
    public float jumpBarScale;
    public float jumpBarPos;
    public Vector3 beginDragPos;
    public Vector3 curDragPos;
    public Vector3 moveVector;
    public float maxSpeed;
    /// <summary>
    /// Fraction of maxSpeed, from 1/3 to 1, derived in moveChar from how far the pointer is from
    /// the player.
    /// </summary>
    public float speedModifier;
    public bool lookRight;
    public Vector3 curPos;
    public Vector3 prevPos;
    public Vector3 curWorldPos;
    public Vector3 prevWorldPos;
    /// <summary>
    /// When set, walking and idle movement comes from moveVector in Update, and the camera x clamp
    /// is skipped in those states.
    /// </summary>
    public bool automated;
    public RaycastHit hit;
    public float timer = 0;
    public float prevFallSpeed;
    public Level currentLevelScript;
    public Vector3 colNormal;
    public AudioClip crouchSound;
    public AudioClip jumpSound;
    public AudioClip landingSound;
    public AudioClip climbSound;

    public Vector3 testOut;

    /// <summary>
    /// While true, Update stops polling the mouse and the pointer fields keep what updateInput or
    /// blockInput wrote.
    /// </summary>
    public bool tutorialBlock;

    public bool mouseButtonDown;
    public bool mouseButtonUp;
    public bool mouseButton;
    public Vector2 mousePosition;
    public bool transitionScene;
    /// <summary>
    /// Lets the state machine run without a level script, uses the camera named "HelpCamera" for
    /// screen conversions, and skips the x clamp.
    /// </summary>
    public bool helpingPlatform;
    public bool allowJump;

    /// <summary>
    /// Only has an effect while transitionScene is set, where it pins speedModifier at 1.
    /// </summary>
    public bool fixedSpeed;

    // Private void Awake() :: ====================
    public void Awake()
    {
        // Movement code still scales by Time.deltaTime, so this sets pacing but not speed.
        Application.targetFrameRate = 60;
    } // ===============================================




    // Private void Start() :: ====================
    public void Start()
    {
        allowJump = true;
        Input.multiTouchEnabled = false;

        // Freezing Z and rotation keeps the body in the XY plane and upright.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
        rigidbody.freezeRotation = true;
        rigidbody.velocity = Vector3.zero;
        currentState = CharStates.IDLE;
        maxSpeed = 3.5f;
        lookRight = true;
        addJumpForce = 5; // Add this force to the regular jump velocity for decent jumping control
        maxForce = 200;
        minForce = 100;
        anchor = new Vector3(0.1f, 0.15f, 0);
        tPositions = new Vector3[3];

        // Calculate the jumpbar
        jumpBarPos = 1.018f;
        jumpBarScale = 0.325f;

        // Save positions
        curPos = transform.localPosition;
        // Previous and current start equal, so the first frame shows no displacement and no false
        // falling or sinking.
        prevPos = curPos;
        curWorldPos = transform.position;
        prevWorldPos = curWorldPos;
    }
    // ===============================================




    // Private void Update() :: ===================
    public void Update()
    {
        // When blocked, the four pointer fields are left alone so injected input survives into the
        // checks below.
        if (!tutorialBlock)
        {
            mouseButton = Input.GetMouseButton(0);
            mouseButtonDown = Input.GetMouseButtonDown(0);
            mouseButtonUp = Input.GetMouseButtonUp(0);
            mousePosition = Input.mousePosition;
        }

        testOut = rigidbody.velocity;

        // Scene END checks
        //             Level script                   / Check last scene's fade to black collider
        if ((currentLevelScript != null && !currentLevelScript.fadeToBlack.renderer.enabled && !container.menuOpen)
            || transitionScene || helpingPlatform)
        {
            // Save relevant positional variables
            curPos = transform.localPosition;
            curWorldPos = transform.position;

            // Facing signs are refreshed every gated frame, so a later setTransformPositions call
            // builds the climb toward the side the player faces.
            setAnchors();

            // While hanging, input is ignored and climbing advances the scripted climb instead.
            if (currentState == CharStates.HANGING)
            {
                moveVector = Vector3.zero;
                climbing();
            }
            else
            {
                // Check if player is attempting to jump
                if (mouseButtonDown && currentState == CharStates.IDLE && allowJump) crouchClickCheck();
                // Runs in the same frame the crouch begins. curDragPos is only refreshed further
                // down, so the aim uses the pointer position from the previous update.
                if (currentState == CharStates.CROUCHING) crouchLookDir();

                // Apex detection: a rising body switches to falling once its local y stops
                // increasing and its vertical velocity is negative.
                if (currentState == CharStates.ASCENDING && (curPos - prevPos).y <= 0 && rigidbody.velocity.y < 0)
                {
                    currentState = CharStates.DESCENDING;
                }
                // Walking-off detection: an idle body with no contacts and no parent transform is
                // set to descending. The 0.05 margin lets tiny upward jitter still count.
                if (currentState == CharStates.IDLE 
                    && ((curPos - prevPos).y <= 0.05f && transform.parent == null && collisionCount == 0))
                {
                    currentState = CharStates.DESCENDING;
                }

                if (currentState == CharStates.ASCENDING || currentState == CharStates.DESCENDING)
                {
                    // Fallback landing for airborne states. When a contact exists and vertical
                    // velocity is exactly zero, the body is at rest, which also covers contacts
                    // whose normal failed the 0.9 test in OnCollisionEnter.
                    if (collisionCount > 0)
                    {
                        if (rigidbody.velocity.y == 0)
                        {
                            currentState = CharStates.IDLE;
                        }
                    }
                }

                // Check if player is stopping jump attempt
                if (mouseButtonUp && currentState == CharStates.CROUCHING) jumpCalc();
                else if (mouseButtonUp && currentState == CharStates.WALKING) 
                {
                    currentState = CharStates.IDLE;
                }

                if (currentState == CharStates.CROUCHING) 
                {
                    // Drag crouch pole
                    curDragPos = mousePosition;
                }

                // Check if player is attempting to walk
                if (mouseButton && (currentState == CharStates.IDLE || currentState == CharStates.WALKING)
                    && collisionCount > 0) moveChar();
            }

            // Save position
            
            prevPos = curPos;
            // Previous values are only saved inside the gate, so the next displacement is measured
            // against the last gated frame.
            prevWorldPos = curWorldPos;
            
            prevFallSpeed = rigidbody.velocity.y;
            
        }

        // Final Checks :)
        // If walking = HARD setting direct movement control
        // If idle = Snap back to the borders with nice ease

        if (!automated || (currentState != CharStates.WALKING && currentState != CharStates.IDLE))
        {
            // Example for the left bound: with orthographicSize 5, aspect 1.6 and x scale 1, the
            // offset is 5*1.6 - 0.5 = 7.5, so x may not go below camPosMinX - 7.5.
            if (!helpingPlatform)
            {
                if (transform.position.x < (Camera.main.GetComponent<TransitionParallax>().camPosMinX - 
                (Camera.main.orthographicSize * Camera.main.aspect - transform.localScale.x*0.5f)))
                {
                    // Clamping only happens while moving outward, so velocity back toward the
                    // inside is never zeroed.
                    if (rigidbody.velocity.x < 0)
                    {
                        var clampedPosition = transform.position;
                        clampedPosition.x = Camera.main.GetComponent<TransitionParallax>().camPosMinX - 
                        (Camera.main.orthographicSize * Camera.main.aspect - transform.localScale.x*0.5f);
                        transform.position = clampedPosition;
                        var stoppedVelocity = rigidbody.velocity;
                        stoppedVelocity.x = 0;
                        rigidbody.velocity = stoppedVelocity;
                    }
                }
                // Mirror of the left bound, using camPosMaxX plus the same half-view offset.
                if (transform.position.x > (Camera.main.GetComponent<TransitionParallax>().camPosMaxX + 
                (Camera.main.orthographicSize * Camera.main.aspect - transform.localScale.x*0.5f)))
                {
                    if (rigidbody.velocity.x > 0)
                    {
                        print(rigidbody.velocity.x);
                        var clampedPosition = transform.position;
                        clampedPosition.x = Camera.main.GetComponent<TransitionParallax>().camPosMaxX + 
                        (Camera.main.orthographicSize * Camera.main.aspect - transform.localScale.x*0.5f);
                        transform.position = clampedPosition;
                        var stoppedVelocity = rigidbody.velocity;
                        stoppedVelocity.x = 0;
                        rigidbody.velocity = stoppedVelocity;
                    }
                }
            }
        }

        // Automated motion moves the transform directly, using whatever moveVector and
        // speedModifier hold at that moment.
        if (automated && (currentState == CharStates.WALKING || currentState == CharStates.IDLE))
        {
            transform.position += moveVector * speedModifier * maxSpeed * Time.deltaTime;
        }

        // Called outside the gate, so listeners hear the state and facing every frame even when
        // the gate is closed.
        sendState();
    }
    // ===============================================




    public void OnCollisionEnter(Collision collision)
    {
        // Counted before any state check, so walls and ceilings raise the count too.
        collisionCount++;
        if (currentState == CharStates.DESCENDING)
        {
            // If player is on top of something that's more ground than wall
            if (collision.contacts[0].normal.y > 0.9f)
            {
                // A normal y above 0.9 means the surface is within about 25.8 degrees of
                // horizontal. Only such hits count as a landing.
                gameObject.SendMessage("Landed", SendMessageOptions.DontRequireReceiver);
                // Play landing sound
                currentState = CharStates.LANDING;
                // Play restarts the clip even when it was already set to the landing sound.
                if(audio.clip != landingSound) audio.clip = landingSound;
                audio.Play();
            }

        } 
        else if (currentState == CharStates.ASCENDING)
        {
            // If player is on top of something that's more ground than wall
            if (collision.contacts[0].normal.y > 0.9f)
            {
                // An upward hit onto ground goes straight to idle, without the landing sound or
                // the Landed message.
                currentState = CharStates.IDLE;
            }
        }
    }
    public void OnCollisionExit()
    {
        // Decrements on any exit, whatever the state.
        collisionCount--;
    }


    // Fixed Update | private void
    public void FixedUpdate()
    {
        // Scene END checks
        //             Level script                    / Check last scene's fade to black collider
        if ((currentLevelScript != null && !currentLevelScript.fadeToBlack.renderer.enabled)
            || transitionScene || helpingPlatform)
        {
            // Cap fall speed
            if (rigidbody.velocity.y < -10)
            {
                // Caps the fall speed at 10 units per second. Running in FixedUpdate applies the
                // cap on every physics step.
                var cappedVelocity = rigidbody.velocity;
                cappedVelocity.y = -10;
                rigidbody.velocity = cappedVelocity;
            }

            // moveVector here is the screen-pixel offset from the player's screen position to the
            // pointer.
            if (mouseButton)
            {
                // New moveVector stuff
                if (helpingPlatform) moveVector = mousePosition - (Vector2)GameObject.Find("HelpCamera").camera.WorldToScreenPoint(transform.position);
                else moveVector = mousePosition - (Vector2)Camera.main.WorldToScreenPoint(transform.position);

                if (currentState == CharStates.ASCENDING || currentState == CharStates.DESCENDING) 
                { // Mid-air
                    if (moveVector.x > 0)
                    {
                        // Air control only pushes while horizontal speed is under 1.5 in that
                        // direction, so holding the pointer cannot build speed beyond it.
                        if (rigidbody.velocity.x < 1.5f) rigidbody.AddForce(addJumpForce, 0, 0, ForceMode.Force);
                        lookRight = true;
                    }
                    else if (moveVector.x < 0)
                    {
                        if (rigidbody.velocity.x > -1.5f) rigidbody.AddForce(-addJumpForce, 0, 0, ForceMode.Force);
                        lookRight = false; 
                    }
                }
                else if (collisionCount == 0) 
                {  // Same y velocity as normal walking and direct looks
                    // Walking or idle with no contacts turns into a fall that carries the
                    // pointer's direction.
                    if (currentState == CharStates.WALKING || currentState == CharStates.IDLE)
                    {
                        currentState = CharStates.DESCENDING;
                        
                        if (moveVector != Vector3.zero)
                        {
                            // Example: with speedModifier 1 and maxSpeed 3.5, the launch speed is
                            // 3.5*0.8 = 2.8 units per second.
                            rigidbody.velocity = (moveVector.normalized * speedModifier * maxSpeed * 0.8f);
                            
                            // Keeps the y only when it is zero or below, so stepping off an edge
                            // toward a pointer above never sends the body upward.
                            var yValue = (rigidbody.velocity.y <= 0) ? rigidbody.velocity.y : 0;
                            var fallVelocity = rigidbody.velocity;
                            fallVelocity.y = yValue;
                            rigidbody.velocity = fallVelocity;
                        }
                        
                        
                    }
                }
            }
            
            // Reset every gated physics step, so the air push depends only on the current step's
            // pointer. Walking recomputes the vector in moveChar.
            moveVector = Vector3.zero;
        }
    }


    // public void crouchClickCheck() :: ===========
    public void crouchClickCheck()
    {
        // Compares in world XY: the player's center against the pointer projected through the
        // active camera.
        Vector2 colliderPos = new Vector2(transform.position.x, transform.position.y);
        Vector2 crouchPos;
        if (helpingPlatform)
        {
            crouchPos = new Vector2(GameObject.Find("HelpCamera").camera.ScreenToWorldPoint(mousePosition).x,
                                    GameObject.Find("HelpCamera").camera.ScreenToWorldPoint(mousePosition).y);
        }
        else
        {
            crouchPos = new Vector2(Camera.main.ScreenToWorldPoint(mousePosition).x,
                                    Camera.main.ScreenToWorldPoint(mousePosition).y);
        }

        // The press must land within 0.8 world units of the center and no higher than the top edge
        // (center + half the y scale).
        if ((colliderPos - crouchPos).magnitude < 0.8f)
        {
            if (crouchPos.y <= colliderPos.y + transform.localScale.y*0.5f )
            {
                // The player's center in screen pixels, used as the anchor the drag is measured
                // from.
                if (helpingPlatform) beginDragPos = GameObject.Find("HelpCamera").camera.WorldToScreenPoint(transform.position);
                else beginDragPos = Camera.main.WorldToScreenPoint(transform.position);

                curDragPos = mousePosition;

                currentState = CharStates.CROUCHING;
                // The crouch sound only plays when another clip was active. jumpCalc clears the
                // clip on an abort so the next crouch sounds again.
                if(audio.clip != crouchSound) 
                {
                    audio.clip = crouchSound;
                    audio.Play();
                }
            }
        }
    } // =====================================



    // private void crouchLookDir() :: =======================
    public void crouchLookDir()
    {
        // Sinking more than 0.01 in a frame, such as sliding off a ledge, cancels the crouch.
        if (curPos.y - prevPos.y < -0.01f) 
        { 
            currentState = CharStates.IDLE;
        }
        else
        {
            Vector3 dragVector;

            dragVector = beginDragPos - curDragPos;

            // Points from the pointer back to the anchor, so the jump goes opposite the drag, like
            // a slingshot.
            jumpForce = new Vector3((beginDragPos.x - curDragPos.x),(beginDragPos.y - curDragPos.y),0);

            int colliderY = 0;
            if (helpingPlatform)
            {
                // The screen y limit is the player's center under HelpCamera and the top edge
                // under the main camera.
                colliderY = (int)GameObject.Find("HelpCamera").camera.WorldToScreenPoint(transform.position).y;
            }
            else
            {
                colliderY = (int)Camera.main.WorldToScreenPoint( transform.position + 
                                                            new Vector3(0, transform.localScale.y*0.5f, 0)).y;
            }
            // The pointer must stay at or below that screen y. Dragging above it cancels the
            // crouch.
            if (curDragPos.y <= colliderY) // If the drag angle is legal
            {
                float strength;
                strength = Mathf.Clamp(jumpForce.magnitude,0,150);
                // Example: a 75 px drag gives 75/150*200 = 100, which equals minForce and is too
                // weak to jump. Drags of 150 px or more give the full 200.
                strength = (strength/150) * maxForce;
                jumpForce = jumpForce.normalized * strength;

                // dragVector.x >= 0 means the pointer is left of the anchor, so the jump goes
                // right.
                if (dragVector.x >= 0) lookRight = true; else lookRight = false;
                calcJumpArrow();
            }
            else // beyond top border, abort crouch
            {
                currentState = CharStates.IDLE;
                jumpForce = Vector3.zero;

                
                // Zero y scale hides the bar when a crouch is cancelled.
                var barScale = 0;
                var bar = GetComponent<CharSprites>().jumpArrow.transform.Find("Bar");
                var hiddenScale = bar.localScale;
                hiddenScale.y = barScale;
                bar.localScale = hiddenScale;
                
            }
        }
    } // =====================================
    // public void jumpCalc() :: ===================
    public void jumpCalc()
    {
        // Strictly greater: a force exactly equal to minForce aborts.
        if (jumpForce.magnitude > minForce)
        {
            // Change constrains and jump
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
            currentState = CharStates.ASCENDING;
            // Helps jump
            transform.localPosition = transform.localPosition + jumpForce.normalized*0.1f;
            // Example: a force of 150 gives a speed of 8*150/200 = 6. Full force gives 8.
            rigidbody.velocity = jumpForce.normalized * 8 * (jumpForce.magnitude/maxForce); // Or force magnitude / 200

            if(audio.clip != jumpSound) 
            {
                audio.clip = jumpSound;
                audio.Play();
            }
            
            // Send force message to the balloon
            gameObject.SendMessage("Jumped", jumpForce.normalized * 8 * (jumpForce.magnitude/maxForce) , SendMessageOptions.DontRequireReceiver);
        }
        else 
        { // Abort ?                                             aka minForce
            currentState = CharStates.IDLE; 
            jumpForce = Vector3.zero;
            // Clearing the clip makes the crouch, jump and climb checks that compare clips play
            // again next time.
            audio.clip = null;
        }
        
        // Always remove jumparrow bar
        var barScale = 0;
        var bar = GetComponent<CharSprites>().jumpArrow.transform.Find("Bar");
        var hiddenScale = bar.localScale;
        hiddenScale.y = barScale;
        bar.localScale = hiddenScale;
    } // =====================================



    // private void MoveChar() :: ==================
    public void moveChar()
    {
        // Find movement vector from click position
        if (helpingPlatform) moveVector = mousePosition - (Vector2)GameObject.Find("HelpCamera").camera.WorldToScreenPoint(transform.position);
        else moveVector = mousePosition - (Vector2)Camera.main.WorldToScreenPoint(transform.position);
        moveVector = new Vector3(moveVector.x, 0, 0);

        // Distance from player is magnitution
        if (Mathf.Abs(moveVector.x) > 100)
        {
            speedModifier = moveVector.magnitude;
            if (transitionScene && fixedSpeed) speedModifier = Mathf.Clamp(speedModifier, 300, 300);
            else speedModifier = Mathf.Clamp(speedModifier, 100, 300);
            // Example: a 200 px offset gives 200/300 ≈ 0.667, so the speed is 3.5*0.667 ≈ 2.33
            // units per second. Offsets of 300 px or more give the full 3.5.
            speedModifier /= 300;
            currentState = CharStates.WALKING;
            if (moveVector.x >= 0) lookRight = true; else lookRight = false;
            // Moves the transform, not the rigidbody velocity, so walking speed is set directly
            // each frame.
            transform.position += moveVector.normalized * maxSpeed * speedModifier * Time.deltaTime;
        }
        else currentState = CharStates.IDLE;
    } // =====================================



    // private void setAnchors() :: ================
    public void setAnchors()
    {
        // anchor and tPosOne point toward the facing side, and tPosTwo points to the opposite
        // side.
        if (lookRight)
        {
            anchor.x = Mathf.Abs(anchor.x);
            tPosOne.x = Mathf.Abs(tPosOne.x);
            tPosTwo.x = -Mathf.Abs(tPosTwo.x);
        }
        else 
        {
            anchor.x = -Mathf.Abs(anchor.x);
            tPosOne.x = -Mathf.Abs(tPosOne.x);
            tPosTwo.x = Mathf.Abs(tPosTwo.x);
        }
    }
    // =====================================



    public void setTransformPositions()
    {
        // Builds the start, start + anchor - tPosOne, and that point + tPosOne - tPosTwo. climbing
        // interpolates across these, so they need to be built before HANGING runs, and the timer
        // is reset here.
        tPositions[0] = transform.localPosition;
        tPositions[1] = anchor - tPosOne + tPositions[0];
        tPositions[2] = tPosOne - tPosTwo + tPositions[1];
        timer = 0;
    }
    // =====================================



    public void climbing()
    {
        // The first segment advances at about 3.43 per second (roughly 0.29 s). The second, for
        // timer from 1 to 2, advances at 4.8 per second (roughly 0.21 s).
        if (timer < 1) 
        {
            transform.localPosition = Vector3.Lerp(tPositions[0], tPositions[1], timer);
            timer += Time.deltaTime * 1.71428571428571428571428571428571f * 2;
        } 
        else if (timer <= 2) 
        {
            transform.localPosition = Vector3.Lerp(tPositions[1], tPositions[2], timer - 1);
            timer += Time.deltaTime * 1.2f * 4;
        } 
        else 
        {
            // Ends the climb by turning gravity on, waking the body, re-enabling its BoxCollider
            // and reporting Landed.
            timer = 0;
            rigidbody.WakeUp();
            rigidbody.useGravity = true;
            currentState = CharStates.IDLE;
            gameObject.SendMessage("Landed", SendMessageOptions.DontRequireReceiver);
            (GetComponent(typeof(BoxCollider)) as BoxCollider).enabled = true;
        }
        // Checked every climbing frame, but the clip comparison starts the sound only once per
        // climb.
        if (audio.clip != climbSound) 
        {
            audio.clip = climbSound;
            audio.Play();
        }
    }
    // =====================================



    public void calcJumpArrow()
    {
        // The arrow sits 0.15 below the player and 0.2 lower in z.
        GetComponent<CharSprites>().jumpArrow.transform.position =
                        new Vector3(transform.position.x, 
                                transform.position.y - 0.15f, 
                                transform.position.z - 0.2f);

        if (jumpForce.magnitude > 0)
        {
            // The angle from straight up is clamped to 50 degrees, signed by facing, and jumpForce
            // is rebuilt along it with the same length. A drag that would aim 70 degrees off
            // vertical jumps at 50 degrees.
            var angle = Vector3.Angle(Vector3.up, jumpForce);
            angle = Mathf.Clamp(angle,0,50);
            if (lookRight) angle = -angle;
            GetComponent<CharSprites>().jumpArrow.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
            jumpForce = Quaternion.Euler(0,0,angle) * Vector3.up * jumpForce.magnitude;

            // Below minForce the bar stays as it was, hidden after a cancel or abort.
            if (jumpForce.magnitude > minForce)
            {
                // Left ~ green = 0
                // Right ~ red = maxForce

                // Scale the bar from center to outwards instead OUTSIDE IN.

                float barProgress;
                // Example: a force of 150 gives progress 0.5, scale 0.325 and y 0.8555. Full force
                // gives scale 0.65 and y 1.018. For a centered unit-height bar, the lower end
                // stays at 0.693 while the top rises.
                barProgress = (jumpForce.magnitude - minForce)/(maxForce - minForce);
                var barScale = jumpBarScale * barProgress * 2;

                var bar = GetComponent<CharSprites>().jumpArrow.transform.Find("Bar");
                var scaledBar = bar.localScale;
                scaledBar.y = barScale;
                bar.localScale = scaledBar;

                var barPos = jumpBarPos - (jumpBarScale - jumpBarScale * barProgress);
                var movedBar = bar.localPosition;
                movedBar.y = barPos;
                bar.localPosition = movedBar;

                var barRenderer = (GetComponent<CharSprites>().jumpArrow.transform.Find("Bar").GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer);
                // Blends the bar material from green toward red as the charge grows.
                barRenderer.renderer.material.Lerp(arrowMatGreen, arrowMatRed, barProgress);
            }
        }
    }



    // ===========================================
    public void Main () 
    {
    }



    /// <summary>
    /// Turns a held button into a release for the next update, so an active crouch launches or
    /// aborts and walking stops when the block begins.
    /// </summary>
    public void blockInput(bool block) 
    {
        tutorialBlock = block;
        mouseButtonUp = mouseButton;
        mouseButton = false;
    }

    /// <summary>
    /// Layout is [held, pressed, released, x, y]. Flags count as true only when the value equals 1
    /// exactly.
    /// </summary>
    public void updateInput(float[] input) 
    {
        if (tutorialBlock)
        {
            if (input[0] == 1) mouseButton = true; else mouseButton = false;
            if (input[1] == 1) mouseButtonDown = true; else mouseButtonDown = false;
            if (input[2] == 1) mouseButtonUp = true; else mouseButtonUp = false;
            mousePosition.x = input[3];
            mousePosition.y = input[4];
        }
        else Debug.Log("WARNING: Fake input recieved, but movement is not blocked !  Recieved input is ignored !");
    }



    /// <summary>
    /// Maps the states to 1..7. Any other value sends 0.
    /// </summary>
    public void sendState()
    {
        var stateNumber = 0;
        if (currentState == CharStates.IDLE) stateNumber = 1;
        if (currentState == CharStates.WALKING) stateNumber = 2;
        if (currentState == CharStates.CROUCHING) stateNumber = 3;
        if (currentState == CharStates.ASCENDING) stateNumber = 4;
        if (currentState == CharStates.DESCENDING) stateNumber = 5;
        if (currentState == CharStates.LANDING) stateNumber = 6;
        if (currentState == CharStates.HANGING) stateNumber = 7;

        // BroadcastMessage also reaches child objects, so child sprite scripts can react.
        BroadcastMessage("LookingRight", lookRight, SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("RecieveState", stateNumber, SendMessageOptions.DontRequireReceiver);
    }



    /// <summary>
    /// ForceIdle and SetIdle have the same effect. None of the setters below touch physics or the
    /// jump bar.
    /// </summary>
    public void ForceIdle()
    {
        currentState = CharStates.IDLE;
    }
    /// <summary>
    /// Disabling stops Update and FixedUpdate, so input, state changes and the x clamp all pause.
    /// </summary>
    public void RemoteDisable()
    {
        this.enabled = false;
    }
    public void RemoteEnable()
    {
        this.enabled = true;
    }
    /// <summary>
    /// Only blocks starting a crouch. A crouch already in progress can still jump.
    /// </summary>
    public void Allowjump(bool _state)
    {
        allowJump = _state;
    }
    public void SetIdle()
    {
        currentState = CharStates.IDLE;
    }
    public void SetWalking()
    {
        currentState = CharStates.WALKING;
    }
    /// <summary>
    /// Nothing in this class clears fixedSpeed again.
    /// </summary>
    public void DoFixedSpeed()
    {
        fixedSpeed = true;
    }
    
}
