using UnityEngine;
using System;
using System.Collections;

public class InputController : MonoBehaviour {

	/// <summary>
	/// Each Awake overwrites this reference, so the last instance to wake is the one used.
	/// </summary>
	public static InputController instance;
	public bool freeHorizontalMovement;

	public bool swipeToMoveHorizontally;

	// If this is true, the player can move horizontally by just moving the device around in space.
	public bool accelMovementContin = true;

	// The time during which input will be accepted after it is initially rejected.
	// If the player touches the screen to jump, but the character is already in midair, the input will be accepted,
	// and the instant the character is in contact with the ground, it will jump.
	// This time is the length of time during which the input will be retained.
	// Normally this would be less than a second.
	public float queuedTime = 2.0f;

	// Tilt range mapped to the full horizontal extent when moving horizontally by accelerometer.
	public float accelRange = 0.2f;

	// When free horizontal movement is disabled and the character is thus slot bound when moving horizontally,
	// this value is the threshold for swiping in that direction to move horizontally.
	// That is, if the player swipes the screen horizontally by a value of at least swipeDistance.x, the character
	// will move to the slot in their direction.
	public Vector2 swipeDistance = new Vector2(2.0f, 2.0f); // This is in centimeters.

	public float accelerometerSensitivity = 0.1f;
	public float swipeSensitivty = 2;
	public float accelerometerRightSlotValue = 0.25f;
	float accelLastVal; // Cache for last accelerometer value.

	bool canChangeSlot = true; // Prevents slotChanging multiple times until swipe ends.
	bool acceptInput;
	PlayerController playerController;

	// These represent the DPCMs of the screen in the X and Y directions.
	// That is, a value of 50.0f means it takes 50 pixels to move 1 centimeter in either direction.
	float xDpcm, yDpcm; // Number of pixels per centimeter in either direction.

	Vector2 touchStartPosition;
	public void Awake() {
		instance = this;
		// Get size of display through the Android activity's window manager.
		using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			// Not sure why we even need this, but without it, getMetrics() gives blank display metrics.
			using (var androidClass = new AndroidJavaClass("android.util.DisplayMetrics")) {
			}

			using (var displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics")) {
				using (var activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
					using (var windowManager = activity.Call<AndroidJavaObject>("getWindowManager")) {
						using (var display = windowManager.Call<AndroidJavaObject>("getDefaultDisplay")) {
							// Get display metrics.
							display.Call("getMetrics", displayMetrics);
							// density metrics is supposed to give the amount of pixels per inch. We'll divide this by 2.54 to get the DPCM,
							// then later convert pixels/dpcm (what we have) to centimeters/dpcm (what we need).
							xDpcm = yDpcm = displayMetrics.Get<float>("density") * 160.0f / 2.54f;
						}
					}
				}
			}
		}

		// Android reports density as a multiple of 160 pixels per inch, so a density of 2.0 gives
		// 2 × 160 / 2.54 ≈ 126 pixels per centimetre. Blank metrics leave density at zero, and the
		// fallback keeps convertToCentimeters from dividing by zero.
		if (Mathf.Approximately(xDpcm, 0.0f)) {
			xDpcm = 50.0f; // Fallback DPCM in case of error. This is a very high DPCM, because we want path of least resisteance to be NOT swiping, it would be reversed if this were low.
		}
		if (Mathf.Approximately(yDpcm, 0.0f)) {
			yDpcm = 50.0f;
		}

