/*
 * Drives a three-screen main menu (main, about and levels) that moves a camera target between
 * fixed positions and reacts to touch, mouse, keys and gamepad. FixedUpdate samples the pointer
 * into touchPosNow and detects taps and horizontal flings. It then runs the logic for the current
 * screen: raycast taps on main, credits scrolling on about, and a scrolling, fading column of
 * level previews on levels. OnGUI handles key presses that fire once per press, the fading exit
 * dialog and the arrow buttons. Screen changes go through SetActualScreen, and level starts from
 * this menu go through the LoadLevel coroutine, which records the choice in WhatToLoad and loads
 * scene 1 after a fade.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using UnityEngine;


[Serializable]
public class MainMenu : MonoBehaviour
{
	/// <summary>
	/// One entry per level preview. Its length sets how many previews Start creates, and preview i
	/// loads build index i + 3.
	/// </summary>
	[DoNotSerialize]
	public Material[] levelPreviewMats;

	/// <summary>
	/// Shared material shown only on the preview whose index equals numLevelsFinished.
	/// </summary>
	[DoNotSerialize]
	public Material unlocked;

	/// <summary>
	/// Assigned through renderer.material to every preview past numLevelsFinished, so each of those
	/// renderers holds its own instance and fades independently.
	/// </summary>
	[DoNotSerialize]
	public Material locked;

	[DoNotSerialize]
	public GameObject basePreviewPrefab;

	[DoNotSerialize]
	public bool levelGallery = true;

	[DoNotSerialize]
	public float previewsSize = 5f;

	[DoNotSerialize]
	public float previewsSpacing = 5f;

	/// <summary>
	/// Extra scale per unit of closeness to the gallery centre; see the scale formula in
	/// FixedUpdate.
	/// </summary>
	[DoNotSerialize]
	public float previewsEnlargeKoef;

	[DoNotSerialize]
	public Transform credits;

	[DoNotSerialize]
	public GameObject playButton;

	[DoNotSerialize]
	public GameObject levelsButton;

	[DoNotSerialize]
	public GameObject aboutButton;

	[DoNotSerialize]
	public GameObject rateButton;

	[DoNotSerialize]
	public GameObject facebookButton;

	[DoNotSerialize]
	public GameObject twitterButton;

	[DoNotSerialize]
	public GameObject playButtonEffects;

	[DoNotSerialize]
	public GameObject headline;

	[DoNotSerialize]
	public GameObject ouya_play;

	[DoNotSerialize]
	public GameObject ouya_purchase;

	[DoNotSerialize]
	public GameObject gamestick_play;

	[DoNotSerialize]
	public GameObject amazonConsole_play;

	[DoNotSerialize]
	public GameObject pc_exit;

	/// <summary>
	/// World positions handed to camTarget.player for each screen. The levels position also anchors
	/// the preview column.
	/// </summary>
	[DoNotSerialize]
	public Vector2 camTargetTargetPos_default = new Vector2(42f, 24f);

	[DoNotSerialize]
	public Vector2 camTargetTargetPos_levels = new Vector2(73.5f, 30f);

	[DoNotSerialize]
	public Vector2 camTargetTargetPos_about = new Vector2(-7.5f, 30f);

	[DoNotSerialize]
	public CameraTargetMovement camTarget;

	[DoNotSerialize]
	public GameObject debug_KeyTest;

	[DoNotSerialize]
	public Texture backButtonTexture_about;

	[DoNotSerialize]
	public Texture backButtonTexture_levels;

	[DoNotSerialize]
	public Texture2D exit_yes;

	[DoNotSerialize]
	public Texture2D exit_no;

	/// <summary>
	/// 1x1 black texture stretched over the whole screen as the exit dialog's shade.
	/// </summary>
	private Texture2D onePixBlackTexture;

	/// <summary>
	/// Static, so the dialog state is shared by every MainMenu and outlives this component. OnGUI
	/// fades exitDialogTimer toward it.
	/// </summary>
	[NonSerialized]
	[DoNotSerialize]
	public static bool exitDialogVisible;

	/// <summary>
	/// Fade level of the exit dialog, from 0 to 1, moved by Time.deltaTime per OnGUI call. The
	/// dialog is drawn while this is above zero, even after exitDialogVisible turns false.
	/// </summary>
	private float exitDialogTimer;

	[DoNotSerialize]
	public GUIStyle menuGUIStyle;

	/// <summary>
	/// Set when the fade and scene load start, so later LoadLevel calls do not start another fade.
	/// </summary>
	private bool levelLoading;

	/// <summary>
	/// Labels for the plain button list, indexed by build index.
	/// </summary>
	private string[] sceneNames;

	/// <summary>
	/// Vertical scroll offset of the level column in world units. A value of -i * previewsSpacing
	/// centres preview i, so round(|menuTopTarget| / previewsSpacing) is the selected preview.
	/// </summary>
	private float menuTopTarget;

	/// <summary>
	/// Smoothed copy of menuTopTarget, moved 20% of the way toward it each fixed step.
	/// </summary>
	private float menuTop;

	/// <summary>
	/// Fling velocity added to menuTopTarget each step while no touch is held. Once it is small,
	/// the column snaps to a whole preview.
	/// </summary>
	private float menuTopSpeed;

	[DoNotSerialize]
	public float aboutYMin = 29.5f;

	[DoNotSerialize]
	public float aboutYMax = 82.75f;

	/// <summary>
	/// Credits y that the view scrolls to. aboutPos follows it by 20% per fixed step.
	/// </summary>
	private float aboutPosTarget = 29.5f;

	private float aboutPos = 29.5f;

	/// <summary>
	/// Pointer position when the current press began. Vector2.zero means no press, so a press
	/// exactly at the screen origin counts as none.
	/// </summary>
	private Vector2 startTouchPos = Vector2.zero;

	/// <summary>
	/// Time.time when the press began. HandleClick accepts releases within 0.75 s of it, and
	/// HandleHorizontalSwipe accepts releases within 1 s.
	/// </summary>
	private float startTouchTime = -100f;

	/// <summary>
	/// Turns true once the pointer strays past the drag threshold, after which the release is no
	/// longer a tap.
	/// </summary>
	private bool touchIsDrag;

	/// <summary>
	/// Pointer position from the previous fixed step. On the release step touchPosNow is zero, so
	/// swipes use this as their end point.
	/// </summary>
	private Vector2 lastTouchPos = Vector2.zero;

	private Vector2 touchPosNow = Vector2.zero;

	private Texture2D onePixTransparentTexture;

	public MenuScreen actualScreen = MenuScreen.main;

	/// <summary>
	/// Parallel arrays indexed by preview number, filled in Start.
	/// </summary>
	private GameObject[] previews;

	private Transform[] previewsT;

	private Renderer[] previewsR;

	[NonSerialized]
	private static int noCollisionsLayerMask;

	private int numLevelsFinished;

	/// <summary>
	/// Edge-detection flags. Each is set while its key is held, so the action fires only on the
	/// first OnGUI call of a press.
	/// </summary>
	private bool backButtonPressed;

	private bool leftButtonPressed;

	private bool rightButtonPressed;

	private bool upButtonPressed;

	private bool downButtonPressed;

	/// <summary>
	/// Time.time of the last up or down step, used for the 0.4 s repeat on the levels screen.
	/// </summary>
	private float upButtonPressed_time;

	private float downButtonPressed_time;

	private bool okButtonPressed;

	private bool buyButtonPressed;

	/// <summary>
	/// Static debug toggles flipped by digit sequences on the about screen.
	/// </summary>
	[NonSerialized]
	public static bool LadTyCheatsEnabled;

	[NonSerialized]
	public static bool showFpsEnabled;

	[NonSerialized]
	public static bool showKeysEnabled;

	/// <summary>
	/// Which exit button is highlighted. It matters only when exitMenu_yesNoSelected is true, and
	/// OK does nothing in the dialog while nothing is selected.
	/// </summary>
	private bool exitMenu_yesSelected;

	private bool exitMenu_yesNoSelected;

	/// <summary>
	/// Countdown of fixed steps after a screen change, during which the arrow buttons are neither
	/// drawn nor clickable. SetActualScreen resets it to 4.
	/// </summary>
	private int canDrawArrows = 4;

	/// <summary>
	/// Last gamepad state seen on PC, so the controls are refreshed only when it changes.
	/// </summary>
	private bool gamepadConnected;

	/// <summary>
	/// Latches after one key-entered digit, so a held FLING key enters only one digit until it is
	/// released.
	/// </summary>
	private bool virtualKeyCheatInputSwitch;

	[DoNotSerialize]
	public string cheat = string.Empty;

	/// <summary>
	/// Builds the state the update loops need: the shade texture, saved progress, on-screen
	/// buttons, the layer mask and one preview object per entry in levelPreviewMats. Preview i
	/// starts at the levels camera position shifted down by i * previewsSpacing; a spacing of 5
	/// puts preview 2 ten units below it. FixedUpdate repositions the previews every step while the
	/// gallery is shown.
	/// </summary>
	public new virtual void Start()
	{
		if (MySettings.targetPlatform == TargetPlatform.Ouya)
		{
			OuyaIAP.GetPurchaseInfo();
		}
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		onePixBlackTexture = new Texture2D(1, 1);
		onePixBlackTexture.SetPixel(0, 0, Color.black);
		onePixBlackTexture.Apply();
		numLevelsFinished = PersistenceManager.GetNumLevelsFinished();
		RefreshRateButton();
		RefreshControlsOnScreen();
		// NameToLayer gives -1 for an unknown name, and masking with 31 keeps the shift within 0
		// to 31, so -1 becomes bit 31.
		noCollisionsLayerMask = 1 << (LayerMask.NameToLayer("NoCollission") & 31);
		camTarget.player.position = camTargetTargetPos_default;
		previews = new GameObject[levelPreviewMats.Length];
		previewsT = new Transform[levelPreviewMats.Length];
		previewsR = new Renderer[levelPreviewMats.Length];
		for (int i = 0; i < levelPreviewMats.Length; i++)
		{
			previews[i] = (GameObject)UnityEngine.Object.Instantiate(basePreviewPrefab);
			previewsR[i] = previews[i].renderer;
			// Finished levels (index below numLevelsFinished) show their own art, the one at
			// numLevelsFinished shows unlocked, and later ones show locked. With 2 finished,
			// previews 0 and 1 show art, preview 2 is unlocked and previews 3 onward are locked.
			if (i == numLevelsFinished)
			{
				previewsR[i].sharedMaterial = unlocked;
			}
			else if (i > numLevelsFinished)
			{
				previewsR[i].material = locked;
			}
			else
			{
				previewsR[i].sharedMaterial = levelPreviewMats[i];
			}
			previewsT[i] = previews[i].transform;
			previewsT[i].position = camTargetTargetPos_levels - Vector2.up * (float)i * previewsSpacing;
		}
		onePixTransparentTexture = new Texture2D(1, 1);
		onePixTransparentTexture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
		onePixTransparentTexture.Apply();
		// Scene names come from a ReadSceneNames component that must sit on the same GameObject.
		sceneNames = ((ReadSceneNames)GetComponent(typeof(ReadSceneNames))).scenes;
	}

	/// <summary>
	/// Shows or hides buttons for the current platform and input. Exit shows only on PC without a
	/// gamepad. The levels and about buttons hide under key navigation, unless on PC without a
	/// gamepad. The platform branches return early, so one platform-specific play button stays
	/// active. Every other platform reaches the final lines, which hide all console buttons and
	/// leave playButton as it was.
	/// </summary>
	public virtual void RefreshControlsOnScreen()
	{
		if (MySettings.IsForPC() && !MySettings.GamepadConnected())
		{
			pc_exit.active = true;
		}
		else
		{
			pc_exit.active = false;
		}
		if (!MySettings.SocialIconsEnabled())
		{
			facebookButton.active = false;
			twitterButton.active = false;
		}
		else
		{
			facebookButton.active = true;
			twitterButton.active = true;
		}
		if (MySettings.NavigationUsingKeys() && (!MySettings.IsForPC() || MySettings.GamepadConnected()))
		{
			levelsButton.active = false;
			aboutButton.active = false;
		}
		else
		{
			levelsButton.active = true;
			aboutButton.active = true;
		}
		if (MySettings.targetPlatform == TargetPlatform.Ouya)
		{
			playButton.active = false;
			playButtonEffects.active = false;
			gamestick_play.active = false;
			amazonConsole_play.active = false;
			ouya_play.active = true;
			if (OuyaIAP.FullGameUnlocked())
			{
				ouya_purchase.active = false;
			}
			else
			{
				ouya_purchase.active = true;
			}
			return;
		}
		if (MySettings.targetPlatform == TargetPlatform.Gamestick)
		{
			playButton.active = true;
			playButtonEffects.active = true;
			ouya_play.active = false;
			ouya_purchase.active = false;
			amazonConsole_play.active = false;
			gamestick_play.active = true;
			return;
		}
		if (MySettings.targetPlatform == TargetPlatform.AmazonConsole || (MySettings.IsForPC() && MySettings.GamepadConnected()))
		{
			playButton.active = true;
			playButtonEffects.active = true;
			ouya_play.active = false;
			ouya_purchase.active = false;
			gamestick_play.active = false;
			amazonConsole_play.active = true;
			return;
		}
		ouya_play.active = false;
		ouya_purchase.active = false;
		gamestick_play.active = false;
		amazonConsole_play.active = false;
	}

	/// <summary>
	/// The rate button appears only for the AppStore target after 13 or more finished levels.
	/// ResetPreviews calls this again when progress changes.
	/// </summary>
	public virtual void RefreshRateButton()
	{
		if (numLevelsFinished >= 13 && MySettings.targetPlatform == TargetPlatform.AppStore)
		{
			rateButton.SetActive(true);
		}
		else
		{
			rateButton.SetActive(false);
		}
	}

	/// <summary>
	/// Runs pointer tracking and per-screen motion. Tap and fling detection run before the press
	/// tracking at the end, so on the release step startTouchPos still holds where the press began
	/// while touchPosNow is already zero. Nothing here moves while the exit dialog is shown.
	/// </summary>
	public new virtual void FixedUpdate()
	{
		if (MySettings.IsForPC() && MySettings.GamepadConnected() != gamepadConnected)
		{
			gamepadConnected = MySettings.GamepadConnected();
			RefreshControlsOnScreen();
		}
		if (!exitDialogVisible)
		{
			// Zero means no pointer. The mouse overrides a touch when both are present.
			touchPosNow = Vector3.zero;
			if (Input.touchCount >= 1)
			{
				touchPosNow = Input.GetTouch(0).position;
			}
			if (Input.GetMouseButton(0))
			{
				touchPosNow = Input.mousePosition;
			}
			if (canDrawArrows > 0)
			{
				canDrawArrows--;
			}
			HandleHorizontalSwipe();
			switch (actualScreen)
			{
			case MenuScreen.main:
				if (HandleClick())
				{
					Clicked_Main(startTouchPos);
				}
				// The camera target is set again every step, not only in SetActualScreen.
				camTarget.player.position = camTargetTargetPos_default;
				break;
			case MenuScreen.about:
			{
				camTarget.player.position = camTargetTargetPos_about;
				if (HandleClick())
				{
					Clicked_About(startTouchPos);
				}
				// When no drag or key is active, the credits drift by 0.05 units per step and stop
				// at aboutYMax. Keys and drags may push up to 0.5 past either limit, and this
				// clamp pulls the target back inside.
				if (!HandleSwipe_Vertical_About())
				{
					aboutPosTarget += 0.05f;
					aboutPosTarget = Mathf.Clamp(aboutPosTarget, aboutYMin, aboutYMax);
				}
				aboutPos = Mathf.Lerp(aboutPos, aboutPosTarget, 0.2f);
				float creditsY = aboutPos;
				Vector3 creditsPosition = credits.position;
				creditsPosition.y = creditsY;
				credits.position = creditsPosition;
				break;
			}
			case MenuScreen.levels:
			{
				camTarget.player.position = camTargetTargetPos_levels;
				if (levelGallery)
				{
					if (HandleClick())
					{
						Clicked_Levels(startTouchPos);
					}
					bool swiping = HandleSwipe_Vertical_World();
					if (!swiping)
					{
						// Coasting: the speed is added to the target and decays to 93.75% per step
						// (a Lerp from s toward 0.75s by 0.25). From 2.0 it goes to 1.875, then
						// 1.758, and so on until it reaches 0.1 or below.
						if (!(Mathf.Abs(menuTopSpeed) <= 0.1f))
						{
							menuTopTarget += menuTopSpeed;
							menuTopSpeed = Mathf.Lerp(menuTopSpeed, menuTopSpeed * 0.75f, 0.25f);
							// If the smoothed position overshoots the drag range, coasting stops
							// and the target is pulled back inside. The range runs from
							// -min(numLevelsFinished + 1, levelCount - 3) * spacing to +spacing,
							// one step past the selectable previews at each end.
							if (menuTop < (float)(-Mathf.Min(numLevelsFinished + 1, Application.levelCount - 3)) * previewsSpacing || menuTop > previewsSpacing)
							{
								menuTopSpeed = 0f;
								menuTopTarget = Mathf.Clamp(menuTopTarget, (float)(-Mathf.Min(numLevelsFinished + 1, Application.levelCount - 3)) * previewsSpacing, previewsSpacing);
							}
						}
						else
						{
							// At rest the target snaps to the nearest whole preview and is clamped
							// to the selectable range. With 2 levels finished, 20 scenes and
							// spacing 5, the drag range is -15..5 but the snap range is -10..0, so
							// preview 2 is the deepest one that can stay centred.
							menuTopSpeed = 0f;
							menuTopTarget = (float)Mathf.RoundToInt(menuTopTarget / previewsSpacing) * previewsSpacing;
							menuTopTarget = Mathf.Clamp(menuTopTarget, (float)(-Mathf.Min(numLevelsFinished, Application.levelCount - 4)) * previewsSpacing, 0f);
						}
					}
					menuTop = Mathf.Lerp(menuTop, menuTopTarget, 0.2f);
					float orthographicSize = Camera.mainCamera.orthographicSize;
					for (int i = 0; i < previewsT.Length; i++)
					{
						// Preview i sits i * spacing below the levels anchor, shifted by menuTop.
						// distance is its vertical offset in units of the orthographic
						// half-height: 0 at the centre and 1 at the top or bottom edge of the
						// view.
						previewsT[i].position = camTargetTargetPos_levels - Vector2.up * ((float)i * previewsSpacing + menuTop);
						float distance = Mathf.Abs(previewsT[i].position.y - camTargetTargetPos_levels.y) / orthographicSize;
						// Depth changes by 0.01 per unit of distance, from -0.91 at the centre to
						// -0.9 at the view edge, so overlapping previews are ordered by closeness.
						float z = -0.9f + (distance - 1f) * 0.01f;
						Vector3 previewPosition = previewsT[i].position;
						previewPosition.z = z;
						previewsT[i].position = previewPosition;
						// Alpha is 1 - distance in all three cases. The locked branch writes
						// through material, reaching that renderer's own instance, while the
						// others write to the shared material.
						if (i == numLevelsFinished)
						{
							float alpha = 1f - distance;
							Color color = previewsR[i].sharedMaterial.color;
							color.a = alpha;
							previewsR[i].sharedMaterial.color = color;
						}
						else if (i > numLevelsFinished)
						{
							float alpha = 1f - distance;
							Color color = previewsR[i].material.color;
							color.a = alpha;
							previewsR[i].material.color = color;
						}
						else
						{
							float alpha = 1f - distance;
							Color color = previewsR[i].sharedMaterial.color;
							color.a = alpha;
							previewsR[i].sharedMaterial.color = color;
						}
						// Scale is previewsSize * 0.9 * (1 + koef * (1.5 - distance)). With size 5
						// and koef 0.2, the centred preview gets 4.5 * 1.3 = 5.85 and one at the
						// edge gets 4.5 * 1.1 = 4.95.
						previewsT[i].localScale = Vector3.one * (previewsSize * 0.9f) * (1f + previewsEnlargeKoef * (1.5f - distance));
					}
				}
				else
				{
					// The plain list scrolls in screen pixels, with no coasting or snapping.
					HandleSwipe_Vertical();
					menuTop = Mathf.Lerp(menuTop, menuTopTarget, 0.2f);
				}
				break;
			}
			}
			// A release clears the start, the first step of a press records its position and time,
			// and moving more than width / 40 pixels (integer division) marks a drag. On a
			// 1280-pixel screen that is 32 pixels, compared as a squared distance of 1024.
			if (touchPosNow == Vector2.zero)
			{
				startTouchPos = Vector2.zero;
			}
			else if (startTouchPos == Vector2.zero)
			{
				startTouchPos = touchPosNow;
				startTouchTime = Time.time;
				touchIsDrag = false;
			}
			else if (Vector2.SqrMagnitude(touchPosNow - startTouchPos) > (float)(Screen.width / 40) * (float)(Screen.width / 40))
			{
				touchIsDrag = true;
			}
			lastTouchPos = touchPosNow;
		}
	}

	/// <summary>
	/// Handles keys and GUI drawing. Unity can call OnGUI several times per frame, so each key
	/// action is latched by its Pressed flag and fires once per press. Both the key-entry branch
	/// for the about screen and the early return while the dialog is shown skip everything after
	/// them.
	/// </summary>
	public virtual void OnGUI()
	{
		// On the about screen with key navigation, holding FLING turns OK or a direction into one
		// digit tap. OK taps the screen centre. A direction taps one full screen width or height
		// away from the centre, so right becomes (1.5w, 0.5h), which falls in the middle-right
		// cell.
		if (MySettings.NavigationUsingKeys() && actualScreen == MenuScreen.about && MySettings.KeyPressed_FLING())
		{
			// Holding BACK as well shows the digits entered so far.
			if (MySettings.KeyPressed_BACK_menu())
			{
				float alpha = 1f;
				Color color = GUI.color;
				color.a = alpha;
				GUI.color = color;
				GUI.Label(new Rect(100f, 10f, 200f, 30f), "ch: " + cheat);
			}
			if (virtualKeyCheatInputSwitch)
			{
				return;
			}
			Vector2 direction;
			if (MySettings.KeyPressed_OK())
			{
				Clicked_About(new Vector2((float)Screen.width / 2f, (float)Screen.height / 2f));
				virtualKeyCheatInputSwitch = true;
				return;
			}
			direction = MySettings.GetNormalizedDirectionalInput();
			// Stick deflections below 0.9 enter nothing.
			if (!(direction.magnitude >= 0.9f))
			{
				return;
			}
			direction.Normalize();
			direction.x = (float)Screen.width * direction.x;
			direction.y = (float)Screen.height * direction.y;
			direction.x += (float)Screen.width / 2f;
			direction.y += (float)Screen.height / 2f;
			Clicked_About(direction);
			virtualKeyCheatInputSwitch = true;
			return;
		}
		virtualKeyCheatInputSwitch = false;
		// BUY starts the purchase only on the main screen and only while the full game is locked.
		if (MySettings.KeyPressed_BUY())
		{
			if (!buyButtonPressed)
			{
				buyButtonPressed = true;
				if (actualScreen == MenuScreen.main && !OuyaIAP.FullGameUnlocked())
				{
					OuyaIAP.BuyFullGame();
				}
			}
		}
		else
		{
			buyButtonPressed = false;
		}
		// BACK on main toggles the exit dialog and, with a gamepad, preselects yes. On any other
		// screen it returns to main. Each press first clears the previous selection.
		if (MySettings.KeyPressed_BACK_menu())
		{
			if (!backButtonPressed)
			{
				exitMenu_yesNoSelected = false;
				backButtonPressed = true;
				if (actualScreen == MenuScreen.main)
				{
					exitDialogVisible = !exitDialogVisible;
					if (exitDialogVisible && MySettings.GamepadConnected())
					{
						exitMenu_yesSelected = true;
						exitMenu_yesNoSelected = true;
					}
				}
				else
				{
					SetActualScreen(MenuScreen.main);
				}
			}
		}
		else
		{
			backButtonPressed = false;
		}
		// LEFT and RIGHT move the yes/no selection while the dialog is up; otherwise they step
		// between about, main and levels. Entering levels from main scrolls to the last played
		// level.
		if (MySettings.KeyPressed_LEFT())
		{
			if (!leftButtonPressed)
			{
				leftButtonPressed = true;
				if (exitDialogVisible)
				{
					exitMenu_yesSelected = true;
					exitMenu_yesNoSelected = true;
				}
				else if (actualScreen == MenuScreen.levels)
				{
					SetActualScreen(MenuScreen.main);
				}
				else if (actualScreen == MenuScreen.main)
				{
					SetActualScreen(MenuScreen.about);
				}
			}
		}
		else
		{
			leftButtonPressed = false;
		}
		if (MySettings.KeyPressed_RIGHT())
		{
			if (!rightButtonPressed)
			{
				rightButtonPressed = true;
				if (exitDialogVisible)
				{
					exitMenu_yesSelected = false;
					exitMenu_yesNoSelected = true;
				}
				else if (actualScreen == MenuScreen.about)
				{
					SetActualScreen(MenuScreen.main);
				}
				else if (actualScreen == MenuScreen.main)
				{
					SetActualScreen(MenuScreen.levels);
					menuTopTarget = (float)(-PersistenceManager.GetLastPlayedLevel()) * previewsSpacing;
				}
			}
		}
		else
		{
			rightButtonPressed = false;
		}
		// Wheel movement above 0.05 counts as UP. On levels, a held UP steps one preview at once
		// and again every 0.4 s, because the flag clears once that time has passed. The clamp uses
		// the wider drag range, and FixedUpdate snaps the target back into the selectable range
		// after release.
		if (MySettings.KeyPressed_UP() || !(Input.GetAxis("Mouse ScrollWheel") <= 0.05f))
		{
			if (!upButtonPressed)
			{
				upButtonPressed_time = Time.time;
				upButtonPressed = true;
				if (actualScreen == MenuScreen.levels)
				{
					menuTopTarget += previewsSpacing;
					menuTopTarget = Mathf.Clamp(menuTopTarget, (float)(-Mathf.Min(numLevelsFinished + 1, Application.levelCount - 3)) * previewsSpacing, previewsSpacing);
				}
			}
			else if (actualScreen == MenuScreen.levels && !(Time.time - upButtonPressed_time <= 0.4f))
			{
				upButtonPressed = false;
			}
			// On about, the keys scroll 5 units per second and each wheel event scrolls 0.5 units,
			// allowing 0.5 past either limit. UP lowers the credits target.
			if (actualScreen == MenuScreen.about)
			{
				if (MySettings.KeyPressed_UP())
				{
					aboutPosTarget = Mathf.Clamp(aboutPosTarget - 5f * Time.deltaTime, aboutYMin - 0.5f, aboutYMax + 0.5f);
				}
				else
				{
					aboutPosTarget = Mathf.Clamp(aboutPosTarget - 0.5f, aboutYMin - 0.5f, aboutYMax + 0.5f);
				}
			}
		}
		else
		{
			upButtonPressed = false;
		}
		if (MySettings.KeyPressed_DOWN() || !(Input.GetAxis("Mouse ScrollWheel") >= -0.05f))
		{
			if (!downButtonPressed)
			{
				downButtonPressed_time = Time.time;
				downButtonPressed = true;
				if (actualScreen == MenuScreen.levels)
				{
					menuTopTarget -= previewsSpacing;
					menuTopTarget = Mathf.Clamp(menuTopTarget, (float)(-Mathf.Min(numLevelsFinished + 1, Application.levelCount - 3)) * previewsSpacing, previewsSpacing);
				}
			}
			else if (actualScreen == MenuScreen.levels && !(Time.time - downButtonPressed_time <= 0.4f))
			{
				downButtonPressed = false;
			}
			if (actualScreen == MenuScreen.about)
			{
				if (MySettings.KeyPressed_DOWN())
				{
					aboutPosTarget = Mathf.Clamp(aboutPosTarget + 5f * Time.deltaTime, aboutYMin - 0.5f, aboutYMax + 0.5f);
				}
				else
				{
					aboutPosTarget = Mathf.Clamp(aboutPosTarget + 0.5f, aboutYMin - 0.5f, aboutYMax + 0.5f);
				}
			}
		}
		else
		{
			downButtonPressed = false;
		}
		// OK in the dialog acts only once yes or no is selected. On levels it loads the centred
		// preview, whose build index is its preview number plus 3.
		if (MySettings.KeyPressed_OK())
		{
			if (!okButtonPressed)
			{
				okButtonPressed = true;
				if (exitDialogVisible)
				{
					if (exitMenu_yesNoSelected)
					{
						if (exitMenu_yesSelected)
						{
							Application.Quit();
						}
						else
						{
							exitDialogVisible = false;
						}
					}
				}
				else if (actualScreen == MenuScreen.main)
				{
					PlayButtonPressed();
				}
				else if (actualScreen == MenuScreen.levels)
				{
					StartCoroutine_Auto(LoadLevel(Mathf.RoundToInt(Mathf.Abs(menuTopTarget) / previewsSpacing) + 3, false));
				}
			}
		}
		else
		{
			okButtonPressed = false;
		}
		// The purchase button follows the unlock state on every GUI call, so it hides once the
		// full game becomes unlocked.
		if (MySettings.targetPlatform == TargetPlatform.Ouya)
		{
			if (OuyaIAP.FullGameUnlocked())
			{
				ouya_purchase.active = false;
			}
			else
			{
				ouya_purchase.active = true;
			}
		}
		// GUI space has its origin at the top left, so the mouse y is flipped before comparing it
		// with GUI rects.
		Vector2 mousePos = Input.mousePosition;
		mousePos.y = (float)Screen.height - mousePos.y;
		// As exitDialogTimer goes from 0 to 1, the shade fades to 0.6666 alpha and the buttons to
		// full alpha. The buttons act only while exitDialogVisible is true, so they are inert
		// while fading out.
		if (!(exitDialogTimer <= 0f))
		{
			float shadeAlpha = Mathf.Lerp(0f, 0.6666f, exitDialogTimer);
			Color shadeColor = GUI.color;
			shadeColor.a = shadeAlpha;
			GUI.color = shadeColor;
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), onePixBlackTexture, ScaleMode.StretchToFill, false);
			float buttonsAlpha = Mathf.Lerp(0f, 1f, exitDialogTimer);
			Color buttonsColor = GUI.color;
			buttonsColor.a = buttonsAlpha;
			GUI.color = buttonsColor;
			// The buttons are square, at most a fifth of screen height (a tenth on PC), and
			// centred with a one-button gap; on PC each moves out by half a size more. For height
			// 1080 and a 256-pixel texture, the size is 216, the yes left edge is at w/2 - 324 and
			// the no left edge at w/2 + 108.
			int buttonSize = Mathf.Min(exit_yes.height, Screen.height / 5);
			Rect yesRect = new Rect((float)Screen.width / 2f - (float)buttonSize * 1.5f, ((float)Screen.height - (float)buttonSize) / 2f, buttonSize, buttonSize);
			Rect noRect = new Rect(((float)Screen.width + (float)buttonSize) / 2f, ((float)Screen.height - (float)buttonSize) / 2f, buttonSize, buttonSize);
			if (MySettings.IsForPC())
			{
				buttonSize = Mathf.Min(exit_yes.height, Screen.height / 10);
				yesRect = new Rect((float)Screen.width / 2f - (float)buttonSize * 1.5f, ((float)Screen.height - (float)buttonSize) / 2f, buttonSize, buttonSize);
				noRect = new Rect(((float)Screen.width + (float)buttonSize) / 2f, ((float)Screen.height - (float)buttonSize) / 2f, buttonSize, buttonSize);
				yesRect.xMin -= buttonSize / 2;
				yesRect.xMax -= buttonSize / 2;
				noRect.xMin += buttonSize / 2;
				noRect.xMax += buttonSize / 2;
			}
			// Hovering selects a button. Moving the mouse elsewhere clears the selection, while a
			// still mouse keeps a choice made with keys.
			if (mousePos.x >= yesRect.xMin && mousePos.x <= yesRect.xMax && mousePos.y >= yesRect.yMin && mousePos.y <= yesRect.yMax)
			{
				exitMenu_yesSelected = true;
				exitMenu_yesNoSelected = true;
			}
			else if (mousePos.x >= noRect.xMin && mousePos.x <= noRect.xMax && mousePos.y >= noRect.yMin && mousePos.y <= noRect.yMax)
			{
				exitMenu_yesSelected = false;
				exitMenu_yesNoSelected = true;
			}
			else if (Input.GetAxis("mouse x") != 0 || Input.GetAxis("mouse y") != 0)
			{
				exitMenu_yesNoSelected = false;
			}
			// The selected button's texture is drawn twice under the button itself, so its alpha
			// compounds and it stands out.
			if (MySettings.NavigationUsingKeys() && exitMenu_yesNoSelected)
			{
				if (exitMenu_yesSelected)
				{
					GUI.DrawTexture(yesRect, exit_yes, ScaleMode.StretchToFill, true);
					GUI.DrawTexture(yesRect, exit_yes, ScaleMode.StretchToFill, true);
				}
				else
				{
					GUI.DrawTexture(noRect, exit_no, ScaleMode.StretchToFill, true);
					GUI.DrawTexture(noRect, exit_no, ScaleMode.StretchToFill, true);
				}
			}
			if (GUI.Button(yesRect, exit_yes, menuGUIStyle) && exitDialogVisible)
			{
				Application.Quit();
			}
			if (GUI.Button(noRect, exit_no, menuGUIStyle) && exitDialogVisible)
			{
				exitDialogVisible = false;
			}
		}
		// While the dialog is up the timer rises and nothing below is drawn, so the arrows and
		// level buttons stay hidden.
		if (exitDialogVisible)
		{
			exitDialogTimer = Mathf.Min(exitDialogTimer + Time.deltaTime, 1f);
			return;
		}
		exitDialogTimer = Mathf.Max(exitDialogTimer - Time.deltaTime, 0f);
		int levelIndex = 0;
		// Under key navigation, arrows are an eighth of screen height (capped at the texture
		// height) and sit a twentieth of the width from the sides. Otherwise they are fixed
		// 70-pixel buttons in the bottom corners.
		int arrowSize = Mathf.Min(Screen.height / 8, backButtonTexture_levels.height);
		int arrowMargin = (int)((float)Screen.width / 20f);
		Rect arrowRect = default(Rect);
		// Sets the GUI alpha from how far the camera still is from its target, so the arrows fade
		// in after a screen change.
		UpdateGUIAlpha();
		switch (actualScreen)
		{
		case MenuScreen.main:
		{
			if (showFpsEnabled)
			{
				GUI.Label(new Rect(100f, 10f, 200f, 30f), "fps enabled");
			}
			if (LadTyCheatsEnabled)
			{
				GUI.Label(new Rect(100f, 40f, 200f, 30f), "blasts+immortality enabled");
			}
			// On PC without a gamepad the main screen draws no arrows.
			if (!MySettings.GamepadConnected() && MySettings.IsForPC())
			{
				break;
			}
			if (MySettings.NavigationUsingKeys())
			{
				arrowRect = new Rect(arrowMargin, (Screen.height - arrowSize) / 2, arrowSize, arrowSize);
			}
			else
			{
				arrowRect = new Rect(10f, Screen.height - 80, 70f, 70f);
			}
			// The left arrow opens about and the right arrow opens levels. Hovering draws the
			// texture twice as a highlight.
			if (canDrawArrows <= 0)
			{
				if (mousePos.x >= arrowRect.xMin && mousePos.x <= arrowRect.xMax && mousePos.y >= arrowRect.yMin && mousePos.y <= arrowRect.yMax)
				{
					GUI.DrawTexture(arrowRect, backButtonTexture_levels, ScaleMode.StretchToFill, true);
					GUI.DrawTexture(arrowRect, backButtonTexture_levels, ScaleMode.StretchToFill, true);
				}
				if (GUI.Button(arrowRect, backButtonTexture_levels, menuGUIStyle))
				{
					SetActualScreen(MenuScreen.about);
				}
			}
			if (MySettings.NavigationUsingKeys())
			{
				arrowRect = new Rect(Screen.width - arrowSize - arrowMargin, (Screen.height - arrowSize) / 2, arrowSize, arrowSize);
			}
			else
			{
				arrowRect = new Rect(Screen.width - 80, Screen.height - 80, 70f, 70f);
			}
			if (canDrawArrows <= 0)
			{
				if (mousePos.x >= arrowRect.xMin && mousePos.x <= arrowRect.xMax && mousePos.y >= arrowRect.yMin && mousePos.y <= arrowRect.yMax)
				{
					GUI.DrawTexture(arrowRect, backButtonTexture_about, ScaleMode.StretchToFill, true);
					GUI.DrawTexture(arrowRect, backButtonTexture_about, ScaleMode.StretchToFill, true);
				}
				if (GUI.Button(arrowRect, backButtonTexture_about, menuGUIStyle))
				{
					SetActualScreen(MenuScreen.levels);
				}
			}
			break;
		}
		case MenuScreen.about:
		{
			if (MySettings.NavigationUsingKeys())
			{
				arrowRect = new Rect(Screen.width - arrowSize - arrowMargin, (Screen.height - arrowSize) / 2, arrowSize, arrowSize);
			}
			else
			{
				arrowRect = new Rect(Screen.width - 80, Screen.height - 80, 70f, 70f);
			}
			if (canDrawArrows <= 0)
			{
				if (mousePos.x >= arrowRect.xMin && mousePos.x <= arrowRect.xMax && mousePos.y >= arrowRect.yMin && mousePos.y <= arrowRect.yMax)
				{
					GUI.DrawTexture(arrowRect, backButtonTexture_about, ScaleMode.StretchToFill, true);
					GUI.DrawTexture(arrowRect, backButtonTexture_about, ScaleMode.StretchToFill, true);
				}
				if (GUI.Button(arrowRect, backButtonTexture_about, menuGUIStyle))
				{
					SetActualScreen(MenuScreen.main);
				}
			}
			break;
		}
		case MenuScreen.levels:
		{
			if (MySettings.NavigationUsingKeys())
			{
				arrowRect = new Rect(arrowMargin, (Screen.height - arrowSize) / 2, arrowSize, arrowSize);
			}
			else
			{
				arrowRect = new Rect(10f, Screen.height - 80, 70f, 70f);
			}
			if (canDrawArrows <= 0)
			{
				if (mousePos.x >= arrowRect.xMin && mousePos.x <= arrowRect.xMax && mousePos.y >= arrowRect.yMin && mousePos.y <= arrowRect.yMax)
				{
					GUI.DrawTexture(arrowRect, backButtonTexture_levels, ScaleMode.StretchToFill, true);
					GUI.DrawTexture(arrowRect, backButtonTexture_levels, ScaleMode.StretchToFill, true);
				}
				if (GUI.Button(arrowRect, backButtonTexture_levels, menuGUIStyle))
				{
					SetActualScreen(MenuScreen.main);
				}
			}
			// Plain list mode: one 300 x 40 button per scene from build index 3 onward, 50 pixels
			// apart and offset by menuTop.
			if (!levelGallery)
			{
				levelIndex = 3;
				while (levelIndex < Application.levelCount)
				{
					if (GUI.Button(new Rect(Screen.width / 2 - 150, menuTop + (float)(levelIndex * 50), 300f, 40f), sceneNames[levelIndex]))
					{
						StartCoroutine_Auto(LoadLevel(levelIndex, false));
					}
					levelIndex++;
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// GUI alpha is 0.5 when the camera is over its target and falls to 0 at 5 units of horizontal
	/// distance, because Lerp clamps beyond that. At 2.5 units it is 0.25.
	/// </summary>
	public virtual void UpdateGUIAlpha()
	{
		float alpha = Mathf.Lerp(0f, 0.5f, (5f - Mathf.Abs(camTarget.player.position.x - Camera.mainCamera.transform.position.x)) / 5f);
		Color color = GUI.color;
		color.a = alpha;
		GUI.color = color;
	}

	/// <summary>
	/// The pixel delta of a drag moves the list target directly, with no speed tracking.
	/// </summary>
	public virtual void HandleSwipe_Vertical()
	{
		if (lastTouchPos != Vector2.zero && touchPosNow != Vector2.zero)
		{
			menuTopTarget += lastTouchPos.y - touchPosNow.y;
		}
		// In the plain list mode the rows are 50 px apart, and the bottom limit lets the last
		// scene reach the screen, and is never above the top one.
		menuTopTarget = Mathf.Clamp(menuTopTarget, Mathf.Min((float)((-(Application.levelCount + 2)) * 50 + Screen.height), 50f), 50f);
	}

	/// <summary>
	/// Returns true while the user is actively scrolling the gallery, which suspends coasting and
	/// snapping in FixedUpdate. Keys or the wheel keep the target 0.55 steps inside the drag range;
	/// with spacing 5 that is 2.75 units in from each end.
	/// </summary>
	public virtual bool HandleSwipe_Vertical_World()
	{
		int result;
		if (MySettings.KeyPressed_DOWN() || MySettings.KeyPressed_UP() || !(Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) <= 0.05f))
		{
			menuTopTarget = Mathf.Clamp(menuTopTarget, (float)(-Mathf.Min(numLevelsFinished + 1, Application.levelCount - 3)) * previewsSpacing + previewsSpacing * 0.55f, previewsSpacing - previewsSpacing * 0.55f);
			result = 1;
		}
		else
		{
			if (lastTouchPos != Vector2.zero && touchPosNow != Vector2.zero)
			{
				// The pixel delta becomes world units: divided by screen height, then multiplied
				// by twice the orthographic size (the view's full height), so the column follows
				// the finger. The speed is the average of the previous speed and this step's
				// delta.
				menuTopTarget += (lastTouchPos.y - touchPosNow.y) / (float)Screen.height * Camera.mainCamera.orthographicSize * 2f;
				menuTopSpeed = (menuTopSpeed + (lastTouchPos.y - touchPosNow.y) / (float)Screen.height * (Camera.mainCamera.orthographicSize * 2f)) / 2f;
			}
			menuTopTarget = Mathf.Clamp(menuTopTarget, (float)(-Mathf.Min(numLevelsFinished + 1, Application.levelCount - 3)) * previewsSpacing, previewsSpacing);
			// On the release step, a slow drag (speed at most 0.5) loses its speed, so the column
			// snaps instead of coasting.
			if (touchPosNow == Vector2.zero)
			{
				if (lastTouchPos != Vector2.zero && !(Mathf.Abs(menuTopSpeed) > 0.5))
				{
					menuTopSpeed = 0f;
				}
				result = 0;
			}
			else
			{
				result = 1;
			}
		}
		return result != 0;
	}

	/// <summary>
	/// Uses the same conversion as the gallery with the sign reversed, because previews are placed
	/// at the anchor minus menuTop while the credits y is aboutPos itself. Held keys return true so
	/// the drift in FixedUpdate pauses.
	/// </summary>
	public virtual bool HandleSwipe_Vertical_About()
	{
		int result;
		if (MySettings.KeyPressed_UP() || MySettings.KeyPressed_DOWN())
		{
			result = 1;
		}
		else
		{
			if (lastTouchPos != Vector2.zero && touchPosNow != Vector2.zero)
			{
				aboutPosTarget -= (lastTouchPos.y - touchPosNow.y) / (float)Screen.height * Camera.mainCamera.orthographicSize * 2f;
			}
			aboutPosTarget = Mathf.Clamp(aboutPosTarget, aboutYMin - 0.5f, aboutYMax + 0.5f);
			if (touchPosNow == Vector2.zero)
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
		}
		return result != 0;
	}

	/// <summary>
	/// A tap is a release (no pointer now, press start still recorded) that never became a drag and
	/// came within 0.75 s of the press.
	/// </summary>
	public virtual bool HandleClick()
	{
		byte result;
		if (touchPosNow == Vector2.zero && startTouchPos != Vector2.zero && !touchIsDrag && !(Time.time - startTouchTime >= 0.75f))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result != 0;
	}

	/// <summary>
	/// Maps a screen point to a keypad digit in a 3 x 3 grid, with y counted from the bottom: the
	/// top third gives 1 to 3, the middle 4 to 6 and the bottom 7 to 9, left to right. The
	/// comparisons are one-sided, so points off screen fall into the nearest edge cell. The digit
	/// is appended to cheat. When the whole string equals one of the fixed sequences, that action
	/// runs and the menu returns to main, but cheat keeps its digits.
	/// </summary>
	public virtual void Clicked_About(Vector2 pos)
	{
		int digit = 0;
		digit = ((!(pos.y < (float)(Screen.height / 3))) ? ((!(pos.y < (float)(Screen.height * 2 / 3))) ? ((!(pos.x < (float)(Screen.width / 3))) ? ((!(pos.x < (float)(Screen.width * 2 / 3))) ? 3 : 2) : 1) : ((!(pos.x < (float)(Screen.width / 3))) ? ((!(pos.x < (float)(Screen.width * 2 / 3))) ? 6 : 5) : 4)) : ((!(pos.x < (float)(Screen.width / 3))) ? ((!(pos.x < (float)(Screen.width * 2 / 3))) ? 9 : 8) : 7));
		cheat = RuntimeServices.op_Addition(cheat, digit);
		// The actions unlock progress up to the last scene, wipe all PlayerPrefs, flip one of the
		// static debug toggles, or clear or grant the listed Steamworks achievements. Progress
		// changes call ResetPreviews so the materials match.
		if (cheat == "24328")
		{
			PersistenceManager.UnlockNextLevel(Application.levelCount - 1);
			ResetPreviews();
			SetActualScreen(MenuScreen.main);
		}
		if (cheat == "335383" || cheat == "25327")
		{
			PlayerPrefs.DeleteAll();
			ResetPreviews();
			SetActualScreen(MenuScreen.main);
		}
		if (cheat == "52389")
		{
			LadTyCheatsEnabled = !LadTyCheatsEnabled;
			SetActualScreen(MenuScreen.main);
		}
		if (cheat == "7469377")
		{
			showFpsEnabled = !showFpsEnabled;
			SetActualScreen(MenuScreen.main);
		}
		if (cheat == "74695397")
		{
			showKeysEnabled = !showKeysEnabled;
			debug_KeyTest.active = showKeysEnabled;
			SetActualScreen(MenuScreen.main);
		}
		if (cheat == "862244383")
		{
			Steamworks.UnachieveAchievement("REUN1");
			Steamworks.UnachieveAchievement("RESCUER");
			Steamworks.UnachieveAchievement("SAVIOR");
			Steamworks.UnachieveAchievement("GUARDIAN");
			Steamworks.UnachieveAchievement("KOTL");
			Steamworks.UnachieveAchievement("CAPTSL");
			Steamworks.UnachieveAchievement("DRAGSL");
			Steamworks.UnachieveAchievement("RESURR");
			Steamworks.UnachieveAchievement("SURVIVOR");
			Steamworks.UnachieveAchievement("PROTECTOR");
			Steamworks.UnachieveAchievement("LOVE");
			Steamworks.UnachieveAchievement("TREE");
			Steamworks.UnachieveAchievement("ESCAPIST");
			Steamworks.UnachieveAchievement("COLLECTOR");
			Steamworks.UnachieveAchievement("END");
			SetActualScreen(MenuScreen.main);
		}
		if (cheat == "2244383255")
		{
			Steamworks.UnlockAchievement("REUN1");
			Steamworks.UnlockAchievement("RESCUER");
			Steamworks.UnlockAchievement("SAVIOR");
			Steamworks.UnlockAchievement("GUARDIAN");
			Steamworks.UnlockAchievement("KOTL");
			Steamworks.UnlockAchievement("CAPTSL");
			Steamworks.UnlockAchievement("DRAGSL");
			Steamworks.UnlockAchievement("RESURR");
			Steamworks.UnlockAchievement("SURVIVOR");
			Steamworks.UnlockAchievement("PROTECTOR");
			Steamworks.UnlockAchievement("LOVE");
			Steamworks.UnlockAchievement("TREE");
			Steamworks.UnlockAchievement("ESCAPIST");
			Steamworks.UnlockAchievement("COLLECTOR");
			Steamworks.UnlockAchievement("END");
			SetActualScreen(MenuScreen.main);
		}
	}

	/// <summary>
	/// Re-reads saved progress, reapplies the material rule from Start and refreshes the rate
	/// button. It does not move the previews, and their alpha is set again the next time the levels
	/// screen updates.
	/// </summary>
	public virtual void ResetPreviews()
	{
		numLevelsFinished = PersistenceManager.GetNumLevelsFinished();
		for (int i = 0; i < levelPreviewMats.Length; i++)
		{
			previewsR[i] = previews[i].renderer;
			if (i == numLevelsFinished)
			{
				previewsR[i].sharedMaterial = unlocked;
			}
			else if (i > numLevelsFinished)
			{
				previewsR[i].material = locked;
			}
			else
			{
				previewsR[i].sharedMaterial = levelPreviewMats[i];
			}
		}
		RefreshRateButton();
	}

	/// <summary>
	/// Raycasts the tap against the preview layer. Tapping the centred preview loads build index
	/// preview + 3; tapping another one centres it and stops coasting. With spacing 5 and
	/// menuTopTarget -10, preview 2 is the centred one.
	/// </summary>
	public virtual void Clicked_Levels(Vector2 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hitInfo = default(RaycastHit);
		if (!Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, noCollisionsLayerMask))
		{
			return;
		}
		GameObject hitObject = hitInfo.collider.gameObject;
		for (int i = 0; i < previews.Length; i++)
		{
			if (!(hitObject == previews[i]))
			{
				continue;
			}
			if (i == Mathf.RoundToInt(Mathf.Abs(menuTopTarget) / previewsSpacing))
			{
				StartCoroutine_Auto(LoadLevel(i + 3, false));
			}
			else
			{
				menuTopTarget = (float)(-i) * previewsSpacing;
				menuTopSpeed = 0f;
			}
		}
	}

	/// <summary>
	/// Dispatches a tap by the object the ray hit. On Windows the social links open in the
	/// Steamworks overlay, elsewhere through Application.OpenURL.
	/// </summary>
	public virtual void Clicked_Main(Vector2 pos)
	{
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hitInfo = default(RaycastHit);
		if (!Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, noCollisionsLayerMask))
		{
			return;
		}
		GameObject hitObject = hitInfo.collider.gameObject;
		if (hitObject == playButton)
		{
			PlayButtonPressed();
		}
		else if (hitObject == levelsButton)
		{
			SetActualScreen(MenuScreen.levels);
			menuTopTarget = (float)(-PersistenceManager.GetLastPlayedLevel()) * previewsSpacing;
		}
		else if (hitObject == aboutButton)
		{
			SetActualScreen(MenuScreen.about);
		}
		else if (hitObject == rateButton)
		{
			Application.OpenURL("market://details?id=com.example.game");
		}
		else if (hitObject == facebookButton)
		{
			if (MySettings.targetPlatform == TargetPlatform.Windows)
			{
				Steamworks.OpenURLInOverlay("http://social.example/game-page");
			}
			else
			{
				Application.OpenURL("http://social.example/game-page");
			}
		}
		else if (hitObject == twitterButton)
		{
			if (MySettings.targetPlatform == TargetPlatform.Windows)
			{
				Steamworks.OpenURLInOverlay("http://social.example/studio");
			}
			else
			{
				Application.OpenURL("http://social.example/studio");
			}
		}
		else if (hitObject == pc_exit)
		{
			exitDialogVisible = true;
		}
	}

	/// <summary>
	/// Resumes the last started level by build index, or passes -1 when none is saved. Passing true
	/// skips the demo gate in LoadLevel.
	/// </summary>
	public virtual void PlayButtonPressed()
	{
		int lastStartedLevel_buildId = PersistenceManager.GetLastStartedLevel_buildId();
		if (lastStartedLevel_buildId < 0)
		{
			StartCoroutine_Auto(LoadLevel(-1, true));
		}
		else
		{
			StartCoroutine_Auto(LoadLevel(lastStartedLevel_buildId, true));
		}
	}

	/// <summary>
	/// A fling is a release within 1 s whose horizontal travel exceeds its vertical travel and is
	/// at least a sixth of the screen width (213 pixels at 1280). lastTouchPos serves as the end
	/// point because touchPosNow is already zero.
	/// </summary>
	public virtual void HandleHorizontalSwipe()
	{
		if (touchPosNow == Vector2.zero && startTouchPos != Vector2.zero && !(Mathf.Abs(lastTouchPos.x - startTouchPos.x) <= Mathf.Abs(lastTouchPos.y - startTouchPos.y)) && !(Mathf.Abs(lastTouchPos.x - startTouchPos.x) < (float)(Screen.width / 6)) && !(Time.time - startTouchTime >= 1f))
		{
			HorizontalFling(lastTouchPos.x - startTouchPos.x);
		}
	}

	/// <summary>
	/// A positive distX is a rightward swipe. From main, rightward opens about and leftward opens
	/// levels scrolled to the last played level. About closes on a leftward swipe, and levels
	/// closes on a rightward one.
	/// </summary>
	public virtual void HorizontalFling(float distX)
	{
		switch (actualScreen)
		{
		case MenuScreen.main:
			SetActualScreen((distX <= 0f) ? MenuScreen.levels : MenuScreen.about);
			if (actualScreen == MenuScreen.levels)
			{
				menuTopTarget = (float)(-PersistenceManager.GetLastPlayedLevel()) * previewsSpacing;
			}
			break;
		case MenuScreen.about:
			if (!(distX >= 0f))
			{
				SetActualScreen(MenuScreen.main);
			}
			break;
		case MenuScreen.levels:
			if (!(distX <= 0f))
			{
				SetActualScreen(MenuScreen.main);
			}
			break;
		}
	}

	/// <summary>
	/// Coroutine that picks what the next scene loads. Unless started by the play button, a demo
	/// build with the full game locked sends build index 5 and above (preview 2 onward) to the
	/// purchase flow and stops. Choosing the last played level when no level is marked started
	/// becomes -1. The id goes into WhatToLoad.levelId and is saved as last started when not
	/// negative. The first call fades to black over 1 s and loads scene 1 after 0.95 s; later calls
	/// during that wait still update the id but start no second fade.
	/// </summary>
	public virtual IEnumerator LoadLevel(int id, bool fromPlayButton)
	{
		if (!fromPlayButton && MySettings.BuildHasDemo() && !OuyaIAP.FullGameUnlocked() && id >= 5)
		{
			OuyaIAP.BuyFullGame();
			yield break;
		}
		if (id == PersistenceManager.GetLastPlayedLevel_buildId() && PersistenceManager.GetLastStartedLevel_buildId() < 0)
		{
			id = -1;
		}
		WhatToLoad.levelId = id;
		if (id >= 0)
		{
			PersistenceManager.SetLastStartedLevel_buildId(id);
		}
		if (!levelLoading)
		{
			levelLoading = true;
			CameraFade.StartAlphaFade(Color.black, false, 1f);
			yield return new WaitForSeconds(0.95f);
			Application.LoadLevel(1);
		}
	}

	public virtual void Click(float x, float y)
	{
		RaycastHit hitInfo = default(RaycastHit);
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hitInfo) && hitInfo.transform.tag == "LevelPreview")
		{
		}
	}

	/// <summary>
	/// Every screen change hides the arrows for four fixed steps and moves the camera target.
	/// Entering about from another screen clears the digit entry and sends the credits target back
	/// to aboutYMin, toward which aboutPos then glides.
	/// </summary>
	public virtual void SetActualScreen(MenuScreen scr)
	{
		canDrawArrows = 4;
		if (actualScreen != MenuScreen.about && scr == MenuScreen.about)
		{
			cheat = string.Empty;
			aboutPosTarget = aboutYMin;
		}
		actualScreen = scr;
		switch (actualScreen)
		{
		case MenuScreen.main:
			camTarget.player.position = camTargetTargetPos_default;
			break;
		case MenuScreen.about:
			camTarget.player.position = camTargetTargetPos_about;
			break;
		case MenuScreen.levels:
			camTarget.player.position = camTargetTargetPos_levels;
			break;
		}
	}
}
