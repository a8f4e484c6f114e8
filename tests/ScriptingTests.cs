/*
 * Exercises scripted procedures in a running scene. Helpers build trigger-box procedures, event
 * records and physics bodies, and each test assembles its objects inside EngineHost.Build,
 * advances the simulation with EngineHost.Step and then asserts. Most event runs are observed
 * through a counter object fed by Count events, so its localScale.x reads as a run count. Put is
 * the usual way to move a subject, because it steps once so trigger and collision callbacks have
 * fired before the next assertion. Save and load checks go through LevelSerializer and
 * GlobalUpdater and depend on the level scenes loaded with Load.
 */
using UnityEngine;
using Xunit;

public class ScriptingTests : GameTest
{
	/// <summary>
	/// Makes a named object at (x, y) on the z = 0 plane and gives it a physics body of the given
	/// radius through Scenes.Body. Tests use these as moving subjects for trigger procedures.
	/// </summary>
	internal static GameObject Body(string name, float x, float y, float radius = 0.3f)
	{
		GameObject go = Scenes.Obj(name, new Vector3(x, y, 0f), null);
		Scenes.Body(go, radius);
		return go;
	}

	/// <summary>
	/// Builds a procedure on a trigger box at (x, y) that runs the given events in order when its
	/// trigger fires. Both subject arrays start empty rather than null, so a test only assigns the
	/// ones it needs.
	/// </summary>
	internal static ScriptedProcedure Proc(float x, float y, ScriptingProcedureTriggerType trigger, params C_ScriptedEvent[] events)
	{
		GameObject go = Scenes.Obj("P", new Vector3(x, y, 0f), null);
		((BoxCollider)go.AddComponent(typeof(BoxCollider))).isTrigger = true;
		ScriptedProcedure p = (ScriptedProcedure)go.AddComponent(typeof(ScriptedProcedure));
		p.triggerEvent = trigger;
		p.triggeringSubjects = new GameObject[0];
		p.secondaryTriggeringSubjects = new GameObject[0];
		p.events = events;
		return p;
	}

	/// <summary>
	/// Fills one event record. multiTargetEventData is always created and holds the params targets,
	/// which is an empty array when none are passed, so multi-target events never see a missing
	/// container.
	/// </summary>
	internal static C_ScriptedEvent Ev(ScriptingEventType type, float value = 0f, float duration = 0f, Transform target = null, params GameObject[] targets)
	{
		C_ScriptedEvent e = new C_ScriptedEvent();
		e.eventType = type;
		e.eventValue = value;
		e.duration = duration;
		e.singleTarget = target;
		e.multiTargetEventData = new C_MultiTargetEvent();
		e.multiTargetEventData.targets = targets;
		return e;
	}

	// Grows the counter object by 1 per run.
	static C_ScriptedEvent Count(Transform counter) { return Ev(ScriptingEventType.rescale, 1f, 1f, counter); }

	/// <summary>
	/// Moves an object and steps once, so that trigger or collision callbacks from the new position
	/// have run before the caller asserts.
	/// </summary>
	static void Put(GameObject go, float x, float y)
	{
		go.transform.position = new Vector3(x, y, 0f);
		EngineHost.Step();
	}

