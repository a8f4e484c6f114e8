// The game's scenes, built in code as the engine would load them from its scene files: the game's
// own classes with blank placeholder art. Build indices: 0 splash, 1 loader, 2 main menu, 3.. levels.
// Public so the tests and other hosts build the same scenes.
using System;
using UnityEngine;

public static class Scenes
{
	public const int FirstLevel = 3;
	public const int NumLevels = 3;

	// Level layout along +x: the hero starts at 0 and walks right to the exit.
	public const float GateTriggerX = 4f;
	public const float GateX = 14f;
	public const float CheckpointX = 20f;
	public const float ExitX = 30f;

	public static void RegisterAll()
	{
		EngineHost.RegisterScene(0, "Splash", Splash);
		EngineHost.RegisterScene(1, "Loader", Loader);
		EngineHost.RegisterScene(2, "MainMenu", MainMenu);
		for (int i = 0; i < NumLevels; i++)
		{
			int buildIndex = FirstLevel + i;
			EngineHost.RegisterScene(buildIndex, "Level" + (i + 1), () => Level(buildIndex));
		}
	}

	// Scene 0: the logo over black; Splash makes the loader object and loads the menu.
	public static void Splash()
	{
		MainCamera(Vector3.zero, 5f);
		global::Splash splash = (global::Splash)new GameObject("Splash").AddComponent(typeof(global::Splash));
		splash.logo = Tex("logo", 1024, 512);
	}

	// Scene 1: empty; the loader object that Splash made (WhatToLoad) loads the target.
	public static void Loader()
	{
	}

	// Scene 2: the main menu with its buttons, previews, credits and camera target.
	public static void MainMenu()
	{
		int noCollission = LayerMask.NameToLayer("NoCollission");
		Vector3 home = new Vector3(42f, 24f, 0f);

		GameObject cam = MainCamera(new Vector3(home.x, home.y, -10f), 10f);
		Transform target = new GameObject("CamTarget").transform;
		target.position = home;
		CameraTargetMovement ctm = (CameraTargetMovement)cam.AddComponent(typeof(CameraTargetMovement));
		ctm.player = target;

		GameObject menuObj = new GameObject("MainMenu");
		ReadSceneNames names = (ReadSceneNames)menuObj.AddComponent(typeof(ReadSceneNames));
		names.scenes = EngineHost.SceneNames;
		global::MainMenu menu = (global::MainMenu)menuObj.AddComponent(typeof(global::MainMenu));
		menu.camTarget = ctm;

		menu.levelPreviewMats = new Material[NumLevels];
		for (int i = 0; i < NumLevels; i++)
		{
			menu.levelPreviewMats[i] = Mat(Tex("levelPreview" + (i + 1), 256, 256));
		}
		menu.unlocked = Mat(Tex("unlocked", 256, 256));
		menu.locked = Mat(Tex("locked", 256, 256));
		GameObject preview = Box("LevelPreview", Vector3.zero, Vector3.one, null);
		preview.layer = noCollission;
		preview.tag = "LevelPreview";
		EngineHost.MakePrefab(preview);
		menu.basePreviewPrefab = preview;

		menu.credits = Obj("Credits", new Vector3(-7.5f, 29.5f, 0f), null).transform;
		menu.headline = Obj("Headline", home + new Vector3(0f, 6f, 0f), null);
		// The buttons are hit by MainMenu's raycast against the NoCollission layer.
		menu.playButton = Button("PlayButton", home, noCollission);
		menu.playButtonEffects = Obj("PlayButtonEffects", home, null);
		menu.levelsButton = Button("LevelsButton", home + new Vector3(8f, -6f, 0f), noCollission);
		menu.aboutButton = Button("AboutButton", home + new Vector3(-8f, -6f, 0f), noCollission);
		menu.rateButton = Button("RateButton", home + new Vector3(0f, -6f, 0f), noCollission);
		menu.facebookButton = Button("FacebookButton", home + new Vector3(-12f, -8f, 0f), noCollission);
		menu.twitterButton = Button("TwitterButton", home + new Vector3(-10f, -8f, 0f), noCollission);
		menu.ouya_play = Obj("Ouya_Play", home + new Vector3(0f, -3f, 0f), null);
		menu.ouya_purchase = Button("Ouya_Purchase", home + new Vector3(0f, -9f, 0f), noCollission);
		menu.gamestick_play = Obj("Gamestick_Play", home + new Vector3(0f, -3f, 0f), null);
		menu.amazonConsole_play = Obj("AmazonConsole_Play", home + new Vector3(0f, -3f, 0f), null);
		menu.pc_exit = Button("PC_Exit", home + new Vector3(12f, 8f, 0f), noCollission);
		menu.debug_KeyTest = Obj("Debug_KeyTest", Vector3.zero, null);
		menu.debug_KeyTest.AddComponent(typeof(KeyTest));
		menu.debug_KeyTest.active = false;

		menu.backButtonTexture_about = Tex("backButtonTexture_about", 128, 128);
		menu.backButtonTexture_levels = Tex("backButtonTexture_levels", 128, 128);
		menu.exit_yes = Tex("exit_yes", 128, 128);
		menu.exit_no = Tex("exit_no", 128, 128);
		menu.menuGUIStyle = new GUIStyle();
	}

