/*
 * GlobalUpdater keeps static registries of the scene's units by side (heroes, followers, cocons,
 * eggs, foods, webs) and of focus points; other components fill them through Register and
 * Unregister calls that skip duplicates and run Init on first use. It also holds gameplay flags on
 * one shared instance that static getters read, limits how fast two particle emitters fire, shows
 * or hides the cursor based on mouse activity, and runs a delayed checkpoint save from
 * FixedUpdate. Awake resets the statics, creates the emitters, picks the instance and calls Init.
 * The getters and cursor methods go through instance, so an updater must be in the scene.
 * Unregistering a hero or an antifollower makes every registered no-evil-nearby procedure check
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[AddComponentMenu("Hero/Global updater")]
public class GlobalUpdater : MonoBehaviour
{
    /// <summary>
    /// Awake copies this into the static trailerBuild so static code can read it.
    /// </summary>
    [DoNotSerialize]
    public bool buildForTrailer;

    [NonSerialized]
    public static bool trailerBuild;
    
    /// <summary>
    /// These procedures are asked to run CheckForNearbyEnemiesAndExecute whenever a hero, or a
    /// follower that was in the antifollower list, is unregistered.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static List<ScriptedProcedure> noEvilNearbyProcedures;
    
    /// <summary>
    /// RegisterHero fills this list together with heroes, adding the controller only when its
    /// Transform is new; antiheroes_hc works the same way for the evil side.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static List<HeroController> heroes_hc;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<HeroController> antiheroes_hc;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> heroes;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> antiheroes;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> activeFollowers;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> activeAntifollowers;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> allCocons;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> allEggs;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> allFoods;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Transform> allWebs;
    
    /// <summary>
    /// allGoodUnits and allEvilUnits hold references to the per-kind lists, not copies, so register
    /// calls show up in them at once.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static List<List<Transform>> allGoodUnits;
    
    /// <summary>
    /// Holds antifollowers, antiheroes and cocons, plus the eggs, foods and webs lists it shares
    /// with allGoodUnits.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static List<List<Transform>> allEvilUnits;
    
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Focuspoint> allFocuspoints;
    
    [DoNotSerialize]
    [NonSerialized]
    public static List<Focuspoint_Linear> allLinearFocuspoints;
    
    /// <summary>
    /// Starts false. Init sets it true, and every Register method calls Init while it is still
    /// false. Awake clears it just before calling Init, so the lists are rebuilt on each Awake.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static bool initialized;
    
    /// <summary>
    /// OnApplicationQuit sets this and Awake clears it.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static bool appIsQuitting;
    
    
    /// <summary>
    /// Only the values on instance matter, because the static getters read them there. Init resets
    /// all four to true unless a level is loading.
    /// </summary>
    [SerializeThis]
    public bool followersAttackingEnabled;
    
    [SerializeThis]
    public bool antifollowersAttackingEnabled;
    
    [SerializeThis]
    public bool playerControlsEnabled;
    
    [SerializeThis]
    public bool cameraFixed;
    
    /// <summary>
    /// When player controls are disabled, this flag makes Update hide the cursor.
    /// </summary>
    [DoNotSerialize]
    [HideInInspector]
    public bool showBlackStripesInCutscene;
    
    
    /// <summary>
    /// -1 means no save is pending. RequestSave sets it to 5 and FixedUpdate counts it down to the
    /// write.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static int saveRequest = -1;
    
    /// <summary>
    /// Holds the Time.time of the last ResetFightTimer call; FightIsOn compares against it.
    /// </summary>
    [DoNotSerialize]
    [NonSerialized]
    public static float fightTimer;
    
    [DoNotSerialize]
    [NonSerialized]
    public static float endOfFightDelay = 2;
    
    /// <summary>
    /// ShowCursor reads this texture's width and height, so it must be assigned whenever the cursor
    /// is shown.
    /// </summary>
    [DoNotSerialize]
    public Texture2D pc_cursor;
    
    /// <summary>
    /// Records whether ShowCursor or HideCursor ran last, so Update changes the cursor only when
    /// the state differs.
    /// </summary>
    [DoNotSerialize]
    public bool cursorSet;
    
    [DoNotSerialize]
    public Vector3 prevMousePos;
    
    /// <summary>
    /// Real time of the last mouse movement. Update hides the cursor once 3 s have passed since
    /// this time.
    /// </summary>
    [DoNotSerialize]
    public float lastTimeMouseMoved;
    
    
    /// <summary>
    /// Stays as the first updater found; later Awake calls never replace it.
    /// </summary>
    [NonSerialized]
    [SerializeThis]
    public static GlobalUpdater instance;
    
    
    /// <summary>
    /// If this is set when no instance exists yet, Awake makes it the instance instead of this
    /// updater.
    /// </summary>
    [DoNotSerialize]
    public GlobalUpdater mainGlobalUpdater;
    
    /// <summary>
    /// Awake instantiates this prefab and takes its ParticleSystem as followersParticles; the
    /// antifollower prefab below is used the same way.
    /// </summary>
    [DoNotSerialize]
	public GameObject followersParticlesSystem;
	
    [DoNotSerialize]
	public GameObject antifollowersParticlesSystem;
	
    [DoNotSerialize]
	[NonSerialized]
	public static ParticleSystem followersParticles;
	
    [DoNotSerialize]
	[NonSerialized]
	public static ParticleSystem antifollowersParticles;
	
    /// <summary>
    /// Each emit adds 1 to this timer and FixedUpdate subtracts the elapsed time, never going below
    /// 0.
    /// </summary>
    [DoNotSerialize]
	[NonSerialized]
	public static float followersParticlesTimer;
	
    [DoNotSerialize]
	[NonSerialized]
	public static float antifollowersParticlesTimer;
	
    [DoNotSerialize]
	[NonSerialized]
	public static float maxFollowersParticlesStatic;
	
    [DoNotSerialize]
	[NonSerialized]
	public static float maxAntifollowersParticlesStatic;
	
    /// <summary>
    /// Inspector caps, which Awake copies into the static caps that the Emit methods compare
    /// against.
    /// </summary>
    [DoNotSerialize]
	public float maxFollowersParticles;
	
    [DoNotSerialize]
	public float maxAntifollowersParticles;
	
	
    /// <summary>
    /// Awake clears this to null; nothing else in this class reads or writes it.
    /// </summary>
    [DoNotSerialize]
	[NonSerialized]
	public static Transform enteringTunnel_transform;
	
    [DoNotSerialize]
	[NonSerialized]
	public static bool enteringTunnel_nextLevel;
	
	
	public GlobalUpdater()
	{
        followersAttackingEnabled = true;
        antifollowersAttackingEnabled = true;
        playerControlsEnabled = true;
        cameraFixed = true;
        showBlackStripesInCutscene = true;
        prevMousePos = Vector3.zero;
		maxFollowersParticles = 5;
		maxAntifollowersParticles = 5;
    }
    
	/// <summary>
	/// The instance is chosen before Init runs, because Init resets its flags through instance.
	/// </summary>
	public virtual void Awake()
	{
		if (MySettings.GamepadConnected())
		{
            prevMousePos = Input.mousePosition;
            // With a gamepad the mouse is treated as idle long ago, so the cursor starts hidden
            // until the mouse moves.
            lastTimeMouseMoved = -100000;
		}
		else
		{
			// Without a gamepad the mouse counts as having just moved, so the cursor stays visible
			// for the first 3 s.
			lastTimeMouseMoved = Time.realtimeSinceStartup;
		}
		if (MySettings.targetPlatform == TargetPlatform.iOS)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		trailerBuild = buildForTrailer;
		maxFollowersParticlesStatic = maxFollowersParticles;
		maxAntifollowersParticlesStatic = maxAntifollowersParticles;
        // Emitters are created once per Awake and kept off; particles come only from explicit Emit
        // calls.
        followersParticles = (ParticleSystem)((GameObject)UnityEngine.Object.Instantiate(followersParticlesSystem)).GetComponent(typeof(ParticleSystem));
		followersParticles.enableEmission = false;
        antifollowersParticles = (ParticleSystem)((GameObject)UnityEngine.Object.Instantiate(antifollowersParticlesSystem)).GetComponent(typeof(ParticleSystem));
		antifollowersParticles.enableEmission = false;
		// Init below rebuilds every list, so any unit registered before this Awake is dropped.
		initialized = false;
		appIsQuitting = false;
		enteringTunnel_transform = null;
		// An instance that already exists is kept, so later updaters never take over the flags or
		// the cursor.
		if (instance == null)
		{
			if (mainGlobalUpdater != null)
			{
				instance = mainGlobalUpdater;
			}
			else
			{
				instance = this;
			}
		}
		Init();
	}
	
	public static void EmitFollowersParticle(Vector3 pos)
	{
		// A cap on particles: each emit adds 1 to the timer and FixedUpdate drains it by elapsed
		// time. With a cap of 5, up to 6 emits can happen in a burst, then about one per second.
		if (followersParticlesTimer > maxFollowersParticlesStatic || followersParticles == null)
		{
			return;
		}
		followersParticles.transform.position = pos;
		followersParticles.Emit(1);
		followersParticlesTimer++;
	}
	
	/// <summary>
	/// Follows the same limit as EmitFollowersParticle, with its own timer and cap.
	/// </summary>
	public static void EmitAntifollowersParticle(Vector3 pos)
	{
		if (antifollowersParticlesTimer > maxAntifollowersParticlesStatic || antifollowersParticles == null)
		{
			return;
		}
		antifollowersParticles.transform.position = pos;
		antifollowersParticles.Emit(1);
		antifollowersParticlesTimer++;
	}
	
	public virtual void OnApplicationQuit()
	{
		appIsQuitting = true;
	}
	
	/// <summary>
	/// Rebuilds every registry, dropping all earlier entries; Register methods call this lazily if
	/// Awake has not yet run.
	/// </summary>
	public static void Init()
	{
        // Global follower state is reset together with the registries on every Init.
        FollowersGeneratorManager.ResetGlobalFollowers();        
        noEvilNearbyProcedures = new List<ScriptedProcedure>();
		allGoodUnits = new List<List<Transform>>();
		allEvilUnits = new List<List<Transform>>();
		heroes_hc = new List<HeroController>();
		antiheroes_hc = new List<HeroController>();
		heroes = new List<Transform>();
		antiheroes = new List<Transform>();
		activeFollowers = new List<Transform>();
		activeAntifollowers = new List<Transform>();
		allCocons = new List<Transform>();
		allEggs = new List<Transform>();
		allFoods = new List<Transform>();
		allWebs = new List<Transform>();
		allGoodUnits.Add(activeFollowers);
		allGoodUnits.Add(heroes);
		// Eggs, foods and webs are in both groups, so they count as targets for either side.
		allGoodUnits.Add(allEggs);
		allGoodUnits.Add(allFoods);
		allGoodUnits.Add(allWebs);
		allEvilUnits.Add(activeAntifollowers);
		allEvilUnits.Add(antiheroes);
		allEvilUnits.Add(allCocons);
		allEvilUnits.Add(allEggs);
		allEvilUnits.Add(allFoods);
		allEvilUnits.Add(allWebs);
		allFocuspoints = new List<Focuspoint>();
		allLinearFocuspoints = new List<Focuspoint_Linear>();
		initialized = true;
		// When Init runs from a Register call before any Awake, the instance is looked up in the
		// scene. The flag resets below need it to be found.
		if (instance == null)
		{
			instance = (GlobalUpdater)UnityEngine.Object.FindObjectOfType(typeof(GlobalUpdater));
		}
		// During a load the flags come from the save, so they are not reset to true.
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
		instance.followersAttackingEnabled = true;
		instance.antifollowersAttackingEnabled = true;
		instance.playerControlsEnabled = true;
		instance.cameraFixed = true;
	}
	
	public virtual void Update()
	{
		if (Time.timeScale > 0.001f || MySettings.GamepadConnected())
		{
			// The cursor hides during a cutscene with controls locked, or after 3 s of real time
			// without mouse movement; when time is paused and no gamepad is connected it is always
			// shown.
			if ((!PlayerControlsEnabled() && instance.showBlackStripesInCutscene) || Time.realtimeSinceStartup - lastTimeMouseMoved >= 3)
            {
                if (instance.cursorSet)
                {
                    HideCursor();
                }
            }
            else if (!instance.cursorSet)
            {
                ShowCursor();
            }
        }
		else
		{
            if (!instance.cursorSet)
            {
                ShowCursor();
            }
		}
        // The mouse is checked after the cursor decision, so movement seen this frame affects the
        // cursor from the next frame on.
        if (Input.mousePosition != prevMousePos)
        {
            prevMousePos = Input.mousePosition;
            lastTimeMouseMoved = Time.realtimeSinceStartup;
        }
    }
    
	/// <summary>
	/// In FixedUpdate, Time.deltaTime is the fixed step, so the particle timers drain by physics
	/// time.
	/// </summary>
	public virtual void FixedUpdate()
	{
		followersParticlesTimer = Mathf.Max(followersParticlesTimer - Time.deltaTime, 0);
		antifollowersParticlesTimer = Mathf.Max(antifollowersParticlesTimer - Time.deltaTime, 0);
        FollowerController.UpdateActUpdateFrame();
        HeroController.UpdateActUpdateFrame();
        // After RequestSave sets 5, the counter goes 4, 3, 2, 1, 0 over five steps. At 0 it is set
        // back to -1 and the file is written, so each request writes once.
        if (saveRequest > 0)
		{
			saveRequest--;
			// Every step while the save is pending, the player's velocity is cleared so the saved
			// position is steady.
			if (HeroController.playerHero != null && HeroController.playerHero.rigidbody != null)
			{
				HeroController.playerHero.rigidbody.velocity = Vector3.zero;
			}
			if (saveRequest == 0)
			{
				saveRequest = -1;
                // Clears the last started level id before writing the checkpoint file.
                PersistenceManager.SetLastStartedLevel_buildId(-1);
                LevelSerializer.SerializeLevelToFile("lastCheckpoint.sav");
			}
		}
	}
	
	/// <summary>
	/// These four getters read through instance and need an updater in the scene, or Init's lookup
	/// to have found one.
	/// </summary>
	public static bool FollowersAttackingEnabled()
	{
		return instance.followersAttackingEnabled;
	}
	
	public static bool AntifollowersAttackingEnabled()
	{
		return instance.antifollowersAttackingEnabled;
	}
	
	public static bool PlayerControlsEnabled()
	{
		return instance.playerControlsEnabled;
	}
	
	public static bool CameraFixed()
	{
		return instance.cameraFixed;
	}
	
	/// <summary>
	/// Defers the save by five physics steps instead of writing now.
	/// </summary>
	public static void RequestSave()
	{
		// The prefab path is registered at request time, ahead of the write in FixedUpdate.
		LevelSerializer.AddPrefabPath("Prefabs");
		saveRequest = 5;
	}
	
	/// <summary>
	/// Sets the flag and the level id that the scene at build index 1 reads, then loads that scene.
	/// </summary>
	public static void Load()
	{
		GUIController.anotherLevelLoading = true;
		WhatToLoad.levelId = PersistenceManager.GetLastStartedLevel_buildId();
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// Init runs first here, so registering before any Awake still works.
	/// </summary>
	public static void RegisterNoEvilNearbyProcedure(ScriptedProcedure sp)
	{
		if (initialized == false)
		{
			Init();
		}
		ScriptedProcedure procedure = null;
		// A linear scan that turns each item into a ScriptedProcedure and returns early on a
		// match; the other Register methods use the same loop.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(noEvilNearbyProcedures);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is ScriptedProcedure))
			{
				item = RuntimeServices.Coerce(item, typeof(ScriptedProcedure));
			}
			procedure = (ScriptedProcedure)item;
			// Matching goes by reference, so registering the same item twice keeps a single entry;
			// the other Register methods follow the same rule.
			if (procedure == sp)
			{
				return;
			}
		}
		noEvilNearbyProcedures.Add(sp);
	}
	
	/// <summary>
	/// This call has no lazy Init, so the list must have been built before it is used.
	/// </summary>
	public static void UnregisterNoEvilNearbyProcedure(ScriptedProcedure sp)
	{
		noEvilNearbyProcedures.Remove(sp);
	}
	
	public static void RegisterHero(Transform go, HeroController hc, bool evil)
	{
		if (initialized == false)
		{
			Init();
		}
		Transform existing = null;
		// The evil flag picks which side's list is searched and extended.
		List<Transform> sideHeroes = ((!evil) ? heroes : antiheroes);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(sideHeroes);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			existing = (Transform)item;
			if (existing == go)
			{
				return;
			}
		}
		sideHeroes.Add(go);
		(((!evil) ? heroes_hc : antiheroes_hc)).Add(hc);
	}
	
	/// <summary>
	/// Removing a hero may leave no enemies near a procedure, so every registered procedure checks
	/// again.
	/// </summary>
	public static void UnregisterHero(Transform go, HeroController hc)
	{
		// The hero is removed from both sides, so the caller does not have to pass which side it
		// was on.
		heroes.Remove(go);
		antiheroes.Remove(go);
		heroes_hc.Remove(hc);
		antiheroes_hc.Remove(hc);
		ScriptedProcedure procedure = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(noEvilNearbyProcedures);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is ScriptedProcedure))
			{
				item = RuntimeServices.Coerce(item, typeof(ScriptedProcedure));
			}
			procedure = (ScriptedProcedure)item;
			// Null entries are skipped so the loop goes on to the remaining procedures.
			if (procedure == null)
			{
				continue;
			}
			procedure.CheckForNearbyEnemiesAndExecute();
			UnityRuntimeServices.Update(enumerator, procedure);
		}
	}
	
	public static void RegisterFollower(Transform go, bool evil)
	{
		if (initialized == false)
		{
			Init();
		}
		Transform existing = null;
		List<Transform> sideFollowers = ((!evil) ? activeFollowers : activeAntifollowers);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(sideFollowers);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			existing = (Transform)item;
			if (existing == go)
			{
				return;
			}
		}
		sideFollowers.Add(go);
	}
	
	public static void UnregisterFollower(Transform go)
	{
		// Removing a follower from the good side triggers no re-check.
		activeFollowers.Remove(go);
		// Only losing an antifollower sends the procedures to check again; followers do not count
		// for this.
		if (activeAntifollowers.Remove(go))
		{
			ScriptedProcedure procedure = null;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(noEvilNearbyProcedures);
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (!(item is ScriptedProcedure))
				{
					item = RuntimeServices.Coerce(item, typeof(ScriptedProcedure));
				}
				procedure = (ScriptedProcedure)item;
				if (procedure == null)
				{
					continue;
				}
				procedure.CheckForNearbyEnemiesAndExecute();
				UnityRuntimeServices.Update(enumerator, procedure);
			}
		}
	}
	
	/// <summary>
	/// Cocons belong only to allEvilUnits.
	/// </summary>
	public static void RegisterCocon(Transform go)
	{
		if (initialized == false)
		{
			Init();
		}
		Transform existing = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(allCocons);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			existing = (Transform)item;
			if (existing == go)
			{
				return;
			}
		}
		allCocons.Add(go);
	}
	
	public static void UnregisterCocon(Transform go)
	{
		allCocons.Remove(go);
	}
	
	/// <summary>
	/// Eggs, foods and webs are shared by both side groups, so one registration makes the unit
	/// visible to either side.
	/// </summary>
	public static void RegisterEgg(Transform go)
	{
		if (initialized == false)
		{
			Init();
		}
		Transform existing = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(allEggs);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			existing = (Transform)item;
			if (existing == go)
			{
				return;
			}
		}
		allEggs.Add(go);
	}
	
	public static void UnregisterEgg(Transform go)
	{
		allEggs.Remove(go);
	}
	
	public static void RegisterFood(Transform go)
	{
		if (initialized == false)
		{
			Init();
		}
		Transform existing = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(allFoods);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			existing = (Transform)item;
			if (existing == go)
			{
				return;
			}
		}
		allFoods.Add(go);
	}
	
	public static void UnregisterFood(Transform go)
	{
		allFoods.Remove(go);
	}
	
	public static void RegisterWeb(Transform go)
	{
		if (initialized == false)
		{
			Init();
		}
		Transform existing = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(allWebs);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Transform))
			{
				item = RuntimeServices.Coerce(item, typeof(Transform));
			}
			existing = (Transform)item;
			if (existing == go)
			{
				return;
			}
		}
		allWebs.Add(go);
	}
	
	public static void UnregisterWeb(Transform go)
	{
		allWebs.Remove(go);
	}
	
	/// <summary>
	/// Focus points are kept apart from the unit groups; linear focus points have their own list
	/// below.
	/// </summary>
	public static void RegisterFocuspoint(Focuspoint fp)
	{
		if (initialized == false)
		{
			Init();
		}
		Focuspoint existing = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(allFocuspoints);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Focuspoint))
			{
				item = RuntimeServices.Coerce(item, typeof(Focuspoint));
			}
			existing = (Focuspoint)item;
			if (existing == fp)
			{
				return;
			}
		}
		allFocuspoints.Add(fp);
	}
	
	public static void RegisterLinearFocuspoint(Focuspoint_Linear fpl)
	{
		if (initialized == false)
		{
			Init();
		}
		Focuspoint_Linear existing = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(allLinearFocuspoints);
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			if (!(item is Focuspoint_Linear))
			{
				item = RuntimeServices.Coerce(item, typeof(Focuspoint_Linear));
			}
			existing = (Focuspoint_Linear)item;
			if (existing == fpl)
			{
				return;
			}
		}
		allLinearFocuspoints.Add(fpl);
	}
	
	public static void UnregisterFocuspoint(Focuspoint fp)
	{
		allFocuspoints.Remove(fp);
	}
	
	public static void UnregisterLinearFocuspoint(Focuspoint_Linear fpl)
	{
		allLinearFocuspoints.Remove(fpl);
	}
	
	public static bool FightIsOn()
	{
		// The fight counts as active until endOfFightDelay seconds after the last ResetFightTimer
		// call; with the default 2 s a reset at t=10 lasts until t=12.
		return fightTimer + endOfFightDelay > Time.time;
	}
	
	/// <summary>
	/// Each call extends the fight window to endOfFightDelay seconds after now.
	/// </summary>
	public static void ResetFightTimer()
	{
		fightTimer = Time.time;
	}
	
	public static void ShowCursor()
	{
        Screen.showCursor = true;
        // The hotspot is the texture's centre, so a 32×32 cursor clicks at (16,16).
        Cursor.SetCursor(instance.pc_cursor, new Vector2(instance.pc_cursor.width / 2f, instance.pc_cursor.height / 2f), CursorMode.Auto);
        instance.cursorSet = true;
	}
	
	/// <summary>
	/// Hides the system cursor and clears cursorSet, so the next Update that wants a visible cursor
	/// calls ShowCursor again.
	/// </summary>
	public static void HideCursor()
	{
        Screen.showCursor = false;
        instance.cursorSet = false;
    }

    public virtual void Main()
    {
    }

}