	[Fact]
	public void J12_ScriptedProcedure_SubjectsTimedListRepeatAndSave()
	{
		// A procedure with two subjects fires only once both have entered. After A alone the
		// counter still reads 1; after B it reads 2, and the procedure has been destroyed.
		Load(3);
		GameObject a = null, b = null;
		Transform n = null;
		ScriptedProcedure both = null, timed = null, repeat = null;
		EngineHost.Build(() =>
		{
			a = Body("A", 0f, 60f);
			b = Body("B", 0f, 70f);
			n = Scenes.Obj("Counter", new Vector3(0f, 90f, 0f), null).transform;
			both = Proc(10f, 50f, ScriptingProcedureTriggerType.onTriggerEnteredBySubject, Count(n));
			both.triggeringSubjects = new GameObject[] { a, b };
			// A 0.5 s delay comes before the count, and saveAfter makes the procedure write the
			// checkpoint once its events finish.
			timed = Proc(20f, 50f, ScriptingProcedureTriggerType.onTriggerEnteredBySubject, Ev(ScriptingEventType.delay, 0f, 0.5f), Count(n));
			timed.triggeringSubjects = new GameObject[] { b };
			timed.saveAfter = true;
			repeat = Proc(30f, 50f, ScriptingProcedureTriggerType.onTriggerEnteredBySubject, Count(n));
			repeat.triggeringSubjects = new GameObject[] { a };
			repeat.destroyAfter = false;
		});
		EngineHost.Step();
		Put(a, 10f, 50f);
		Assert.Equal(1f, n.localScale.x);
		Put(b, 10f, 50f);
		Assert.Equal(2f, n.localScale.x);
		Assert.True(both == null);
		// One step after B enters, the procedure object is gone while a save helper clone carries
		// on. The count only changes after 27 further steps, and the checkpoint file appears
		// within 8 more.
		Put(b, 20f, 50f);
		EngineHost.Step();
		Assert.True(timed == null);
		Assert.NotNull(GameObject.Find("Zzz_scriptedProcedureSaveHelper(Clone)"));
		Assert.Equal(2f, n.localScale.x);
		Assert.False(LevelSerializer.SaveExists("lastCheckpoint.sav"));
		EngineHost.Step(22);
		Assert.Equal(2f, n.localScale.x);
		EngineHost.Step(5);
		Assert.Equal(3f, n.localScale.x);
		EngineHost.Step(8);
		Assert.True(LevelSerializer.SaveExists("lastCheckpoint.sav"));
		// With destroyAfter false, the procedure runs on every entry. A enters, leaves and enters
		// again, taking the count from 3 to 5, and the procedure still exists afterwards.
		Put(a, 30f, 50f);
		Put(a, 40f, 50f);
		Put(a, 30f, 50f);
		Assert.Equal(5f, n.localScale.x);
		Assert.True(repeat != null);
	}