	// A level: camera with the in-game GUI, the global updater, ambient sound, the player hero with
	// followers, a gate opened by a procedure, a checkpoint that saves, and the exit to the next level.
	public static void Level(int buildIndex)
	{
		// The camera: GUIController (pause menu, volume, overlays) with CameraMovement.
		GameObject cam = MainCamera(new Vector3(0f, 0f, -10f), 10f);
		cam.AddComponent(typeof(AudioListener));
		cam.AddComponent(typeof(CameraMovement));
		GUIController gui = (GUIController)cam.AddComponent(typeof(GUIController));
		gui.pauseMenuButtonTexture = Tex("pauseMenuButtonTexture", 64, 64);
		gui.rewindMenuButtonTexture = Tex("rewindMenuButtonTexture", 64, 64);
		gui.restartMenuButtonTexture = Tex("restartMenuButtonTexture", 64, 64);
		gui.exitMenuButtonTexture = Tex("exitMenuButtonTexture", 64, 64);
		gui.volumeIconTexture = Tex("volumeIconTexture", 64, 64);
		gui.volumeSliderBckgTexture = Tex("volumeSliderBckgTexture", 256, 64);
		gui.volumeSliderPinTexture = Tex("volumeSliderPinTexture", 32, 32);
		gui.volumeChangedSound = Clip("VolumeChanged", 0.2f);
		gui.cutsceneIco = Tex("cutsceneIco", 128, 128);
		gui.loadingIco = Tex("loadingIco", 64, 64);
		gui.menuGUIStyle = new GUIStyle();
		gui.pauseGameWhileMenuOpened = true;

		// The global updater with its particle systems and cursor.
		GlobalUpdater gu = (GlobalUpdater)new GameObject("GlobalUpdater").AddComponent(typeof(GlobalUpdater));
		gu.followersParticlesSystem = Prefab("FollowersParticles", typeof(ParticleSystem));
		gu.antifollowersParticlesSystem = Prefab("AntifollowersParticles", typeof(ParticleSystem));
		gu.pc_cursor = Tex("pc_cursor", 32, 32);

		// Ambient music (played on awake), remembered by AmbientSoundController for fades and checkpoints.
		GameObject ambient = new GameObject("Ambient");
		AudioSource ambientSource = (AudioSource)ambient.AddComponent(typeof(AudioSource));
		ambientSource.clip = Clip("Ambient_" + buildIndex, 120f);
		ambientSource.loop = true;
		ambient.AddComponent(typeof(AmbientSoundController));

		// The player hero with its head cells and the blasts' prefabs.
		GameObject hero = Obj("Hero", Vector3.zero, null);
		hero.tag = "Hero";
		Body(hero, 0.5f);
		hero.rigidbody.mass = 10f;
		hero.AddComponent(typeof(HealthController));
		hero.AddComponent(typeof(HeroMovement));
		HeroController hc = (HeroController)hero.AddComponent(typeof(HeroController));
		hc.player = true;
		hc.cells.whiteCellPrefab = CellPrefab("WhiteCell");
		hc.cells.blackCellPrefab = CellPrefab("BlackCell");
		hc.cells.whiteCells = new Vector3[] { new Vector3(0.2f, 0.5f, 1f), new Vector3(0.2f, 0.5f, 2f), new Vector3(0.3f, 0.6f, 3f) };
		hc.knockbackPrefab = Prefab("KnockbackBlast", typeof(Knockback));
		hc.callbackPrefab = Prefab("CallbackBlast", typeof(Callback));
		hc.paybackPrefab = Prefab("PaybackBlast", typeof(Payback));

		// A few followers behind the hero, following it within its influence.
		GameObject swarm = Obj("Followers", Vector3.zero, null);
		for (int i = 0; i < 3; i++)
		{
			GameObject f = Obj("Follower" + (i + 1), new Vector3(-1.5f - i, 1f - i, 0f), swarm.transform);
			f.tag = "Follower";
			Body(f, 0.3f);
			f.AddComponent(typeof(HealthController));
			f.AddComponent(typeof(ScriptedMovementController));
			f.AddComponent(typeof(FollowerMovement));
			FollowerController fc = (FollowerController)f.AddComponent(typeof(FollowerController));
			fc.followerType = FollowerType.follower;
		}

		// The gate, two doors that slide apart, opened when the hero reaches the trigger before it.
		GameObject gate = Obj("Gate", new Vector3(GateX, 0f, 0f), null);
		GateOpener opener = (GateOpener)gate.AddComponent(typeof(GateOpener));
		opener.doors = new Transform[] { Door("DoorUp", gate, 2.5f), Door("DoorDown", gate, -2.5f) };
		C_TransformChangeOverTime up = new C_TransformChangeOverTime();
		up.transformDuration = 0.5f;
		up.easing = true;
		up.targetTransform.position = new Vector3(0f, 4f, 0f);
		up.targetTransform.rotation = Vector3.zero;
		up.targetTransform.scale = Vector3.one;
		C_TransformChangeOverTime down = new C_TransformChangeOverTime();
		down.transformDuration = 0.5f;
		down.easing = true;
		down.targetTransform.position = new Vector3(0f, -4f, 0f);
		down.targetTransform.rotation = Vector3.zero;
		down.targetTransform.scale = Vector3.one;
		opener.doorsTransformChange = new C_TransformChangeOverTime[] { up, down };

		ScriptedProcedure openGate = Procedure("Procedure_OpenGate", GateTriggerX, hero, ScriptingEventType.openGates);
		openGate.events[0].multiTargetEventData.targets = new GameObject[] { gate };

		// The checkpoint: its procedure asks for a save after it has run.
		ScriptedProcedure checkpoint = Procedure("Procedure_Checkpoint", CheckpointX, hero, ScriptingEventType.delay);
		checkpoint.saveAfter = true;

		// The exit: two followers enter the tunnel, the rest guard the area, the next level loads.
		GameObject guard = Obj("GuardArea", new Vector3(ExitX - 4f, 0f, 0f), null);
		guard.AddComponent(typeof(GuardArea));
		ScriptedProcedure exit = Procedure("Procedure_Exit", ExitX, hero, ScriptingEventType.loadNextLevel);
		exit.events[0].singleTarget = guard.transform;
		exit.events[0].eventValue = 2f;
	}