		Debug.Log("SCREEN DPCM : " + xDpcm);
	}

	/// <summary>
	/// This must run before Update reads playerController, which stays null until this call.
	/// </summary>
	public void startGame() {
		playerController = PlayerController.instance;
		touchStartPosition = Vector2.zero;
		enabled = true; // If the instance is disabled, will take input after game is over. I'm not sure why, but enabling it by this will send OnEnable()/OnDisable() messages.
		acceptInput = true;
	}

	public void gameOver() {
		// Let's just have this disabled class not update at all when game is over.
		enabled = false;
	}

	/// <summary>
	/// Divides pixels by pixels per centimetre, so a 252 pixel drag at about 126 DPCM is about 2
	/// centimetres.
	/// </summary>
	Vector2 convertToCentimeters(Vector2 v) {
		v.y /= yDpcm;
		v.x /= xDpcm;
		return v;
	}
	public void Update() {

		if(Input.GetKeyDown(KeyCode.R))
		{GameManager.instance.Respawn();}

		// Handle touch input from device.
		if (Input.touchCount > 0) {
			// Only the first finger is read. Other touches are ignored.
			Touch theTouch = Input.GetTouch(0);

			// If this is finger press.
			if (theTouch.phase == TouchPhase.Began) {
				touchStartPosition = theTouch.position;
			}
			// If the finger is moving or being lifted from the screen while input is accepted. A
			// finger lifted within 10 pixels of its press is a tap, handled below.
			else if ((theTouch.phase == TouchPhase.Moved || theTouch.phase == TouchPhase.Ended && (theTouch.position - touchStartPosition).sqrMagnitude >= 100.0f) && acceptInput) {
				Vector2 touchFinishPosition = theTouch.position;
				Vector2 delta = touchFinishPosition - touchStartPosition;
				delta = convertToCentimeters(delta);
				Debug.Log(delta);
				// When both axes have equal size the swipe counts as vertical.
				bool isHorizontal = Mathf.Abs(delta.x) > Mathf.Abs(delta.y);
				if (!isHorizontal && Mathf.Abs(delta.y) > swipeDistance.y) { // If this is a vertical swipe.
					// Up Swipe.
					if (delta.y > 0.0f) {
						
						if (!playerController.inAir() && !GameManager.instance.isGamePaused()) {
							StopCoroutine("queuedSlide");
							Camera.main.SendMessage("OnJump", SendMessageOptions.RequireReceiver);
							playerController.jump(false, false);
						} else {
							// A new vertical swipe replaces any queued slide or jump, so only the
							// latest vertical action stays pending.
							StopCoroutine("queuedSlide");
							StopCoroutine("queuedJump"); // For spam, if we already have a jump queued, and the player tries to jump again, the queued one gets cancelled and replaced with the new one.
							// Queued coroutines are started by name so that StopCoroutine with the
							// same name can cancel them. Stopping first keeps at most one queued
							// jump running.
							StartCoroutine("queuedJump");
						}

						// Clearing acceptInput lets one swipe fire only one action. It is set
						// again when the touch ends or the finger holds still.
						acceptInput = false;
					// Down Swipe.
					} else if (delta.y < 0.0f) {
						if (!playerController.IsSliding() && !GameManager.instance.isGamePaused()) {
							StopCoroutine("queuedJump");
                            Camera.main.SendMessage("OnSlide", SendMessageOptions.RequireReceiver);
                            playerController.slide();
                        }
                        else
                        {
                            StopCoroutine("queuedSlide");
                            StopCoroutine("queuedJump");
                            StartCoroutine("queuedSlide");
                        }

                        acceptInput = false;
                    }

                    // Later movement in this touch is measured from here rather than from the
                    // first press.
                    touchStartPosition = theTouch.position;
                }
                else if (isHorizontal && Mathf.Abs(delta.x) > swipeDistance.x)
                { // If this is a horizontal swipe.
                    if (swipeToMoveHorizontally)
                    { // If swipeToMoveHorizontally is true, we need do an instantaneous slot change if we can.

                        if (playerController.abovePlatform(true))
                        {		// Above Platform allows character to move freely in platform
                            playerController.turn(delta.x > 0.0f, true);
                        }
                        else if (freeHorizontalMovement)
                        {
                            playerController.moveHorizontally(delta.x);
                        }
                        else if (canChangeSlot)
                        {
                            // Animate main camera for swipes
                            if (!GameManager.instance.isGamePaused())
                            {
                                bool right = delta.x > 0.0f;

                                // Slots are the integers -1 to 1. At an edge the sum is clamped
                                // back to the current slot, for example 1 + 1 gives 1, so no shake
                                // is sent, although changeSlots is still called.
                                SlotPosition targetSlot = (SlotPosition)Mathf.Clamp((int)playerController.getCurrentSlotPosition()
                                                                                    + (right ? 1 : -1), -1, 1);

                                if (targetSlot != playerController.getCurrentSlotPosition())
                                { // If we're not on the same slot as previously (we actually can).
                                  // Shake the camera.
                                    bool shakeRight = !right;
                                    Vector2 touchPos = theTouch.position;
                                    // Touch y starts at the bottom of the screen, so a swipe in
                                    // the lower half reverses the shake direction.
                                    if (touchPos.y < Screen.height / 2)
                                    {
                                        shakeRight = !shakeRight;
                                    }
                                    Camera.main.SendMessage("OnSlotChanged", shakeRight, SendMessageOptions.RequireReceiver);
                                }
                                playerController.changeSlots(delta.x > 0.0f);
                                // This blocks further slot changes until the touch ends or no
                                // finger is down.
                                canChangeSlot = false;
                            }
                            else
                            { // Otherwise queue the input to be executed after the pause has ended.
                              // Queue the shake direction too, since the swipe will happen later than the input.
                                bool right = delta.x > 0.0f;
                                bool shakeRight = !right;
                                Vector2 touchPos = theTouch.position;
                                if (touchPos.y < Screen.height / 2)
                                {
                                    shakeRight = !shakeRight;
                                }
                                // Example mask values: a right swipe with a left shake gives 1,
                                // and a left swipe with a right shake gives 2.
                                int swipeMask = Convert.ToInt32(right); // Bit 0 stores whether swipe was right.
                                swipeMask |= Convert.ToInt32(shakeRight) << 1; // Bit 1 stores whether the camera should shake right.
                                StopCoroutine("queuedSwipe"); // Stop previous queued swipe if any was queued.
                                StartCoroutine("queuedSwipe", swipeMask);
                            }
                        }
                    }
                    else
                    { // Otherwise turn the character.
                        playerController.turn(delta.x > 0.0f, true);
                    }
                    acceptInput = false;
                }


                // Clears both flags when the finger lifts, so the next touch starts fresh.
                if (theTouch.phase == TouchPhase.Ended)
                {
                    canChangeSlot = true;
					acceptInput = true;
                }
            } else if (theTouch.phase == TouchPhase.Stationary) {
                // Holding the finger still re-arms input, so a second swipe can fire within the
                // same touch.
                acceptInput = true;
            } 
            else if (theTouch.phase == TouchPhase.Ended || theTouch.phase == TouchPhase.Canceled) {
                canChangeSlot = true;
                // This tap test uses raw pixels, not centimetres: a squared distance under 100
                // means the finger moved less than 10 pixels.
                if ((theTouch.position - touchStartPosition).sqrMagnitude < 100.0f) // if it was a tap.
                {
                    if (acceptInput)
                    { // attack.
                        playerController.attack();
                    }
                }
                acceptInput = true;
            }
        } else { // Touch count is 0.
            canChangeSlot = true;
        }
        
        // This is solely for the accelerometer.
        checkHorizontalPosition(Input.acceleration.x); // Handle accelerometer movements.
	}

	IEnumerator queuedJump() {
		float t = 0.0f;
		// The window uses scaled frame time. If a pause sets the time scale to zero, the window
		// does not run down while paused.
		while (t < queuedTime) {

			t += Time.deltaTime;
			if (!playerController.inAir() && !GameManager.instance.isGamePaused()) {
				Camera.main.SendMessage("OnJump", SendMessageOptions.RequireReceiver);
				playerController.jump(false, true);
				break;
			}

			yield return 0;
		}
	}

	IEnumerator queuedSlide() {
		float t = 0.0f;
		while (t < queuedTime) {
			t += Time.deltaTime;
			if (!playerController.IsSliding() && !GameManager.instance.isGamePaused()) {
				Camera.main.SendMessage("OnSlide", SendMessageOptions.RequireReceiver);
				playerController.slide();
				break;
			}
			yield return 0;
		}
	}

	// Right true if move slot right, false move slot left.
	// We have to pass shakeRight separately, because since we're passing an int for efficiency,
	// the left swipe is represented by the mask being 0, and we don't want to set shakeRight
	// every single time we want to shake right.
	IEnumerator queuedSwipe(int mask) {
		bool right = (mask&1)==1;
		bool shakeRight = (mask&2)==2;
		float t = 0.0f;
		while (t < queuedTime) {
			t += Time.deltaTime;
			if (!GameManager.instance.isGamePaused()) {
				SlotPosition targetSlot = (SlotPosition)Mathf.Clamp((int)playerController.getCurrentSlotPosition()
				                                                    + (right ? 1 : -1), -1, 1);
				
				if (targetSlot != playerController.getCurrentSlotPosition()) { // If we're not on the same slot as previously (we actually can).
					// Shake the camera.
					Camera.main.SendMessage("OnSlotChanged", shakeRight, SendMessageOptions.RequireReceiver);
				}
				playerController.changeSlots(right);
				canChangeSlot = false;
				break;
			}
			yield return 0;
		}
	}

	void checkHorizontalPosition(float tiltValue) {
		
		// With continuous mode on, the tilt is applied as a relative move every frame. Otherwise
		// it sets an absolute smoothed position.
		if (accelMovementContin && freeHorizontalMovement) {
			playerController.moveHorizontally(tiltValue*accelerometerSensitivity);
		} else if (freeHorizontalMovement){
			// Clamping before the Lerp keeps the smoothed value inside the tilt range.
			accelLastVal = Mathf.Clamp (accelLastVal, -accelRange, accelRange);
			// The smoothing factor is frame time times sensitivity, for example 0.016 × 0.1 =
			// 0.0016 of the gap per frame.
			accelLastVal = Mathf.Lerp (accelLastVal, tiltValue, Time.deltaTime * accelerometerSensitivity);
			// Maps -accelRange to 0 and accelRange to 1. A tilt of 0.1 with a range of 0.2 gives
			// 0.75.
			float pos = Mathf.InverseLerp(-accelRange, accelRange, accelLastVal);
			playerController.moveHorizontallyTo(pos);
		}
	}
}
