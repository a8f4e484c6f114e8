/*
 * Draws the in-game overlay with Unity's immediate-mode GUI: a slide-out pause menu with rewind,
 * restart, exit and a volume slider, cutscene letterbox stripes, a busy indicator, cross-fading
 * tutorial pictures and an optional FPS readout. Update reads touches, moves the stripe position,
 * manages screen sleep and closes the open menu on a fresh tap away from the pause button. OnGUI
 * moves pauseMenuTimer toward pauseMenuTimerTarget and handles mouse, touch and key input for the
 * menu. PauseMenuButtonPressed flips that target and, when pauseGameWhileMenuOpened is set, stops
 * or restarts time and audio. Level changes all end in the LoadLevel coroutine, which the static
 * anotherLevelLoading flag and the processingTimer countdown hold off.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(CameraMovement))]
[AddComponentMenu("Hero/GUI controller")]
public class GUIController : MonoBehaviour {

	[DoNotSerialize] public Texture pauseMenuButtonTexture;
	[DoNotSerialize] public Texture rewindMenuButtonTexture;
	[DoNotSerialize] public Texture restartMenuButtonTexture;
	[DoNotSerialize] public Texture exitMenuButtonTexture;
	[DoNotSerialize] public Texture volumeIconTexture;
	[DoNotSerialize] public Texture volumeSliderBckgTexture;
	[DoNotSerialize] public Texture volumeSliderPinTexture;
	[DoNotSerialize] public AudioClip volumeChangedSound;
	[DoNotSerialize] public GUIStyle menuGUIStyle;
	/// <summary>
	/// True from a mouse press that starts on the slider until release, so dragging keeps adjusting
	/// volume even after the pointer leaves the slider's rectangle.
	/// </summary>
	[DoNotSerialize] private bool settingVolume = false;

	[DoNotSerialize] public AudioListener[] allAudioListenersInScene;
	/// <summary>
	/// Volume in the range 0 to 100, shared by all instances; divided by 100 for
	/// AudioListener.volume and saved whenever the pause button is handled.
	/// </summary>
	[DoNotSerialize] public static float volume;

	/// <summary>
	/// Highlighted menu entry, set by arrow keys, mouse hover, clicks and slider drags; Outside is
	/// used when the pointer wanders off every control.
	/// </summary>
	private PauseMenuButton selectedPauseMenuButton = PauseMenuButton.Resume;

	[DoNotSerialize] public Texture cutsceneIco;
	[DoNotSerialize] public Texture loadingIco;

	[DoNotSerialize] public static Texture tutorialTexture;
	[DoNotSerialize] public static Texture tutorialPrev;
	/// <summary>
	/// Fraction of screen height that caps the drawn tutorial height; Infinity leaves only the
	/// quarter-screen and texture-height limits.
	/// </summary>
	[DoNotSerialize] public static float tutorialTextureMaxH = Mathf.Infinity;
	[DoNotSerialize] public static float tutorialPrevMaxH = Mathf.Infinity;
	/// <summary>
	/// Fade level from 0 to 1, stepped in OnGUI by deltaTime/5, so a full fade in or out takes five
	/// seconds.
	/// </summary>
	[DoNotSerialize] public static float tutorialTextureAlpha;
	[DoNotSerialize] public static bool showingTutorialTexture;

	[DoNotSerialize] public bool pauseGameWhileMenuOpened;
	/// <summary>
	/// Divided by 90 and used as the Lerp factor each Update; a speed of 1 covers 1/90 of the
	/// remaining distance per frame.
	/// </summary>
	[DoNotSerialize] public float blackStripesSpeedIn = 1;
	[DoNotSerialize] public float blackStripesSpeedOut = 1;
	/// <summary>
	/// Fraction of screen height each stripe covers when blackStripesPos is 1; 0.125 on a 720-pixel
	/// screen gives 90-pixel stripes.
	/// </summary>
	[DoNotSerialize] public float blackStripeHeight = 0.125f;

	private static float lastLoad;
	/// <summary>
	/// FPS is averaged over half-second windows.
	/// </summary>
	private float updateInterval = 0.5f;
	private double lastInterval; // Last interval end time
	private int frames = 0; // Frames over current interval
	private float fps; // Current FPS

	private static bool justReloaded;

	/// <summary>
	/// Set when a level load starts and cleared in Awake; while true, pause, reload, rewind and
	/// main-menu requests are ignored.
	/// </summary>
	[HideInInspector]
	[DoNotSerialize]
	public static bool anotherLevelLoading;

	/// <summary>
	/// A 1x1 black texture stretched over the screen for dimming and over the stripe rectangles.
	/// </summary>
	private Texture2D onePixBlackTexture;
	/// <summary>
	/// Stripe position: 0 hidden, 1 fully in. Lerp aims past the ends (1.25 and -0.25) so the value
	/// actually crosses 1 or 0 in finite frames and then stops changing, instead of creeping toward
	/// the end forever.
	/// </summary>
	private float blackStripesPos;
	/// <summary>
	/// Real-time stamp of the previous OnGUI call, giving a frame delta that ignores Time.timeScale
	/// so the menu still animates while the game is paused.
	/// </summary>
	private float myDeltaTimeHelper;
	/// <summary>
	/// Starts far in the past so the first press is not swallowed by the one-second debounce.
	/// </summary>
	private float lastRealtimeSinceStartupPauseMenuButtonPressed = -1000000;
	private bool backButtonPressed;
	private bool alreadyTouching;
	/// <summary>
	/// Starts true, so keyboard menu actions need a pass with no menu key held while the menu is
	/// showing before they respond.
	/// </summary>
	private bool keyAlreadyPressed = true;

	/// <summary>
	/// Static fields outlive a scene load, so the loading flag is cleared here for the new scene
	/// and the saved volume is read back.
	/// </summary>
	public void Awake() {
		anotherLevelLoading = false;
		volume = PersistenceManager.GetSavedVolume();
	}

	public void Start() {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		onePixBlackTexture = new Texture2D(1,1);
		onePixBlackTexture.SetPixel(0,0,Color.black);
		onePixBlackTexture.Apply();
		// Shows the busy overlay for the first 20 OnGUI calls; while it counts down, pausing and
		// level changes are refused.
		processingTimer = 20;

		//Control the size of the pause buttons
		if (MySettings.IsForPC()) pauseButtonsSize = (int)Mathf.Min(pauseMenuButtonTexture.height, Screen.height/12f);
		else pauseButtonsSize = (int)Mathf.Min(pauseMenuButtonTexture.height, Screen.height/9f);

		// Keeps listeners assigned in advance and searches the scene only when none were given.
		if (allAudioListenersInScene == null || allAudioListenersInScene.Length == 0) allAudioListenersInScene = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		UpdateVolume();
	}

	/// <summary>
	/// Brings the busy overlay back for another 20 OnGUI calls after a deserialize.
	/// </summary>
	public void OnDeserialized() {
		processingTimer = 20;
	}

	public void Update() {
		//Improve battery life on iphone/ipad/android
		if (Time.frameCount % 50 == 0) { //accessing Screen.sleepTimeout apparently uses lots CPU :/
			// Checked only every 50th frame. The system sleep setting is restored only when the
			// player has control, the camera is fixed, no busy overlay shows and minStayAwakeSecs
			// have passed since the screen was last forced awake; otherwise it is forced awake and
			// the time restamped.
			if (GlobalUpdater.PlayerControlsEnabled() && GlobalUpdater.CameraFixed() && processingTimer <= 0) {
				if (lastTimeNeverSleepSet + minStayAwakeSecs < Time.realtimeSinceStartup) Screen.sleepTimeout = SleepTimeout.SystemSetting;
			} else {
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				lastTimeNeverSleepSet = Time.realtimeSinceStartup;
			}
		}

		//Know whether the player is touching the screen
		Vector2 touchPos = Vector2.zero;
		// A zero vector stands for "no touch", so a touch exactly at the screen origin counts as
		// none; a held mouse button overrides the touch position.
		if (Input.touchCount >= 1) touchPos = Input.GetTouch(0).position;
		if (Input.GetMouseButton(0)) touchPos = Input.mousePosition;

		//Making the black stripes on top/bottom appear/disappear, making them visible only if also showBlackStripesInCutscene is enabled
		if (!GlobalUpdater.PlayerControlsEnabled()) {
			// Moves only while below 1, so once the Lerp carries it past 1 it stays there until
			// player control returns.
			if (blackStripesPos < 1) blackStripesPos = Mathf.Lerp(blackStripesPos,1.25f,blackStripesSpeedIn/90);
		} else {
			if (blackStripesPos > 0) blackStripesPos = Mathf.Lerp(blackStripesPos,-0.25f,blackStripesSpeedOut/90);
		}

		//FPS updating, I got this at the Unify wiki I think
		if (MainMenu.showFpsEnabled) FPSUpdate();

		//Detecting whether the player touched outside the pause button while the menu is opened
		if (!(pauseMenuTimer <= 0 || pauseMenuTimerTarget <= 0) //if the menu is opened...
			&& !alreadyTouching //and we didn't press it last frame...
			&& touchPos.x > 10+pauseButtonsSize+10 //and we pressed outside the pause button
			&& Screen.height-touchPos.y < Screen.height-pauseButtonsSize) PauseMenuButtonPressed(); //close the pause menu

		//Reset some flags
		if (touchPos != Vector2.zero) alreadyTouching = true;
		else alreadyTouching = false;
		// OnGUI adds or subtracts a whole frame delta, which can overshoot past 1 or below 0; this
		// pulls it back into range.
		pauseMenuTimer = Mathf.Clamp(pauseMenuTimer,0,1);
	}

	private int pauseButtonsSize = 64;

	//Some variables needed to control the GUI animation
	private float pauseMenuTimer;
	/// <summary>
	/// Above 0 means the menu should be open, 0 or below means closed; OnGUI steps pauseMenuTimer
	/// toward it.
	/// </summary>
	private float pauseMenuTimerTarget;
	/// <summary>
	/// Counts down once per OnGUI call, which Unity can make several times in one frame.
	/// </summary>
	private int processingTimer;
	private float minStayAwakeSecs = 20;
	private float lastTimeNeverSleepSet;

	/// <summary>
	/// Seconds left on the centred cutscene icon, which fades from half opacity to nothing over 3
	/// seconds.
	/// </summary>
	private float cutsceneIco_touchTime;
	private bool cutsceneIco_touching;

	public void OnGUI() {
		Vector2 mousePos = Input.mousePosition;
		// Input.mousePosition has its origin at the bottom-left, GUI rectangles at the top-left,
		// so y is flipped.
		mousePos.y = Screen.height - mousePos.y;

		bool pauseMenuDrawTouchSensor = true;

		if (MainMenu.LadTyCheatsEnabled) {
			Event evt = Event.current;

			// Double-click in cheat mode stores the time and the world point under the cursor,
			// flattened to z 0.
			if (evt.clickCount == 2) {//double click = custom grapple to the ground
				HeroController.lastDoubleclickTime = Time.time;
				HeroController.lastDoubleclickWorldPos = Camera.main.ScreenToWorldPoint(new Vector2(evt.mousePosition.x,Screen.height-evt.mousePosition.y));
				HeroController.lastDoubleclickWorldPos.z = 0;
			}
		}

		//Almost all of our GUI is at a depth of 3 (message blocks are at depth 2)
		GUI.depth = 3;

		// A trailer build draws nothing below this, including the busy overlay, menu and FPS
		// readout.
		if (GlobalUpdater.trailerBuild) return;

		//Make the whole screen a bit darker when the menu is openeing or opened
		if (pauseMenuTimer > 0) {
			// Dims the screen up to half black as the menu opens.
			float alpha = Mathf.Lerp(0,0.5f,pauseMenuTimer);
			Color col = GUI.color;
			GUI.color = new Color(col.r,col.g,col.b,alpha);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),onePixBlackTexture,ScaleMode.StretchToFill,false);
		}

		// A pending save holds the busy overlay at 10 calls until it clears.
		if (GlobalUpdater.saveRequest > 0) processingTimer = 10;
		if (processingTimer > 0) {
			processingTimer--;
			float alpha3 = 0.5f;
			Color col3 = GUI.color;
			GUI.color = new Color(col3.r,col3.g,col3.b,alpha3);
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),onePixBlackTexture,ScaleMode.StretchToFill,false);
			float alpha4 = 1;
			Color col4 = GUI.color;
			GUI.color = new Color(col4.r,col4.g,col4.b,alpha4);
			GUI.depth = 0;
			GUI.DrawTexture(new Rect(Screen.width-70,Screen.height-70,60,60),loadingIco,ScaleMode.ScaleToFit,true);
			GUI.depth = 3;
		}

		// Restores full opacity after the overlays changed GUI.color.
		float alpha2 = 1;
		Color col2 = GUI.color;
		GUI.color = new Color(col2.r,col2.g,col2.b,alpha2);

		//Tutorial texts
		if (tutorialTextureAlpha > 0 || showingTutorialTexture) {
			float offset = 0;
			// On WebGL, tutorial pictures are inset from the corner by 1/18 of screen height.
			if (MySettings.targetPlatform == TargetPlatform.WebGL) offset = Screen.height/18f;

			int w = 0;
			int h = 0;
			int newSize = 0;
			if (tutorialPrev != null) {
				w = tutorialPrev.width;
				h = tutorialPrev.height;
				// Square pictures take the smallest of a quarter of the width, a quarter of the
				// height, the texture size and the max-height fraction. Example: 256x256 texture
				// on 1280x720 with no cap gives w = 256, h = 180, drawn at 180x180.
				if (h == w) {
					w = Mathf.Min(Screen.width/4,tutorialPrev.width);
					h = (int)Mathf.Min(Screen.height*tutorialPrevMaxH,Mathf.Min(Screen.height/4,tutorialPrev.height));
					newSize = Mathf.Min(w,h);
					w = newSize;
					h = newSize;
				} else {
					// Scale for wide and tall pictures: height capped at a quarter of the screen, the
					// texture height and the max-height fraction. Example: 400x200 texture, screen
					// 600 high, max 1: min(600,150,200)/200 = 0.75, drawn at 300x150.
					float ratio = Mathf.Min(Screen.height*tutorialPrevMaxH,Mathf.Min(Screen.height/4f,tutorialPrev.height))/tutorialPrev.height;
					w = (int)(w*ratio);
					h = (int)(h*ratio);
				}
				// The previous picture uses the inverse alpha, so it fades out while the new one
				// fades in over it.
				GUI.color = new Color(col2.r,col2.g,col2.b,1-tutorialTextureAlpha);
				GUI.DrawTexture(new Rect(Screen.width-w-offset,Screen.height-h-offset,w,h),tutorialPrev,ScaleMode.ScaleToFit,true);
			}
			if (tutorialTexture != null) {
				w = tutorialTexture.width;
				h = tutorialTexture.height;
				if (h == w) {
					w = Mathf.Min(Screen.width/4,tutorialTexture.width);
					h = (int)Mathf.Min(Screen.height*tutorialTextureMaxH,Mathf.Min(Screen.height/4,tutorialTexture.height));
					newSize = Mathf.Min(w,h);
					w = newSize;
					h = newSize;
				} else {
					float ratio = Mathf.Min(Screen.height*tutorialTextureMaxH,Mathf.Min(Screen.height/4f,tutorialTexture.height))/tutorialTexture.height;
					w = (int)(w*ratio);
					h = (int)(h*ratio);
				}
				GUI.color = new Color(col2.r,col2.g,col2.b,tutorialTextureAlpha);
				GUI.DrawTexture(new Rect(Screen.width-w-offset,Screen.height-h-offset,w,h),tutorialTexture,ScaleMode.ScaleToFit,true);
			}
			// Once fully faded in, the previous picture is dropped; a full fade-out clears both
			// textures.
			if (showingTutorialTexture) {
				tutorialTextureAlpha = Mathf.Min(1,tutorialTextureAlpha+Time.deltaTime/5);
				if (tutorialTextureAlpha == 1) tutorialPrev = null;
			} else {
				tutorialTextureAlpha = Mathf.Max(0,tutorialTextureAlpha-Time.deltaTime/5);
				if (tutorialTextureAlpha == 0) {
					tutorialTexture = null;
					tutorialPrev = null;
				}
			}
		}

		//Black horizontal stripes in cutscene
		if (blackStripesPos > 0 && GlobalUpdater.instance.showBlackStripesInCutscene) {
			GUI.DrawTexture(new Rect(0,0,Screen.width,blackStripesPos*Screen.height*blackStripeHeight),onePixBlackTexture,ScaleMode.StretchToFill,false);
			// The bottom stripe is 1.1 stripe-heights tall and starts at its visible edge, so it
			// always reaches past the screen bottom.
			GUI.DrawTexture(new Rect(0,Screen.height-blackStripesPos*Screen.height*blackStripeHeight,Screen.width,Screen.height*blackStripeHeight*1.1f),onePixBlackTexture,ScaleMode.StretchToFill,false);

			if (Input.touchCount > 0 || Input.GetMouseButton(0) || Input.anyKeyDown) {
				// Needs a fresh press, an expired icon timer and stripes more than three-quarters
				// in; cutsceneIco_touching blocks a held press from retriggering.
				if (!cutsceneIco_touching && cutsceneIco_touchTime <= 0 && blackStripesPos > 0.75f) {
					cutsceneIco_touchTime = 3;
					cutsceneIco_touching = true;
				}
			} else cutsceneIco_touching = false;

			if (cutsceneIco_touchTime > 0) {
				cutsceneIco_touchTime -= Time.deltaTime;

				GUI.depth = 0;

				float alpha5 = Mathf.Lerp(0,0.5f,cutsceneIco_touchTime/3);
				Color col5 = GUI.color;
				GUI.color = new Color(col5.r,col5.g,col5.b,alpha5);

				int cutsceneIcoSize = (int)Mathf.Min(cutsceneIco.height,Screen.height*0.2f);
				GUI.DrawTexture(new Rect((Screen.width-cutsceneIcoSize)*0.5f,(Screen.height-cutsceneIcoSize)*0.5f,cutsceneIcoSize,cutsceneIcoSize),cutsceneIco,ScaleMode.ScaleToFit,true);

				float alpha6 = 1;
				Color col6 = GUI.color;
				GUI.color = new Color(col6.r,col6.g,col6.b,alpha6);
			}
		}

		//delta time
		float myDeltaT = Time.realtimeSinceStartup - myDeltaTimeHelper;
		// Real seconds since the previous OnGUI call; several calls in one frame give tiny deltas.
		myDeltaTimeHelper = Time.realtimeSinceStartup;

		//Animating the pause button/indication that the user can pause
		if (pauseMenuTimerTarget >= 1 && pauseMenuTimer < 1) {
			// Real time drives the animation when the menu pauses the game, because Time.deltaTime
			// is 0 at timeScale 0.
			if (pauseGameWhileMenuOpened) pauseMenuTimer += myDeltaT;
			else pauseMenuTimer += Time.deltaTime;
		} else if (pauseMenuTimerTarget <= 0 && pauseMenuTimer > 0) {
			if (pauseGameWhileMenuOpened) pauseMenuTimer -= myDeltaT;
			else pauseMenuTimer -= Time.deltaTime;
		}

		//Know whether "Back" button's been pressed
		if (MySettings.KeyPressed_BACK_game()) {
			// Acts only on the first pass the back key is down; holding it does nothing more until
			// release.
			if (!backButtonPressed) {
				backButtonPressed = true;
				PauseMenuButtonPressed();
			}
		} else backButtonPressed = false;

		float x = 0;
		if (MySettings.targetPlatform == TargetPlatform.WebGL) x = Screen.height/20f;

		//Control how much the buttons are offset
		float r = pauseMenuTimer;
		if (r > 0) {
			// Double smoothstep, then a sine wobble that dips slightly negative early and
			// overshoots late. Examples: timer 0.25 gives about -0.035, timer 0.5 gives 0.5, timer
			// 0.75 about 1.035, timer 1 exactly 1.
			r = Mathf.SmoothStep(0,1,Mathf.SmoothStep(0,1,pauseMenuTimer));
			r -= Mathf.Sin(r*Mathf.PI*2)*0.25f;
		}

		// The pause button slides down by up to four button sizes and lands where the Resume
		// rectangle is.
		Rect pauseMenuButtonRect = new Rect(10+x,10+r*pauseButtonsSize*4,pauseButtonsSize,pauseButtonsSize);
		// True when the pointer is in the top-left square of button size plus 20 pixels and the
		// mouse is not being dragged (not held, or pressed this frame).
		bool nearPauseButton = (!Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) && !(mousePos.x > pauseButtonsSize+10+10+x) && !(mousePos.y > pauseButtonsSize+10+10);
		if (pauseMenuTimer > 0 || nearPauseButton) { //only draw/allow usage if state=play or if pressing areas where the pause button is
			if (MySettings.IsForPC()) {
				float canSeeButton = r;
				// On PC the button stays at least a third visible while the pointer is near it or
				// the mouse is held.
				if (nearPauseButton || Input.GetMouseButton(0)) canSeeButton = Mathf.Max(0.33f,r);
				float alpha15 = canSeeButton;
				Color col15 = GUI.color;
				GUI.color = new Color(col15.r,col15.g,col15.b,alpha15);
			}
			if (pauseMenuButtonRect.Contains(mousePos) || pauseMenuTimer <= 0.001f && !(mousePos.x > pauseButtonsSize+10+10+x) && !(mousePos.y > pauseButtonsSize+10+10)) pauseMenuDrawTouchSensor = false;
			// Below 0.9 it is a plain texture, and a press in the corner with the menu fully
			// closed opens it; once nearly open it becomes a real GUI.Button.
			if (pauseMenuTimer <= 0.9f) {
				GUI.DrawTexture(pauseMenuButtonRect,pauseMenuButtonTexture,ScaleMode.StretchToFill,true);
				if (pauseMenuTimer <= 0.001f && Input.GetMouseButtonDown(0) && !(mousePos.x > pauseButtonsSize+10+10+x) && !(mousePos.y > pauseButtonsSize+10+10)) PauseMenuButtonPressed();
			} else {
				if (GUI.Button(pauseMenuButtonRect,pauseMenuButtonTexture,menuGUIStyle)) PauseMenuButtonPressed();
			}
		}

		//Draw the other buttons
		if (pauseMenuTimer > 0) {
			bool levelLoadRequested = false;
			if (MySettings.NavigationUsingKeys()) {
				if (MySettings.KeyPressed_UP()) {
					if (!keyAlreadyPressed) {
						keyAlreadyPressed = true;
						// By integer value, a selection at or past the last enum entry resets to
						// Resume; otherwise it moves by one. The clamp to 0..count-2 keeps keys
						// from reaching the last entry.
						if ((int)selectedPauseMenuButton >= System.Enum.GetNames(typeof(PauseMenuButton)).Length-1) selectedPauseMenuButton = PauseMenuButton.Resume;
						else selectedPauseMenuButton = (PauseMenuButton)((int)selectedPauseMenuButton - 1);
						selectedPauseMenuButton = (PauseMenuButton)Mathf.Clamp((int)selectedPauseMenuButton,0,System.Enum.GetNames(typeof(PauseMenuButton)).Length-2);
					}
				} else if (MySettings.KeyPressed_DOWN()) {
					if (!keyAlreadyPressed) {
						keyAlreadyPressed = true;
						if ((int)selectedPauseMenuButton >= System.Enum.GetNames(typeof(PauseMenuButton)).Length-1) selectedPauseMenuButton = PauseMenuButton.Resume;
						else selectedPauseMenuButton = (PauseMenuButton)((int)selectedPauseMenuButton + 1);
						selectedPauseMenuButton = (PauseMenuButton)Mathf.Clamp((int)selectedPauseMenuButton,0,System.Enum.GetNames(typeof(PauseMenuButton)).Length-2);
					}
				} else if (MySettings.KeyPressed_BACK_game() || MySettings.KeyPressed_LEFT() || MySettings.KeyPressed_RIGHT()) {
					if (selectedPauseMenuButton == PauseMenuButton.Volume && (MySettings.KeyPressed_LEFT() || MySettings.KeyPressed_RIGHT())) {
						// Left or right changes volume by 100 per real second, so the full range
						// takes one second of holding.
						volume = Mathf.Clamp(volume + (MySettings.KeyPressed_LEFT()?-100:100)*myDeltaT,0,100);
						UpdateVolume();
					} else if (!backButtonPressed && !keyAlreadyPressed && !(pauseMenuTimerTarget <= 0)) {
						keyAlreadyPressed = true;
						PauseMenuButtonPressed();
					}
				} else if (MySettings.KeyPressed_OK()) {
					if (!keyAlreadyPressed) {
						keyAlreadyPressed = true;
						switch(selectedPauseMenuButton) {
						case PauseMenuButton.Rewind: RewindLevel(false); levelLoadRequested = true; break;
						case PauseMenuButton.Restart: ReloadLevel(false); levelLoadRequested = true; break;
						case PauseMenuButton.Exit: LoadMainMenu(); levelLoadRequested = true; break;
						case PauseMenuButton.Resume: PauseMenuButtonPressed(); break;
						}
					}
				} else keyAlreadyPressed = false;
			}

			float oldAlpha = GUI.color.a;
			// Buttons start one size above the top edge, hidden, and slide to 0.25, 1.5 and 2.75
			// sizes down at r = 1; Resume matches the pause button's rectangle.
			Rect rewindButtonRect = new Rect(10+x,-pauseButtonsSize+r*pauseButtonsSize*1.25f,pauseButtonsSize,pauseButtonsSize);
			Rect restartButtonRect = new Rect(10+x,-pauseButtonsSize+r*pauseButtonsSize*2.5f,pauseButtonsSize,pauseButtonsSize);
			Rect exitButtonRect = new Rect(10+x,-pauseButtonsSize+r*pauseButtonsSize*3.75f,pauseButtonsSize,pauseButtonsSize);
			Rect resumeButtonRect = new Rect(10+x,10+r*pauseButtonsSize*4,pauseButtonsSize,pauseButtonsSize);
			float alpha3 = r;
			Color col3 = GUI.color;
			GUI.color = new Color(col3.r,col3.g,col3.b,alpha3);
			if (MySettings.NavigationUsingKeys()) {
				// With key navigation, the selected entry is drawn twice more at alpha r before
				// the buttons, which stands out as a highlight.
				switch (selectedPauseMenuButton) {
				case PauseMenuButton.Rewind: GUI.DrawTexture(rewindButtonRect,rewindMenuButtonTexture,ScaleMode.StretchToFill,true); GUI.DrawTexture(rewindButtonRect,rewindMenuButtonTexture,ScaleMode.StretchToFill,true); break;
				case PauseMenuButton.Restart: GUI.DrawTexture(restartButtonRect,restartMenuButtonTexture,ScaleMode.StretchToFill,true); GUI.DrawTexture(restartButtonRect,restartMenuButtonTexture,ScaleMode.StretchToFill,true); break;
				case PauseMenuButton.Exit: GUI.DrawTexture(exitButtonRect,exitMenuButtonTexture,ScaleMode.StretchToFill,true); GUI.DrawTexture(exitButtonRect,exitMenuButtonTexture,ScaleMode.StretchToFill,true); break;
				case PauseMenuButton.Resume: GUI.DrawTexture(resumeButtonRect,pauseMenuButtonTexture,ScaleMode.StretchToFill,true); GUI.DrawTexture(resumeButtonRect,pauseMenuButtonTexture,ScaleMode.StretchToFill,true); break;
				}
			}
			float alpha4 = oldAlpha;
			Color col4 = GUI.color;
			GUI.color = new Color(col4.r,col4.g,col4.b,alpha4);
			if (GUI.Button(rewindButtonRect,rewindMenuButtonTexture,menuGUIStyle)) {
				RewindLevel(false);
				selectedPauseMenuButton = PauseMenuButton.Rewind;
				levelLoadRequested = true;
			}
			if (GUI.Button(restartButtonRect,restartMenuButtonTexture,menuGUIStyle)) {
				ReloadLevel(false);
				selectedPauseMenuButton = PauseMenuButton.Restart;
				levelLoadRequested = true;
			}
			if (GUI.Button(exitButtonRect,exitMenuButtonTexture,menuGUIStyle)) {
				LoadMainMenu();
				selectedPauseMenuButton = PauseMenuButton.Exit;
				levelLoadRequested = true;
			}

			//Volume slider
			Rect volumeSliderBckgRect = new Rect(10+x+pauseButtonsSize*2/3f,Screen.height+(-10-pauseButtonsSize*2/3f)*r,pauseButtonsSize*2/3f*4,pauseButtonsSize*2/3f);
			if (!settingVolume) {
				// Hover changes the selection only on passes where the mouse moved, so key
				// navigation is not overridden by a still cursor.
				if (Input.GetAxis("mouse x") != 0 || Input.GetAxis("mouse y") != 0) {
					if (rewindButtonRect.Contains(mousePos)) {
						selectedPauseMenuButton = PauseMenuButton.Rewind;
						pauseMenuDrawTouchSensor = false;
					}
					if (restartButtonRect.Contains(mousePos)) {
						selectedPauseMenuButton = PauseMenuButton.Restart;
						pauseMenuDrawTouchSensor = false;
					}
					if (exitButtonRect.Contains(mousePos)) {
						selectedPauseMenuButton = PauseMenuButton.Exit;
						pauseMenuDrawTouchSensor = false;
					}
					if (resumeButtonRect.Contains(mousePos)) {
						selectedPauseMenuButton = PauseMenuButton.Resume;
						pauseMenuDrawTouchSensor = false;
					}
					// The volume hover area is anything left of the slider's right edge within its
					// vertical band, which takes in the icon too.
					if (!(mousePos.x > volumeSliderBckgRect.xMax) && !(mousePos.y < volumeSliderBckgRect.yMin) && !(mousePos.y > volumeSliderBckgRect.yMax)) {
						selectedPauseMenuButton = PauseMenuButton.Volume;
						pauseMenuDrawTouchSensor = false;
					}
				}
			} else {
				selectedPauseMenuButton = PauseMenuButton.Volume;
			}

			//This person recommends to use GUILayout.Label(), which is SLOW http://answers.unity3d.com/questions/101046/howto-draw-gui-texture-with-transparency-and-alpha.html
			float alpha11 = r;
			Color col11 = GUI.color;
			GUI.color = new Color(col11.r,col11.g,col11.b,alpha11);
			GUI.DrawTexture(volumeSliderBckgRect,volumeSliderBckgTexture,ScaleMode.StretchToFill,true);
			// A selected slider draws the pin three times, each larger by a tenth of a button size
			// and kept centred.
			for (int i = 0; i < (selectedPauseMenuButton != PauseMenuButton.Volume?1:3); i++) {
				// The pin spans 12.5% to 87.5% of the slider width; with width 160 and volume 50
				// its centre is at x + 20 + 60 = x + 80.
				GUI.DrawTexture(new Rect(volumeSliderBckgRect.x+(0.125f+0.75f*volume/100)*volumeSliderBckgRect.width-pauseButtonsSize/6f-i*pauseButtonsSize/20f,volumeSliderBckgRect.y+volumeSliderBckgRect.height/2-pauseButtonsSize/6f-i*pauseButtonsSize/20f,pauseButtonsSize/3f+i*pauseButtonsSize/10f,pauseButtonsSize/3f+i*pauseButtonsSize/10f),volumeSliderPinTexture,ScaleMode.StretchToFill,true);
			}
			GUI.DrawTexture(new Rect(10+x,Screen.height+(-10-pauseButtonsSize*2/3f)*r,pauseButtonsSize*2/3f,pauseButtonsSize*2/3f),volumeIconTexture,ScaleMode.StretchToFill,true);

			float alpha12 = oldAlpha;
			Color col12 = GUI.color;
			GUI.color = new Color(col12.r,col12.g,col12.b,alpha12);
			if (Input.GetMouseButton(0)) {
				if (settingVolume || (mousePos.x <= volumeSliderBckgRect.xMax
						&& mousePos.y >= volumeSliderBckgRect.yMin
						&& mousePos.y <= volumeSliderBckgRect.yMax)) {
					selectedPauseMenuButton = PauseMenuButton.Volume;
					// Inverse of the pin mapping: width 160 and mouse at xMin + 80 give 100 * (80
					// - 20) / 120 = 50; positions outside clamp to 0 or 100.
					volume = Mathf.Clamp(100*(mousePos.x-volumeSliderBckgRect.xMin-0.125f*volumeSliderBckgRect.width)/(volumeSliderBckgRect.width*0.75f),0,100);
					UpdateVolume();
					settingVolume = true;
				}
			} else {
				if (settingVolume) {
					settingVolume = false;
					// PlayClipAtPoint is called with time briefly running, then timeScale goes
					// back to what it was: 0 in a pausing menu, 1 otherwise.
					float oldTimeScale = Time.timeScale;
					Time.timeScale = 1;
					AudioSource.PlayClipAtPoint(volumeChangedSound,Vector3.zero,1);
					Time.timeScale = oldTimeScale;
					// A release outside the slider's band leaves nothing selected.
					if (mousePos.x > volumeSliderBckgRect.xMax
						|| mousePos.y < volumeSliderBckgRect.yMin
						|| mousePos.y > volumeSliderBckgRect.yMax) selectedPauseMenuButton = PauseMenuButton.Outside;
				}
			}

			//Pause/resume game after reload/rewind/exit button is pressed
			if (levelLoadRequested) {
				// Keeps the target positive so the menu stays open during the fade. With a pausing
				// menu, time and audio restart, since WaitForSeconds in LoadLevel uses scaled time
				// and would not finish at timeScale 0.
				pauseMenuTimerTarget = pauseButtonsSize-0.1f;
				if (pauseGameWhileMenuOpened) {
					Time.timeScale = 1;
					foreach (AudioSource a in FindObjectsOfType(typeof(AudioSource)) as AudioSource[]) {
						// Only sources with a nonzero playback position are restarted; ones never
						// started stay silent.
						if (a.time > 0) a.Play();
					}
				}
			}

			//If player doesn't want to be in a pause menu, let him choose another button or nothing :)
			if (pauseMenuDrawTouchSensor)
				if (Input.GetAxis("mouse x") != 0 || Input.GetAxis("mouse y") != 0)
					selectedPauseMenuButton = PauseMenuButton.Outside;
		}

		if (MainMenu.showFpsEnabled) {
			// FPS and screen size are drawn at fixed pixel positions.
			GUI.Label(new Rect(100, 50, 150, 30), "" + fps);
			GUI.Label(new Rect(100, 80, 500, 30), "W: " + Screen.width + "; H: " + Screen.height);
		}
	}

	/// <summary>
	/// AudioListener.volume is one global value, so each loop pass writes the same number once per
	/// stored listener.
	/// </summary>
	public void UpdateVolume() {
		foreach (AudioListener a in allAudioListenersInScene)
			AudioListener.volume = volume/100;
	}

	public void PauseMenuButtonPressed() {
		// A one-second real-time debounce; back key, tap outside and the button can all call this.
		if (Time.realtimeSinceStartup-lastRealtimeSinceStartupPauseMenuButtonPressed <= 1) return;
		lastRealtimeSinceStartupPauseMenuButtonPressed = Time.realtimeSinceStartup;

		//Flinging conflicts with button behind pause button
		HeroController.lastFlingStartTime = -10;

		// Runs after the debounce stamp, so a press refused here still starts the one-second
		// window.
		if (processingTimer > 0 || anotherLevelLoading) return;

		PersistenceManager.SaveVolume(volume);

		// Toggles to -0.1 or 1.1, past the 0 and 1 ends, so the timer's threshold checks in OnGUI
		// keep holding until it arrives.
		pauseMenuTimerTarget = (pauseMenuTimerTarget > 0) ? -0.1f : 1.1f;
		if (pauseGameWhileMenuOpened) {
			if (pauseMenuTimerTarget <= 0) {
				Time.timeScale = 1;
				foreach (AudioSource a in FindObjectsOfType(typeof(AudioSource)) as AudioSource[]) {
					if (a.time > 0) a.Play();
				}
			} else {
				// Stops game time and pauses every audio source while the menu is open.
				Time.timeScale = 0;
				foreach (AudioSource b in FindObjectsOfType(typeof(AudioSource)) as AudioSource[]) {
					b.Pause();
				}
			}
		}
	}

	public void LoadMainMenu() {
		if (processingTimer > 0 || anotherLevelLoading) return;
		// Requests id 2 with a one-second fade.
		StartCoroutine(LoadLevel(2,false,1));
	}

	public void ReloadLevel(bool immediate) { //reload current level
		if (processingTimer > 0 || anotherLevelLoading) return;
		StartCoroutine(LoadLevel(Application.loadedLevel,immediate,1));
		// Records the current level as the last started one, the value RewindLevel reads.
		PersistenceManager.SetLastStartedLevel_buildId(Application.loadedLevel);
	}

	public void RewindLevel(bool immediate) { //reload current level or if player finished a level, load currently playing level
		if (processingTimer > 0 || anotherLevelLoading) return;
		int lastStartedLevel = PersistenceManager.GetLastStartedLevel_buildId();
		// Any negative saved id is passed on as -1.
		if (lastStartedLevel < 0) StartCoroutine(LoadLevel(-1,immediate,1));
		else StartCoroutine(LoadLevel(lastStartedLevel,immediate,1));
	}

	public void LoadNextLevel(bool immediate) { //load next level or go to main menu
		PersistenceManager.UnlockNextLevel();
		// Wraps to the first level after the last one.
		int next = (Application.loadedLevel+1)%Application.levelCount;
		PersistenceManager.SetLastStartedLevel_buildId(next);
		// Moving on to the next level uses a four-second fade.
		StartCoroutine(LoadLevel(next,immediate,4));
	}

	public IEnumerator LoadLevel(int lvlId, bool immediate, float fadeTime) {
		// The requested id is stored even if this call then returns early because a load is
		// already underway.
		WhatToLoad.levelId = lvlId;

		//Don't load another level if another is loading
		if (anotherLevelLoading) yield break;

		AmbientSoundController asc = FindObjectOfType(typeof(AmbientSoundController)) as AmbientSoundController;
		// Ambient sound fades a quarter second faster than the screen, never below 0.
		if (asc != null) asc.FadeOutAndPause(Mathf.Max(fadeTime-0.25f,0));

		anotherLevelLoading = true;

		if (!immediate) {
			CameraFade.StartAlphaFade(Color.black,false,fadeTime);
			// Waits 0.05 s less than the fade before switching scenes.
			yield return new WaitForSeconds(fadeTime-0.05f);
		}

		// Always loads build index 1; the id requested was passed on through WhatToLoad.levelId.
		Application.LoadLevel(1);
	}

	public void FPSUpdate() { //from http://wiki.unity3d.com/index.php?title=FramesPerSecond
		++frames;

		float timeNow = Time.realtimeSinceStartup;

		//Interval ended - update GUI text and start new interval
		if (timeNow > lastInterval + updateInterval) {
			// Frames over elapsed real time; 30 frames in 0.5 s gives 60.
			fps = (float)(frames / (timeNow - lastInterval));
			frames = 0;
			lastInterval = timeNow;
		}
	}

	public static void ShowTutorialTexture(Texture tex, float texH) {
		// If a picture is still visible, it becomes the previous one with its own height cap, and
		// the fade restarts at 0.1 so the two cross-fade.
		if (tutorialTextureAlpha > 0 && tutorialTexture != null) {
			tutorialPrev = tutorialTexture;
			tutorialPrevMaxH = tutorialTextureMaxH;
			tutorialTextureAlpha = 0.1f;
		}
		tutorialTexture = tex;
		tutorialTextureMaxH = texH;
		showingTutorialTexture = true;
	}

	public static void HideTutorialTexture() {
		// Only clears the flag; OnGUI fades the picture out over five seconds and then drops both
		// textures.
		showingTutorialTexture = false;
	}
}