	// ---- helpers ----

	// A blank placeholder picture, named after what it stands for.
	public static Texture2D Tex(string name, int w, int h)
	{
		Texture2D t = new Texture2D(w, h);
		t.name = name;
		return t;
	}

	public static Material Mat(Texture tex)
	{
		Material m = new Material(Shader.Find("Transparent/Diffuse"));
		m.mainTexture = tex;
		return m;
	}

	public static AudioClip Clip(string name, float length)
	{
		return AudioClip.Create(name, length);
	}

	public static GameObject Obj(string name, Vector3 pos, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.position = pos;
		return go;
	}

	public static GameObject MainCamera(Vector3 pos, float size)
	{
		GameObject go = Obj("Main Camera", pos, null);
		go.tag = "MainCamera";
		Camera cam = (Camera)go.AddComponent(typeof(Camera));
		cam.orthographic = true;
		cam.orthographicSize = size;
		return go;
	}

	// A quad-like box with a renderer and a collider.
	public static GameObject Box(string name, Vector3 pos, Vector3 size, Transform parent)
	{
		GameObject go = Obj(name, pos, parent);
		go.AddComponent(typeof(MeshFilter));
		MeshRenderer r = (MeshRenderer)go.AddComponent(typeof(MeshRenderer));
		r.sharedMaterial = Mat(Tex(name, 64, 64));
		BoxCollider c = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		c.size = size;
		return go;
	}

