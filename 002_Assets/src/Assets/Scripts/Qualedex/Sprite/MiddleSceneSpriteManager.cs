/*
 * Plays frame-strip sprite animations on this object's renderer by sliding the material's texture
 * offset one frame at a time and switching textures per state. Start builds one AnimationType per
 * state from the inspector arrays, and the BlackDude flag picks between two sets of states. Update
 * advances the clock, AnimateQualedex steps offsetX and may call ChangeState or fire frame events,
 * and setSprite then writes offset and scale to the material. State requests arrive through
 * RecieveState and are applied on the next Update, unless BlackDude is set or input is blocked.
 * ChangeState must run whenever currentAnimation changes, because it resets offsetX, curTime and
 * frameTriggered and resizes the quad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiddleSceneSpriteManager : MonoBehaviour
{
	public Vector2[] CathingAnimationSettings;
	/// <summary>
	/// Per catching animation, indexed by catchingAnimationNumber-1: x is the frame count of the
	/// first texture, y the frame count of the second, and z the vertical texture scale.
	/// </summary>
	public Vector3[] CathingAnimationSettings2;
	/// <summary>
	/// Two textures per catching animation, stored in pairs: animation n uses elements n*2-2 and
	/// n*2-1.
	/// </summary>
	public Texture2D[] catchingAnimations;
	public bool BlackDude;
	public Texture2D WalkOne;
	public Texture2D WalkTwo;
	public Texture2D IdleOne;
	public Texture2D IdleTwo;
	public Texture2D BlackMadWalkOne;
	public Texture2D BlackMadWalkTwo;
	public Texture2D Ascending;
	public Texture2D Descending;
	public Texture2D Landing;
	public Texture2D Hanging;
	public Texture2D Crouching;
	public Texture2D ThrowRockOne;
	public Texture2D ThrowRockTwo;
	/// <summary>
	/// IdleAnimations and IdleAnimationSettings are indexed by idle number minus one; a setting's x
	/// is the frame count, y the fps and z the number of ticks held on the last frame.
	/// </summary>
	public Texture2D[] IdleAnimations;
	public Vector3[] IdleAnimationSettings;
	/// <summary>
	/// x and y are the one-based first and last frames of a sub-loop and z is how many times to
	/// repeat it; a z of 0 or less turns the sub-loop off.
	/// </summary>
	public Vector3[] IdleAnimationFrameLoopSettings;
	public int[] IdleAudioFrameSettings;

	/// <summary>
	/// Seconds gathered since the last frame step; AnimateQualedex subtracts one frame's duration
	/// each time it steps.
	/// </summary>
	private float curTime;
	/// <summary>
	/// Left edge of the shown frame in UV units, so frame i sits at i*tileX.
	/// </summary>
	private float offsetX;
	private AnimationType currentAnimation;
	private AnimationType Walking;
	private AnimationType Cathing;
	private AnimationType Idling;
	private AnimationType IdlingTwo;
	private AnimationType ThrowRock;
	private AnimationType Crouch;
	private AnimationType Ascend;
	private AnimationType Descend;
	private AnimationType Land;
	private AnimationType BlackMadWalking;
	private AnimationType Hang;
	public int catchingAnimationNumber = 1;
	public int idleAnimationNumber = 3;
	public bool catchBlack;
	/// <summary>
	/// Set on entering cathing; while it is set, Update ignores ControllerState.
	/// </summary>
	private bool blockPlayerInput;
	/// <summary>
	/// Ticks spent held on the last frame of a ping-pong pass, compared against pingPongDelay.
	/// </summary>
	private int pingPongCounter;
	/// <summary>
	/// Number of sub-loop repeats done in the current ping-pong pass.
	/// </summary>
	private int loopCounter;
	public state currentState = state.idle;
	/// <summary>
	/// Keeps a trigger frame from firing twice while offsetX stays on it; it is cleared on wrap, on
	/// state change and when IdleAudioTimer runs out.
	/// </summary>
	private bool frameTriggered;
	private bool lookRight = true;
	/// <summary>
	/// Last state asked for through RecieveState, applied by Update.
	/// </summary>
	private state ControllerState = state.idle;
	private bool autoWalk;
	
	public AudioClip[] BlackIdleSounds;
	/// <summary>
	/// Counts down the length of a clip started by frameTriggerEvent.
	/// </summary>
	private float IdleAudioTimer;

	void Start()
	{
		if (BlackDude)
		{
			// The BlackDude set has walking, mad walking, catching, idle and rock throwing; it has
			// no crouch, jump or hang animations.
			this.Walking = new AnimationType(10f, 30f, this.WalkOne, this.WalkTwo, 10f);
			this.BlackMadWalking = new AnimationType(10f, 30f, this.BlackMadWalkOne, this.BlackMadWalkTwo, 10f);
			
			// With catchingAnimationNumber 2, this reads textures 2 and 3 and settings element 1;
			// the catching fps is fixed at 30.
			this.Cathing = new AnimationType(this.CathingAnimationSettings2[this.catchingAnimationNumber-1].x, 30f, this.catchingAnimations[this.catchingAnimationNumber*2-2], this.catchingAnimations[this.catchingAnimationNumber*2-1], this.CathingAnimationSettings2[this.catchingAnimationNumber-1].y);
			this.Cathing.scale = this.CathingAnimationSettings2[this.catchingAnimationNumber-1].z;
			this.Idling = new AnimationType(this.IdleAnimationSettings[this.idleAnimationNumber-1].x, this.IdleAnimationSettings[this.idleAnimationNumber-1].y, this.IdleAnimations[this.idleAnimationNumber-1], true, true, (int)this.IdleAnimationSettings[this.idleAnimationNumber-1].z);
			this.currentAnimation = this.Idling;
			// Only idle animations with a positive repeat count get a sub-loop.
			if (this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].z > 0f)
			{
				this.Idling.loopFrames = true;
				this.Idling.frameLoopStart = (int)this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].x;
				this.Idling.frameLoopEnd = (int)this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].y;
				this.Idling.timesToLoop = (int)this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].z;
			}
			this.ThrowRock = new AnimationType (10f, 20f, this.ThrowRockOne, this.ThrowRockTwo, 10f);
			// Fires event 1 (rock spawn) when offsetX reaches frame index 7 of the first texture,
			// which is the eighth of its 10 frames, and then returns to hunting.
			this.ThrowRock.triggerFrame = 7;
			this.ThrowRock.triggerEventNumber = 1;
			this.ThrowRock.PlayOnce = true;
			this.ThrowRock.ChangeToState = state.hunting;
		}
		else
		{
			this.Walking = new AnimationType(10f, 60f, this.WalkOne, this.WalkTwo, 10f);
			
			this.Cathing = new AnimationType(this.CathingAnimationSettings2[this.catchingAnimationNumber-1].x, 30f, this.catchingAnimations[this.catchingAnimationNumber*2-2], this.catchingAnimations[this.catchingAnimationNumber*2-1], this.CathingAnimationSettings2[this.catchingAnimationNumber-1].y);
			this.Cathing.scale = this.CathingAnimationSettings2[this.catchingAnimationNumber-1].z;
			this.Idling = new AnimationType(this.IdleAnimationSettings[this.idleAnimationNumber-1].x, this.IdleAnimationSettings[this.idleAnimationNumber-1].y, this.IdleAnimations[this.idleAnimationNumber-1], true, true, (int)this.IdleAnimationSettings[this.idleAnimationNumber-1].z);
			this.IdlingTwo = new AnimationType (20f, 15f, this.IdleTwo, true, true, 5);
			// Hold stops on the last frame until the state changes.
			this.Crouch = new AnimationType(3f, 15f, Crouching);
			this.Crouch.Hold = true;
			this.Ascend = new AnimationType(4f, 15f, this.Ascending);
			this.Ascend.Hold = true;
			this.Descend = new AnimationType(3f, 15f, this.Descending);
			this.Descend.Hold = true;
			this.Land = new AnimationType(3f, 15f, this.Landing);
			// Land plays once and then switches to idle.
			this.Land.PlayOnce = true;
			this.Land.ChangeToState = state.idle;
			this.Hang = new AnimationType(12f, 15f, this.Hanging);
			
			this.currentAnimation = this.Idling;
			if (this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].z > 0f)
			{
				this.Idling.loopFrames = true;
				this.Idling.frameLoopStart = (int)this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].x;
				this.Idling.frameLoopEnd = (int)this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].y;
				this.Idling.timesToLoop = (int)this.IdleAnimationFrameLoopSettings[this.idleAnimationNumber - 1].z;
			}
		}
		
		//Set Qualedex backround image
		Vector3 s = transform.localScale;
		// Sizes the quad to one frame's aspect ratio: a 1000×200 texture with 10 frames gives
		// 1000/10/200 = 0.5 times the height. xCount is a float, so the division is not done in
		// integers.
		s.x = currentAnimation.tex.width / currentAnimation.xCount / currentAnimation.tex.height * s.y;
		transform.localScale = s;
		renderer.material.mainTexture = currentAnimation.tex;
		
		Vector3 pos = transform.position;
		// Moves the object up by half of the height above 1, so a taller quad grows upward from
		// the same base.
		pos.y = pos.y + (s.y - 1) / 2;
		transform.position = pos;
	}
	
	void Update()
	{
		// The BlackDude is never driven by ControllerState; it changes state only through its own
		// animation ends and outside ChangeState calls.
		if (ControllerState != currentState && !BlackDude && !blockPlayerInput)
		{
			ChangeState(ControllerState);
		}
		curTime += Time.deltaTime;
		AnimateQualedex();
		setSprite();
		// Feeds the parent a steady move-right input every frame through updateInput, using the
		// same five-value layout as the idle branch of ChangeState.
		if(autoWalk)
		{
			//0 left, 1 right, 2 talk, mouse screenX, mouse screenY
			float[] input = new float[5];
			input[0] = 0;
			input[1] = 1;
			input[2] = 0;
			input[3] = (int)(Camera.main.WorldToScreenPoint (Camera.main.transform.position).x+Screen.width/2);
			input[4] = (int)Camera.main.WorldToScreenPoint (Camera.main.transform.position).y;
			transform.parent.SendMessage("updateInput", input);
		}
		if(IdleAudioTimer > 0)
		{
			IdleAudioTimer -= Time.deltaTime;
			
			// Once the clip has had time to finish, frameTriggered is cleared so the trigger frame
			// can fire again.
			if(IdleAudioTimer <= 0)
			{
				IdleAudioTimer = 0;
				frameTriggered = false;
			}
		}
	}
	
	/// <summary>
	/// Steps at most one frame per call, then checks whether the current frame is the trigger
	/// frame. Each kind of animation (two textures, ping-pong, hold, plain loop) has its own rule
	/// for what happens at the end of a strip.
	/// </summary>
	public void AnimateQualedex()
	{
		// At 15 fps one frame lasts about 0.067 s; the remainder stays in curTime so the timing
		// does not drift.
		if (curTime >= (1 / currentAnimation.fps))
		{
			curTime -= (1 / currentAnimation.fps);
			if(currentAnimation.twoTextures)
			{
				// The right edge of the frame is compared with 0.99 of the strip width so float
				// error does not stop the last step: with 10 frames, offsetX goes 0, 0.1 … 0.9 and
				// stops there because 1.0 < 0.99 is false.
				if(currentAnimation.currentTexture == 1 && currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
				{
					offsetX += currentAnimation.tileX;
				}
				else if(currentAnimation.currentTexture == 2 && currentAnimation.tileXTwo+offsetX < currentAnimation.xCountTwo*currentAnimation.tileXTwo*.99)
				{
					offsetX += currentAnimation.tileXTwo;
				}
				else if(currentState == state.cathing && currentAnimation.currentTexture == 2)
				{
					if(BlackDude)
					{
						ChangeState(state.hunting);
						currentAnimation.fps = 30f * 1.7f;
					}
					else
					{
						ChangeState(state.idle);
					}
				}
				else if (currentAnimation.currentTexture == 1)
				{
					offsetX = 0;
					currentAnimation.currentTexture = 2;
					renderer.material.mainTexture = currentAnimation.texTwo;
				}
				else
				{
					offsetX = 0;
					frameTriggered = false;
					currentAnimation.currentTexture = 1;
					renderer.material.mainTexture = currentAnimation.tex;
					if(currentAnimation.PlayOnce)
					{
						ChangeState(state.hunting);
					}
				}
			}
			else if(currentAnimation.pingpong)
			{
				if(!currentAnimation.loopFrames)
				{
					if (currentAnimation.forward && currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
					{
						offsetX += currentAnimation.tileX;
					}
					else if (!currentAnimation.forward && currentAnimation.tileX+offsetX > currentAnimation.tileX*1.01)
					{
						offsetX -= currentAnimation.tileX;
					}
					else if (currentAnimation.forward && pingPongCounter < currentAnimation.pingPongDelay)
					{
						pingPongCounter += 1;
					}
					else if(currentAnimation.PlayOnce && !currentAnimation.forward)
					{
						currentAnimation.forward = true;
						pingPongCounter = 0;
						ChangeState(currentAnimation.ChangeToState);
					}
					else
					{
						currentAnimation.forward = !currentAnimation.forward;
						pingPongCounter = 0;
						if(BlackDude && currentAnimation.forward && currentAnimation == Idling)playIdleSoundFunction();
						if (currentAnimation.forward && currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
						{
							offsetX += currentAnimation.tileX;
						}
						else if (!currentAnimation.forward && currentAnimation.tileX+offsetX > currentAnimation.tileX*1.01)
						{
							offsetX -= currentAnimation.tileX;
						}
					}
				}
				else
				{
					if (currentAnimation.forward && currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
					{
						if(loopCounter < currentAnimation.timesToLoop)
						{
							// With frameLoopStart 3 and frameLoopEnd 6, the forward pass turns
							// back on reaching zero-based frame 5 (6 > 5.94), steps back to frame
							// 2 (3 < 3.96), counts one repeat and goes forward again, so frames
							// 2–5 cycle.
							if(currentAnimation.loopFrames && !currentAnimation.loopingBack && currentAnimation.tileX+offsetX > currentAnimation.frameLoopEnd*currentAnimation.tileX*.99)
							{
								currentAnimation.loopingBack = true;
								offsetX -= currentAnimation.tileX;
							}
							else if(currentAnimation.loopingBack)
							{
								offsetX -= currentAnimation.tileX;
								if(currentAnimation.tileX+offsetX < (currentAnimation.frameLoopStart+1)*currentAnimation.tileX*.99)
								{
									loopCounter += 1;
									currentAnimation.loopingBack = false;
								}
							}
							else
							{
								offsetX += currentAnimation.tileX;
							}
						}
						else
						{
							offsetX += currentAnimation.tileX;
						}
					}
					else if (!currentAnimation.forward && currentAnimation.tileX+offsetX > currentAnimation.tileX*1.01)
					{
						if(loopCounter < currentAnimation.timesToLoop)
						{
							if(currentAnimation.loopFrames && !currentAnimation.loopingBack && currentAnimation.tileX+offsetX > currentAnimation.frameLoopEnd*currentAnimation.tileX*.99)
							{
								currentAnimation.loopingBack = true;
								offsetX -= currentAnimation.tileX;
							}
							else if(currentAnimation.loopingBack)
							{
								offsetX -= currentAnimation.tileX;
								if(currentAnimation.tileX+offsetX < (currentAnimation.frameLoopStart+1)*currentAnimation.tileX*.99)
								{
									loopCounter += 1;
									currentAnimation.loopingBack = false;
								}
							}
							else
							{
								offsetX += currentAnimation.tileX;
							}
						}
						else
						{
							offsetX -= currentAnimation.tileX;
						}
					}
					else if (currentAnimation.forward && pingPongCounter < currentAnimation.pingPongDelay)
					{
						pingPongCounter += 1;
					}
					else if(currentAnimation.PlayOnce && currentAnimation.forward)
					{
						currentAnimation.forward = true;
						pingPongCounter = 0;
						loopCounter = 0;
						ChangeState(currentAnimation.ChangeToState);
					}
					else
					{
						currentAnimation.forward = !currentAnimation.forward;
						pingPongCounter = 0;
						loopCounter = 0;
						// Applies the sub-loop stepping rule once in the new direction, so the
						// turnaround tick also moves a frame.
						PingpongLoopFunction();
						if(BlackDude && currentAnimation.forward && currentAnimation == Idling)playIdleSoundFunction();
					}
				}
			}
			else if(currentAnimation.Hold)
			{
				// A held animation stays on its last frame; ChangeState is the only way out.
				if (currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
				{
					offsetX += currentAnimation.tileX;
				}
				else
				{
					
				}
			}
			else
			{
				if (currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
				{
					offsetX += currentAnimation.tileX;
				}
				else if(currentState == state.cathing)
				{
					if(BlackDude)
					{
						ChangeState(state.hunting);
						currentAnimation.fps = 30f * 1.7f;
					}
					else
					{
						ChangeState(state.idle);
					}
				}
				else
				{
					// A plain animation either hands over to ChangeToState or wraps to frame 0.
					// ChangeState has already reset offsetX, so setting it here again has no
					// further effect on that path.
					if(currentAnimation.PlayOnce)
					{
						ChangeState(currentAnimation.ChangeToState);
					}
					offsetX = 0;
					frameTriggered = false;
				}
			}
		}
		
		// triggerFrame is a zero-based frame index, matched by offset: frame 7 with 10 frames
		// matches offsetX near 0.7, within 0.01.
		if(currentAnimation.triggerFrame > 0 && !frameTriggered)
		{
			if(currentAnimation.twoTextures)
			{
				if(currentAnimation.triggerFrame <= currentAnimation.xCount)
				{
					if(Mathf.Abs(currentAnimation.tileX*currentAnimation.triggerFrame - offsetX) < 0.01f)
					{
						frameTriggered = true;
						frameTriggerEvent();
					}
				}
				else
				{
					// For two-texture animations, a trigger number above xCount points into the
					// second texture: with xCount 10, trigger 12 means frame 2 of texTwo.
					if(currentAnimation.currentTexture == 2 && Mathf.Abs(currentAnimation.tileXTwo*(currentAnimation.triggerFrame-currentAnimation.xCount) - offsetX) < 0.01f)
					{
						frameTriggered = true;
						frameTriggerEvent();
					}
				}
			}
			else if(currentAnimation.pingpong && currentAnimation.forward)
			{
				if(currentAnimation.loopFrames)
				{
					// With a sub-loop, the trigger fires only while loopCounter is exactly 1, so
					// it fires in the pass after the first repeat has finished.
					if(loopCounter == 1 && Mathf.Abs(currentAnimation.tileX*currentAnimation.triggerFrame - offsetX) < 0.01f)
					{
						frameTriggered = true;
						frameTriggerEvent();
					}
				}
				else if(Mathf.Abs(currentAnimation.tileX*currentAnimation.triggerFrame - offsetX) < 0.01f)
				{
					frameTriggered = true;
					frameTriggerEvent();
				}
			}
			else if(Mathf.Abs(currentAnimation.tileX*currentAnimation.triggerFrame - offsetX) < 0.01f)
			{
				frameTriggered = true;
				frameTriggerEvent();
			}
		}
	}
	
	//Sets the updates the GUI texture to show the sprite
	public void setSprite()
	{
		if(BlackDude)
		{
			renderer.material.mainTextureOffset = new Vector2(offsetX, 0);
			if(currentAnimation.twoTextures)
			{
				if(currentAnimation.currentTexture == 1)
				{
					renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
				}
				else
				{
					renderer.material.mainTextureScale = new Vector2(currentAnimation.tileXTwo, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
				}
			}
			else
			{
				renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
			}	
		}
		if(!BlackDude)
		{
			//Right Situation
			if(lookRight)
			{
				renderer.material.mainTextureOffset = new Vector2(offsetX, 0);
				if(currentAnimation.twoTextures)
				{
					if(currentAnimation.currentTexture == 1)
					{
						renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
					}
					else
					{
						renderer.material.mainTextureScale = new Vector2(currentAnimation.tileXTwo, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
					}
				}
				else
				{
					renderer.material.mainTextureScale = new Vector2(currentAnimation.tileX, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
				}
			}
			//Left Situation
			else
		{
				renderer.material.mainTextureOffset = new Vector2(offsetX+currentAnimation.tileX, 0);
				if(currentAnimation.twoTextures)
				{
					if(currentAnimation.currentTexture == 1)
					{
						renderer.material.mainTextureScale = new Vector2(-currentAnimation.tileX, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
					}
					else
					{
						renderer.material.mainTextureScale = new Vector2(-currentAnimation.tileXTwo, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
					}
				}
				else
				{
					renderer.material.mainTextureScale = new Vector2(-currentAnimation.tileX, 1.0f/Mathf.Clamp(currentAnimation.scale, 0f, 1f));
				}
			}
		}
	}
	
	/// <summary>
	/// Stops audio and any pending delayed idle sound, chooses the new animation, resets frame
	/// timing and offset, refits the quad to the new frame size and draws the first frame at once.
	/// An idle sound queued by setNewIdleAnimation here starts after StopAllCoroutines, so it
	/// survives.
	/// </summary>
	public void ChangeState(state S)
	{
		audio.Stop();
		StopAllCoroutines();
		switch (S)
		{
		case state.cathing:
			blockPlayerInput = true;
			// Only the non-BlackDude set creates IdlingTwo. Below level 10, it picks the next idle
			// from numbers 2 to IdleAnimations.Length, because the int Random.Range excludes its
			// upper bound and idle 1 is never chosen here.
			if(IdlingTwo != null && container.levelReached != 10)
			{
				setNewIdleAnimation(UnityEngine.Random.Range(2, IdleAnimations.Length+1));
			}
			currentAnimation = Cathing;
			// Resets the texture so a repeat catch starts from its first strip.
			currentAnimation.currentTexture = 1;
			catchBlack = false;
			if(BlackDude)
			{
				// From here on the BlackDude's hunting state uses the mad walk.
				Walking = BlackMadWalking;
			}
			break;
		case state.hunting:
			currentAnimation = Walking;
			if(Walking.twoTextures)
			{
				currentAnimation.currentTexture = 1;
			}
			break;
		case state.idle:
			if(currentState == state.cathing && !BlackDude)
			{
				// At level 10, leaving the catch hands the parent over to physics, turns off
				// SimplePlayerMovement, blocks its input and sends one move-left input.
				if(container.levelReached == 10)
				{
					transform.parent.rigidbody.useGravity = true;
					transform.parent.rigidbody.isKinematic = false;
					transform.parent.collider.enabled = true;
					transform.parent.SendMessage("RemoteEnable");
					transform.parent.GetComponent<SimplePlayerMovement>().enabled = false;
					blockPlayerInput = false;
					transform.parent.SendMessage("blockInput", true);
					float[] input = new float[5];
					input[0] = 1;
					input[1] = 0;
					input[2] = 0;
					input[3] = (int)(Camera.main.WorldToScreenPoint (Camera.main.transform.position).x+Screen.width/2);
					input[4] = (int)Camera.main.WorldToScreenPoint (Camera.main.transform.position).y;
					transform.parent.SendMessage("updateInput", input);
				}
				
			}
			if(BlackDude)
			{
				// Passing 0 picks a random idle animation from all of them.
				setNewIdleAnimation(0);
			}
			currentAnimation = Idling;
			break;
		case state.crouch:
			currentAnimation = Crouch;
			break;
		case state.ASCENDING:
			currentAnimation = Ascend;
			break;
		case state.DESCENDING:
			currentAnimation = Descend;
			break;
		case state.LANDING:
			currentAnimation = Land;
			break;
		case state.HANGING:
			currentAnimation = Hang;
			break;
		case state.throwobject:
			currentAnimation = ThrowRock;
			break;
		}
		
		//Set Qualedex backround image
		frameTriggered = false;
		curTime = 0;
		offsetX = 0;
		Vector3 s = transform.localScale;
		// Uses the same frame-aspect sizing as Start, so the quad width follows each animation's
		// frame size.
		s.x = currentAnimation.tex.width / currentAnimation.xCount / currentAnimation.tex.height * s.y;
		transform.localScale = s;
		renderer.material.mainTexture = currentAnimation.tex;
		currentState = S;
		setSprite();
	}
	
	/// <summary>
	/// Same sub-loop stepping as the looping ping-pong branch, used right after a direction change.
	/// </summary>
	private void PingpongLoopFunction()
	{
		if (currentAnimation.forward && currentAnimation.tileX+offsetX < currentAnimation.xCount*currentAnimation.tileX*.99)
		{
			if(loopCounter < currentAnimation.timesToLoop)
			{
				if(currentAnimation.loopFrames && !currentAnimation.loopingBack && currentAnimation.tileX+offsetX > currentAnimation.frameLoopEnd*currentAnimation.tileX*.99)
				{
					currentAnimation.loopingBack = true;
					offsetX -= currentAnimation.tileX;
				}
				else if(currentAnimation.loopingBack)
				{
					offsetX -= currentAnimation.tileX;
					if(currentAnimation.tileX+offsetX < (currentAnimation.frameLoopStart+1)*currentAnimation.tileX*.99)
					{
						loopCounter += 1;
						currentAnimation.loopingBack = false;
					}
				}
				else
				{
					offsetX += currentAnimation.tileX;
				}
			}
			else
			{
				offsetX += currentAnimation.tileX;
			}
		}
		else if (!currentAnimation.forward && currentAnimation.tileX+offsetX > currentAnimation.tileX*1.01)
		{
			if(loopCounter < currentAnimation.timesToLoop)
			{
				if(currentAnimation.loopFrames && !currentAnimation.loopingBack && currentAnimation.tileX+offsetX > currentAnimation.frameLoopEnd*currentAnimation.tileX*.99)
				{
					currentAnimation.loopingBack = true;
					offsetX -= currentAnimation.tileX;
				}
				else if(currentAnimation.loopingBack)
				{
					offsetX -= currentAnimation.tileX;
					if(currentAnimation.tileX+offsetX < (currentAnimation.frameLoopStart+1)*currentAnimation.tileX*.99)
					{
						loopCounter += 1;
						currentAnimation.loopingBack = false;
					}
				}
				else
				{
					offsetX += currentAnimation.tileX;
				}
			}
			else
			{
				offsetX -= currentAnimation.tileX;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds Idling from the settings arrays for a one-based idle number, or a random one when
	/// given 0. The new object starts fresh with forward set and no loop in progress. The BlackDude
	/// also queues that idle's sound.
	/// </summary>
	private void setNewIdleAnimation(int number)
	{
		idleAnimationNumber = number;
		if(idleAnimationNumber == 0)
		{
			idleAnimationNumber = UnityEngine.Random.Range(1, IdleAnimations.Length+1);
		}
		Idling = new AnimationType(IdleAnimationSettings[idleAnimationNumber-1].x, IdleAnimationSettings[idleAnimationNumber-1].y, IdleAnimations[idleAnimationNumber-1], true, true, (int)IdleAnimationSettings[idleAnimationNumber-1].z);
		if(IdleAnimationFrameLoopSettings[idleAnimationNumber-1].z > 0)
		{
			Idling.loopFrames = true;
			Idling.frameLoopStart = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber-1].x;
			Idling.frameLoopEnd = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber-1].y;
			Idling.timesToLoop = (int)IdleAnimationFrameLoopSettings[idleAnimationNumber-1].z;
		}
		if(BlackDude)
		{
			playIdleSoundFunction();
		}
	}
	
	/// <summary>
	/// Event 1 spawns a rock through RockSpawner; events 2–6 play BlackIdleSounds[event-2] and set
	/// IdleAudioTimer to that clip's length. Other numbers do nothing.
	/// </summary>
	private void frameTriggerEvent()
	{
		switch(currentAnimation.triggerEventNumber)
		{
		case 1://Black Rock Throw
			GetComponent<RockSpawner>().SpawnRock();
			break;
		case 2://Idle Sound 1
			audio.clip = BlackIdleSounds[0];
			audio.Play();
			IdleAudioTimer = BlackIdleSounds[0].length;
			break;
		case 3://Idle Sound 2
			audio.clip = BlackIdleSounds[1];
			audio.Play();
			IdleAudioTimer = BlackIdleSounds[1].length;
			break;
		case 4://Idle Sound 3
			audio.clip = BlackIdleSounds[2];
			audio.Play();
			IdleAudioTimer = BlackIdleSounds[2].length;
			break;
		case 5://Idle Sound 4
			audio.clip = BlackIdleSounds[3];
			audio.Play();
			IdleAudioTimer = BlackIdleSounds[3].length;
			break;
		case 6://Idle Sound 5
			audio.clip = BlackIdleSounds[4];
			audio.Play();
			IdleAudioTimer = BlackIdleSounds[4].length;
			break;
		}
	}
	
	/// <summary>
	/// Waits the given seconds, then plays BlackIdleSounds[clip]; ChangeState cancels it if it runs
	/// first.
	/// </summary>
	IEnumerator playIdleSound(int clip, float time)
	{
		yield return new WaitForSeconds(time);
		
		audio.clip = BlackIdleSounds[clip];
		audio.Play();
	}
	
	/// <summary>
	/// Does nothing while audio is playing. Idle 1 plays clip 0 after 0.3 s, idles 2–5 play clip
	/// number-1 after 0.5 s, and other numbers play nothing.
	/// </summary>
	private void playIdleSoundFunction()
	{
		if(!audio.isPlaying)
		{
			switch(idleAnimationNumber)
			{
			case 1:
				StartCoroutine(playIdleSound(0,.3f));
				break;
			case 2:
				StartCoroutine(playIdleSound(1,.5f));
				break;
			case 3:
				StartCoroutine(playIdleSound(2,.5f));
				break;
			case 4:
				StartCoroutine(playIdleSound(3,.5f));
				break;
			case 5:
				StartCoroutine(playIdleSound(4,.5f));
				break;
			}
		}
	}
	
	/// <summary>
	/// Settings and play-state for one frame-strip animation; tileX is the UV width of one frame,
	/// 1/xCount. Fields such as forward, loopingBack and currentTexture change during play, so each
	/// instance is shared by whoever plays it.
	/// </summary>
	class AnimationType
	{
		public float xCount;
		public float xCountTwo;
		public float tileX;
		public float tileXTwo;
		public float fps;
		public Texture2D tex;
		public Texture2D texTwo;
		public bool twoTextures;
		public int currentTexture;
		public bool pingpong;
		public int pingPongDelay;
		public bool loopFrames;
		public int frameLoopStart;
		public int frameLoopEnd;
		public int timesToLoop;
		public bool loopingBack;
		public bool forward = true;
		public float scale = 1;
		public int triggerFrame = -1;
		public int triggerEventNumber;
		public bool Hold;
		public bool PlayOnce;
		public state ChangeToState = state.idle;
		
		public AnimationType(float xC,float f, Texture2D t1)
		{
			tex = t1;
			xCount = xC;
			fps = f;
			tileX = 1f/xCount;
		}
		
		/// <summary>
		/// Two-strip animation played as tex then texTwo, each with its own frame count and tile
		/// width.
		/// </summary>
		public AnimationType(float xC,float f, Texture2D t1, Texture2D t2, float xC2)
		{
			tex = t1;
			texTwo = t2;
			twoTextures = true;
			xCount = xC;
			xCountTwo = xC2;
			fps = f;
			tileX = 1f/xCount;
			tileXTwo = 1f/xCountTwo;
			currentTexture = 1;
		}
		
		/// <summary>
		/// Always makes a ping-pong animation; count becomes pingPongDelay, the ticks held on the
		/// last frame.
		/// </summary>
		public AnimationType(float xC,float f, Texture2D t1, bool pingPong, bool delay, int count)
		{
			tex = t1;
			xCount = xC;
			fps = f;
			tileX = 1f/xCount;
			pingpong = true;
			pingPongDelay = count;
		}
	}
	
	/// <summary>
	/// Codes 1–7 map to idle, hunting, crouch, ascending, descending, landing and hanging, and
	/// other values are ignored. The change takes effect on the next Update.
	/// </summary>
	public void RecieveState (int val)
	{
		if (val == 1) { ControllerState = state.idle; }
		if (val == 2) { ControllerState = state.hunting; }
		if (val == 3) { ControllerState = state.crouch; }
		if (val == 4) { ControllerState = state.ASCENDING; }
		if (val == 5) { ControllerState = state.DESCENDING; }
		if (val == 6) { ControllerState = state.LANDING; }
		if (val == 7) { ControllerState = state.HANGING; }
	}
	
	public void LookingRight(bool looksRight)
	{
		lookRight = looksRight;
	}
	
	/// <summary>
	/// Rebuilds Cathing from the catching arrays; it takes effect the next time ChangeState enters
	/// cathing.
	/// </summary>
	public void SetCatchingAnimation(int val)
	{
		catchingAnimationNumber = val;
		if(BlackDude)
		{
			Cathing = new AnimationType(this.CathingAnimationSettings2[this.catchingAnimationNumber-1].x, 30f, this.catchingAnimations[this.catchingAnimationNumber*2-2], this.catchingAnimations[this.catchingAnimationNumber*2-1], this.CathingAnimationSettings2[this.catchingAnimationNumber-1].y);
			Cathing.scale = this.CathingAnimationSettings2[this.catchingAnimationNumber-1].z;
		}
		else
		{
			Cathing = new AnimationType(this.CathingAnimationSettings2[this.catchingAnimationNumber-1].x, 30f, this.catchingAnimations[this.catchingAnimationNumber*2-2], this.catchingAnimations[this.catchingAnimationNumber*2-1], this.CathingAnimationSettings2[this.catchingAnimationNumber-1].y);
			Cathing.scale = this.CathingAnimationSettings2[this.catchingAnimationNumber-1].z;
		}
	}
	
	public enum state { hunting, cathing, idle, crouch, ASCENDING, DESCENDING, LANDING, HANGING, throwobject };
}