	[Fact]
	public void J13_WorldEvents_RunThroughProcedureAndExitLoadsNextLevel()
	{
		Load(0, 1);
		Load(3);
		GameObject m = null, x = null, c = null, d = null, r = null, g = null, w = null, spark = null, ps = null;
		Waypoint wp = null;
		EngineHost.Build(() =>
		{
			m = Body("M", 0f, 60f);
			x = Scenes.Obj("X", new Vector3(5f, 60f, 0f), null);
			c = Scenes.Box("C", new Vector3(10f, 60f, 0f), Vector3.one, null);
			Scenes.Box("CChild", new Vector3(10f, 61f, 0f), Vector3.one, c.transform);
			d = Scenes.Obj("D", new Vector3(15f, 60f, 0f), null);
			r = Body("R", 20f, 80f);
			r.rigidbody.velocity = new Vector3(3f, 0f, 0f);
			g = Scenes.Obj("G", new Vector3(25f, 60f, 0f), null);
			Scenes.Body(Scenes.Obj("GChild", new Vector3(25f, 61f, 0f), g.transform), 0.2f);
			ps = Scenes.Obj("PS", new Vector3(30f, 60f, 0f), null);
			ps.AddComponent(typeof(ParticleSystem));
			w = Body("W", 40f, 60f);
			w.AddComponent(typeof(ScriptedMovementController));
			w.AddComponent(typeof(SimpleMovement));
			wp = (Waypoint)Scenes.Obj("WP", new Vector3(50f, 60f, 0f), null).AddComponent(typeof(Waypoint));
			spark = Scenes.Prefab("Spark");
			// second has an external trigger, so it only runs when p's start event launches it.
			// Its only event deactivates X.
			ScriptedProcedure second = Proc(0f, 100f, ScriptingProcedureTriggerType.external, Ev(ScriptingEventType.deactivateAll, 0f, 0f, null, x));
			C_ScriptedEvent inst = Ev(ScriptingEventType.instantiateObject);
			inst.instantiateEventData = new C_InstantiateObjectEvent();
			inst.instantiateEventData.prefab = spark;
			C_ScriptedEvent start = Ev(ScriptingEventType.startScriptedProcedure);
			start.startScriptsEventData = new C_StartScriptedProcedureEvent();
			// A null entry is left beside second in the list. X still ends up inactive, so the
			// start event carries on past the null.
			start.startScriptsEventData.scriptedProceduresToExecute = new ScriptedProcedure[] { second, null };
			C_ScriptedEvent move = Ev(ScriptingEventType.assignMovement);
			move.assignMovementEventData = new C_AssignMovementEvent();
			move.assignMovementEventData.targets = new GameObject[] { w };
			move.assignMovementEventData.waypoints = new Waypoint[] { wp };
			// A single entry of M into this box runs every event in order, and the assertions
			// below check each effect in turn. The null among the destroyAll targets does not stop
			// D from being destroyed.
			ScriptedProcedure p = Proc(0f, 70f, ScriptingProcedureTriggerType.onTriggerEnteredBySubject, inst, start, move,
				Ev(ScriptingEventType.disableAllColliders, 0f, 0f, null, c),
				Ev(ScriptingEventType.destroyAll, 0f, 0f, null, d, null),
				Ev(ScriptingEventType.disableEmissions, 0f, 0f, null, ps),
				Ev(ScriptingEventType.relocate, 0f, 0f, x.transform, r),
				Ev(ScriptingEventType.enableGravityInWholeHierarchy, 0f, 0f, g.transform),
				Ev(ScriptingEventType.openGates, 0f, 0f, null, GameObject.Find("Gate")));
			p.triggeringSubjects = new GameObject[] { m };
		});
		EngineHost.Step();
		Put(m, 0f, 70f);
		EngineHost.Step();
		// The instantiated Spark is parented to the triggering subject M and placed at M's
		// position.
		Transform clone = m.transform.Find("Spark(Clone)");
		Assert.Equal(m.transform.position, clone.position);
		Assert.False(x.activeSelf);
		Assert.False(c.collider.enabled || c.transform.GetChild(0).collider.enabled);
		Assert.True(d == null);
		Assert.False(ps.particleSystem.enableEmission);
		// relocate moves R onto X's position and also clears R's velocity.
		Assert.Equal(new Vector3(5f, 60f, 0f), r.transform.position);
		Assert.Equal(Vector3.zero, r.rigidbody.velocity);
		// Gravity is switched on for the child's rigidbody, not only on G itself.
		Assert.True(g.GetComponentInChildren<Rigidbody>().useGravity);
		// After 50 steps, W has moved toward the waypoint at x = 50, and the level's gate has
		// raised DoorUp to y = 6.5.
		EngineHost.Step(50);
		Assert.True(w.transform.position.x > 41f);
		Assert.Equal(6.5f, GameObject.Find("DoorUp").transform.position.y, 3);
		GameObject hero = GameObject.Find("Hero");
		GameObject[] f = { GameObject.Find("Follower1"), GameObject.Find("Follower2"), GameObject.Find("Follower3") };
		// Followers are placed 6 units before the exit at y = -3, 0 and 3. The exit procedure is
		// kept alive so its later effects can still be stepped.
		for (int i = 0; i < 3; i++) f[i].transform.position = new Vector3(Scenes.ExitX - 6f, 3f * i - 3f, 0f);
		((ScriptedProcedure)GameObject.Find("Procedure_Exit").GetComponent(typeof(ScriptedProcedure))).destroyAfter = false;
		Put(hero, Scenes.ExitX, 0f);
		// Reaching the exit stores the follower count and a no-death flag for level 3 in
		// PlayerPrefs.
		Assert.Equal(3, PlayerPrefs.GetInt("SavedFollowers_3", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelWithoutDeath_3", 0));
		Put(hero, Scenes.ExitX + 10f, 0f);
		EngineHost.Step(100);
		// As the hero walks past the exit, the first two followers gather at the exit x, while the
		// third gets a wider band around ExitX - 4. About 150 steps later, level 4 is loaded.
		Assert.True(Mathf.Abs(f[0].transform.position.x - Scenes.ExitX) < 1f && Mathf.Abs(f[1].transform.position.x - Scenes.ExitX) < 1f);
		Assert.True(Mathf.Abs(f[2].transform.position.x - Scenes.ExitX + 4f) < 5f);
		EngineHost.Step(150);
		Assert.Equal(4, Application.loadedLevel);
	}

	/// <summary>
	/// Builds a playSound event. Its eventValue is the loop flag (0 plays once and 1 loops, as BOOM
	/// and LOOP show below), and its label names the created sound object in upper case.
	/// </summary>
	internal static C_ScriptedEvent Snd(string label, float loop, AudioClip clip)
	{
		C_ScriptedEvent e = Ev(ScriptingEventType.playSound, loop);
		e.eventLabel = label;
		e.sound = clip;
		return e;
	}

	[Fact]
	public void J14_PresentationEvents_CutsceneFadeZoomShakeSoundsAchievement()
	{
		Load(3);
		AudioClip music = Scenes.Clip("Music", 60f), boom = Scenes.Clip("Boom", 0.5f), ext = Scenes.Clip("Ext", 5f);
		ScriptedProcedure p = null;
		AudioSource extSource = null;
		GameObject ambient = GameObject.Find("Ambient"), hero = GameObject.Find("Hero"), cam = GameObject.Find("Main Camera");
		EngineHost.Build(() =>
		{
			((Behaviour)ambient.AddComponent(typeof(FadeSound))).enabled = false;
			GameObject es = Scenes.Obj("Ext", Vector3.zero, null);
			extSource = (AudioSource)es.AddComponent(typeof(AudioSource));
			((Scripting_ExternalSound)es.AddComponent(typeof(Scripting_ExternalSound))).sounds = new AudioClip[] { ext };
			C_ScriptedEvent ach = Ev(ScriptingEventType.unlockAchievement);
			ach.eventLabel = "ACH_J14";
			C_ScriptedEvent fade = Ev(ScriptingEventType.fadeSound, 0f, 0.2f);
			fade.eventLabel = "LOOP";
			p = Proc(0f, 80f, ScriptingProcedureTriggerType.external, Ev(ScriptingEventType.cutsceneOn), Ev(ScriptingEventType.fadeOut, 0f, 0.2f),
				Ev(ScriptingEventType.rezoom, 50f, 0.2f), Ev(ScriptingEventType.shakeCamera, -3f, 1f), Snd("Boom", 0f, boom), Snd("Loop", 1f, music),
				Snd("Ambient", 0f, music), Ev(ScriptingEventType.playExternalSound, 0f, 0f, es.transform), ach,
				Ev(ScriptingEventType.delay, 0f, 0.6f), fade, Ev(ScriptingEventType.cutsceneOff), Ev(ScriptingEventType.fadeIn, 0f, 0.2f));
		});
		EngineHost.Step();
		Vector3 camStart = cam.transform.position;
		p.Execute(true);
		// Holding horizontal input during the cutscene leaves the hero near its start (x < 2).
		// After cutsceneOff, the same input carries it past x = 4.
		EngineHost.SetAxis("myHorizontal", 1f);
		EngineHost.Step(20);
		Assert.True(hero.transform.position.x < 2f);
		// rezoom with value 50 over 0.2 s ends at an orthographic size of 15, and shakeCamera
		// moves the camera away from its starting position.
		Assert.Equal(15f, cam.camera.orthographicSize, 2);
		Assert.NotEqual(camStart, cam.transform.position);
		// fadeOut shows up as a fully opaque GUI rectangle as tall as the screen. After fadeIn, no
		// such rectangle with visible alpha remains.
		Assert.Contains(EngineHost.GuiDraws, d => d.Color.a > 0.99f && d.Rect.height == Screen.height);
		Assert.False(GameObject.Find("Zzz_sound_fromProcedure_BOOM").audio.loop);
		AudioSource loop = GameObject.Find("Zzz_sound_fromProcedure_LOOP").audio;
		Assert.True(loop.isPlaying && loop.loop);
		// A sound labelled Ambient also replaces the controller's current ambient clip and turns
		// the ambient source down below 0.9, besides playing on its own object.
		Assert.Same(music, ((AmbientSoundController)ambient.GetComponent(typeof(AmbientSoundController))).actualAmbient);
		Assert.True(ambient.audio.volume < 0.9f);
		Assert.True(GameObject.Find("Zzz_sound_fromProcedure_AMBIENT").audio.isPlaying);
		Assert.Same(ext, extSource.clip);
		Assert.True(extSource.isPlaying);
		Assert.Contains("ACH_J14", Steamworks.Achievements);
		// After 70 more steps, the one-shot BOOM object is gone, and fadeSound has stopped LOOP
		// and renamed it with a _fading suffix.
		EngineHost.Step(70);
		Assert.Null(GameObject.Find("Zzz_sound_fromProcedure_BOOM"));
		Assert.False(loop.isPlaying);
		Assert.Equal("Zzz_sound_fromProcedure_LOOP_fading", loop.name);
		Assert.True(hero.transform.position.x > 4f);
		Assert.DoesNotContain(EngineHost.GuiDraws, d => d.Color.a > 0.01f && d.Rect.height == Screen.height);
	}

	[Fact]
	public void J15_ProcedureActivators_BlastStayAndPeriodic()
	{
		// Each activator type drives its own counter, so its effects can be told apart from the
		// others.
		Load(3);
		Transform near = null, far = null, stay = null, per = null;
		GameObject s = null, o = null;
		EngineHost.Build(() =>
		{
			near = Scenes.Obj("Near", new Vector3(0f, 90f, 0f), null).transform;
			far = Scenes.Obj("Far", new Vector3(0f, 91f, 0f), null).transform;
			stay = Scenes.Obj("Stay", new Vector3(0f, 92f, 0f), null).transform;
			per = Scenes.Obj("Per", new Vector3(0f, 93f, 0f), null).transform;
			Transform[] counters = { near, far };
			float[] xs = { 5f, 20f };
			for (int i = 0; i < 2; i++)
			{
				ScriptedProcedure bp = Proc(xs[i], 40f, ScriptingProcedureTriggerType.external, Count(counters[i]));
				((ProcedureActivator_Blast)Scenes.Obj("Blast", new Vector3(xs[i], 0f, 0f), null).AddComponent(typeof(ProcedureActivator_Blast))).scriptedProceduresToExecute = new ScriptedProcedure[] { bp };
			}
			ScriptedProcedure sp = Proc(0f, 50f, ScriptingProcedureTriggerType.external, Count(stay));
			sp.destroyAfter = false;
			ProcedureActivator_OnTriggerStay ts = (ProcedureActivator_OnTriggerStay)sp.gameObject.AddComponent(typeof(ProcedureActivator_OnTriggerStay));
			ts.targetProcedure = sp;
			s = Body("S", 10f, 50f);
			o = Body("O", 0f, 50.3f);
			ts.subject = s.collider;
			ScriptedProcedure pp = Proc(0f, 60f, ScriptingProcedureTriggerType.external, Count(per));
			pp.destroyAfter = false;
			ProcedureActivator_Periodic pa = (ProcedureActivator_Periodic)pp.gameObject.AddComponent(typeof(ProcedureActivator_Periodic));
			pa.targetProcedure = pp;
			// Three repetitions at random intervals of 0.1 to 0.2 s. After 54 steps the periodic
			// counter reads 4, so it fired exactly three times.
			pa.numRepetitions = 3;
			pa.interval = new Vector2(0.1f, 0.2f);
		});
		// With cheats enabled, holding A for five steps fires the blast activator at x = 5 once
		// and leaves the one at x = 20 untouched.
		MainMenu.LadTyCheatsEnabled = true;
		EngineHost.SetKey(KeyCode.A, true);
		EngineHost.Step(5);
		EngineHost.SetKey(KeyCode.A, false);
		Assert.Equal(2f, near.localScale.x);
		Assert.Equal(1f, far.localScale.x);
		Assert.Equal(1f, stay.localScale.x);
		// Only ts.subject counts for the stay activator: O sits inside the box from the start and
		// the counter still reads 1. With S inside for 4 steps the count climbs from 1 to 4, and
		// it stops once S leaves.
		s.transform.position = new Vector3(0f, 49.7f, 0f);
		EngineHost.Step(4);
		Assert.Equal(4f, stay.localScale.x);
		s.transform.position = new Vector3(10f, 50f, 0f);
		EngineHost.Step(50);
		Assert.Equal(4f, stay.localScale.x);
		Assert.Equal(4f, per.localScale.x);
	}

	/// <summary>
	/// Builds a gate at (x, 80) turned 90° about z, with one child door sharing its pose. The
	/// door's target offset is in the gate's rotated frame, so (2, 0, 0) lifts the door 2 units in
	/// world y to 82, and the 30° target turns it to 120°. Closing uses secondaryDuration.
	/// </summary>
	static GateOpener Gate(string name, float x, bool closed, float duration, float secondary, Vector3 offset)
	{
		GameObject go = Scenes.Obj(name, new Vector3(x, 80f, 0f), null);
		go.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		GameObject door = Scenes.Obj(name + "Door", go.transform.position, go.transform);
		door.transform.rotation = go.transform.rotation;
		door.AddComponent(typeof(TransformChangeOverTime));
		GateOpener g = (GateOpener)go.AddComponent(typeof(GateOpener));
		g.closedByDefault = closed;
		g.doors = new Transform[] { door.transform };
		C_TransformChangeOverTime c = new C_TransformChangeOverTime();
		c.transformDuration = duration;
		c.secondaryDuration = secondary;
		c.easing = true;
		c.targetTransform.position = offset;
		c.targetTransform.rotation = new Vector3(0f, 0f, 30f);
		g.doorsTransformChange = new C_TransformChangeOverTime[] { c };
		return g;
	}

	[Fact]
	public void J16_Gates_EasedOpenSecondaryCloseOpenDefaultRestoreAndGizmos()
	{
		// G2 starts closed and opens over 1 s with easing. G3 is open by default and already sits
		// at y = 83 after one step.
		Load(0, 1);
		Load(3);
		GateOpener g = null, o = null;
		EngineHost.Build(() =>
		{
			g = Gate("G2", 0f, true, 1f, 0.5f, new Vector3(2f, 0f, 0f));
			o = Gate("G3", 10f, false, 1f, 0f, new Vector3(3f, 0f, 0f));
		});
		EngineHost.Step();
		Transform door = g.doors[0];
		Assert.Equal(83f, o.doors[0].position.y, 3);
		g.Open();
		// Easing keeps the door slow at first: 13 steps cover only 0.2 to 0.4 of the 2-unit move.
		EngineHost.Step(13);
		Assert.InRange(door.position.y, 80.2f, 80.4f);
		EngineHost.Step(40);
		Assert.Equal(82f, door.position.y, 3);
		Assert.Equal(120f, door.eulerAngles.z, 2);
		// Closing uses the 0.5 s secondary duration, so the door is back at y = 80 after 28 steps.
		g.Close();
		EngineHost.Step(13);
		Assert.InRange(door.position.y, 80.8f, 81.1f);
		EngineHost.Step(15);
		Assert.Equal(80f, door.position.y, 3);
		// With gizmos drawn, a line joins the door to its open position at (0, 82).
		EngineHost.DrawGizmos(true);
		Assert.Contains(EngineHost.Gizmos, z => z.Kind == "Line" && z.A == door.position && (z.B - new Vector3(0f, 82f, 0f)).magnitude < 1e-3f);
		((GateOpener)GameObject.Find("Gate").GetComponent(typeof(GateOpener))).Open();
		EngineHost.Step(30);
		// The level gate's open state survives a checkpoint save and load: DoorUp is restored at
		// 6.5, then closes back down to 2.5.
		GlobalUpdater.RequestSave();
		EngineHost.Step(7);
		Assert.True(LevelSerializer.LoadLevelFromFile("lastCheckpoint.sav"));
		EngineHost.Step(2);
		Transform up = GameObject.Find("DoorUp").transform;
		Assert.Equal(6.5f, up.position.y, 3);
		((GateOpener)GameObject.Find("Gate").GetComponent(typeof(GateOpener))).Close();
		EngineHost.Step(30);
		Assert.Equal(2.5f, up.position.y, 3);
	}

	[Fact]
	public void ScriptedProcedure_EachTriggerFiresOnItsOwnCauseOnly()
	{
		// Each procedure uses a different trigger type and all share one counter, so every step
		// checks that only the intended cause added one.
		Load(3);
		Transform n = null;
		GameObject a = null, s1 = null, grp = null, enemy = null;
		ScriptedProcedure dest = null;
		EngineHost.Build(() =>
		{
			n = Scenes.Obj("Counter", new Vector3(0f, 90f, 0f), null).transform;
			a = Body("A", 0f, 60f);
			ScriptedProcedure coll = Proc(10f, 60f, ScriptingProcedureTriggerType.onCollisionWithSubject, Count(n));
			coll.collider.isTrigger = false;
			coll.triggeringSubjects = new GameObject[] { a };
			Proc(20f, 60f, ScriptingProcedureTriggerType.onTriggerExitedBySubject, Count(n));
			Proc(0f, 200f, ScriptingProcedureTriggerType.onCreate, Count(n));
			dest = Proc(0f, 210f, ScriptingProcedureTriggerType.onDestroy, Count(n));
			Proc(0f, 230f, ScriptingProcedureTriggerType.onDestroy, Count(n));
			s1 = Scenes.Obj("S1", new Vector3(0f, 240f, 0f), null);
			grp = Scenes.Obj("Grp", new Vector3(0f, 250f, 0f), null);
			for (int i = 0; i < 2; i++) Scenes.Obj("G", new Vector3(i, 250f, 0f), grp.transform).AddComponent(typeof(HealthController));
			ScriptedProcedure subj = Proc(0f, 220f, ScriptingProcedureTriggerType.onSubjectsDestroyed, Count(n));
			subj.triggeringSubjects = new GameObject[] { s1 };
			subj.secondaryTriggeringSubjects = new GameObject[] { grp };
			enemy = Body("E", 30f, 70f);
			((FollowerController)enemy.AddComponent(typeof(FollowerController))).followerType = FollowerType.antifollower;
			Proc(30f, 60f, ScriptingProcedureTriggerType.subjectInNoEvilAround, Count(n));
		});
		EngineHost.Step();
		// The onCreate procedure has run once by the first step.
		Assert.Equal(2f, n.localScale.x);
		// The collision procedure has a solid collider; placing A at y = 60.6 overlaps it, which
		// counts once.
		Put(a, 10f, 60.6f);
		Assert.Equal(3f, n.localScale.x);
		// Entering the exit-trigger box adds nothing, and leaving it for x = 50 adds one.
		Put(a, 20f, 60f);
		Assert.Equal(3f, n.localScale.x);
		Put(a, 50f, 60f);
		Assert.Equal(4f, n.localScale.x);
		// Destroying one onDestroy procedure counts once, while the other one at y = 230 stays
		// silent.
		Object.Destroy(dest.gameObject);
		EngineHost.Step();
		Assert.Equal(5f, n.localScale.x);
		// onSubjectsDestroyed waits until S1 and every child of the secondary group Grp are gone.
		// With one child still left, the count stays at 5.
		Object.Destroy(s1);
		Object.Destroy(grp.transform.GetChild(0).gameObject);
		EngineHost.Step();
		Assert.Equal(5f, n.localScale.x);
		Object.Destroy(grp.transform.GetChild(0).gameObject);
		EngineHost.Step();
		Assert.Equal(6f, n.localScale.x);
		// With the antifollower E nearby, A entering the no-evil procedure does nothing. Once E is
		// destroyed, the count reaches 7 within 150 steps.
		Put(a, 30f, 60f);
		Assert.Equal(6f, n.localScale.x);
		Object.Destroy(enemy);
		EngineHost.Step(150);
		Assert.Equal(7f, n.localScale.x);
		// The counter object survives scene loads. Its scale staying at 7 shows that no counting
		// procedure ran during the checkpoint load or during GlobalUpdater.Load, which lands on
		// level 1 here.
		Object.DontDestroyOnLoad(n.gameObject);
		GlobalUpdater.RequestSave();
		EngineHost.Step(7);
		Assert.True(LevelSerializer.LoadLevelFromFile("lastCheckpoint.sav"));
		EngineHost.Step(2);
		Assert.Equal(7f, n.localScale.x);
		GlobalUpdater.Load();
		EngineHost.Step(2);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(7f, n.localScale.x);
	}
}