	public static GameObject Button(string name, Vector3 pos, int layer)
	{
		GameObject go = Box(name, pos, new Vector3(4f, 2f, 1f), null);
		go.layer = layer;
		return go;
	}

	public static void Body(GameObject go, float radius)
	{
		Rigidbody rb = (Rigidbody)go.AddComponent(typeof(Rigidbody));
		rb.useGravity = false;
		rb.drag = 2f;
		SphereCollider c = (SphereCollider)go.AddComponent(typeof(SphereCollider));
		c.radius = radius;
		go.AddComponent(typeof(MeshFilter));
		((MeshRenderer)go.AddComponent(typeof(MeshRenderer))).sharedMaterial = Mat(Tex(go.name, 64, 64));
	}

	public static Transform Door(string name, GameObject gate, float y)
	{
		GameObject door = Box(name, gate.transform.position + new Vector3(0f, y, 0f), new Vector3(1f, 5f, 2f), gate.transform);
		Rigidbody rb = (Rigidbody)door.AddComponent(typeof(Rigidbody));
		rb.isKinematic = true;
		door.AddComponent(typeof(TransformChangeOverTime));
		return door.transform;
	}

	// A procedure on a trigger across the level at x, run when the hero enters it, with one event.
	public static ScriptedProcedure Procedure(string name, float x, GameObject hero, ScriptingEventType type)
	{
		GameObject go = Obj(name, new Vector3(x, 0f, 0f), null);
		BoxCollider c = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		c.isTrigger = true;
		c.size = new Vector3(2f, 40f, 10f);
		ScriptedProcedure p = (ScriptedProcedure)go.AddComponent(typeof(ScriptedProcedure));
		p.triggerEvent = ScriptingProcedureTriggerType.onTriggerEnteredBySubject;
		p.triggeringSubjects = new GameObject[] { hero };
		p.events[0].eventType = type;
		p.events[0].eventLabel = type.ToString();
		return p;
	}

	// An asset made of a new object with the given components.
	public static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components)
		{
			go.AddComponent(t);
		}
		EngineHost.MakePrefab(go);
		return go;
	}

	// The hero's head cell: a small body drifting around the hero.
	public static GameObject CellPrefab(string name)
	{
		GameObject go = new GameObject(name);
		Rigidbody rb = (Rigidbody)go.AddComponent(typeof(Rigidbody));
		rb.useGravity = false;
		go.AddComponent(typeof(MeshFilter));
		((MeshRenderer)go.AddComponent(typeof(MeshRenderer))).sharedMaterial = Mat(Tex(name, 32, 32));
		go.AddComponent(typeof(HeroHeadCell));
		EngineHost.MakePrefab(go);
		return go;
	}
}
