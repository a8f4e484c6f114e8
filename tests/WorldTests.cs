/*
 * Integration tests for world objects: rope barriers, waypoint movers, snakes and sound triggers.
 * Each test creates objects inside EngineHost.Build, advances frames with EngineHost.Step, then
 * checks positions, meshes, joints and audio sources. Small factories each return one configured
 * component. The snake and sound tests share Zone and Move, which place trigger boxes at height 60
 * and move a body named "X" into or out of them.
 */
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	/// <summary>
	/// Vertices are read as pairs, so index i measures the distance between vertices 2i and 2i+1.
	/// For example, i = 8 uses vertices 16 and 17, the last pair of an 18-vertex mesh.
	/// </summary>
	static float Width(Mesh m, int i) { Vector3[] v = m.vertices; return (v[i * 2 + 1] - v[i * 2]).magnitude; }

	/// <summary>
	/// Creates a barrier at the origin whose end point lies 4 units along x, with a textured
	/// material and one break sound. The flag sets brokenOnStart.
	/// </summary>
	static Barrier MakeBarrier(bool broken)
	{
		GameObject go = Scenes.Obj("Barrier", Vector3.zero, null);
		go.AddComponent(typeof(MeshFilter));
		((MeshRenderer)go.AddComponent(typeof(MeshRenderer))).sharedMaterial = Scenes.Mat(Scenes.Tex("rope", 64, 64));
		Barrier b = (Barrier)go.AddComponent(typeof(Barrier));
		b.endPoint = Scenes.Obj("End", new Vector3(4f, 0f, 0f), null).transform;
		b.breakSounds = new AudioClip[] { Scenes.Clip("Snap", 1f) };
		b.brokenOnStart = broken;
		return b;
	}

	[Fact]
	public void J17_Barrier_BuildsWeakestMiddleSplitsDeactivatesAndPreviews()
	{
		Barrier b = null, t = null;
		GameObject cam = null;
		EngineHost.Build(() =>
		{
			cam = Scenes.MainCamera(new Vector3(0f, 0f, -10f), 5f);
			b = MakeBarrier(false);
			t = MakeBarrier(true);
			t.transform.position = new Vector3(0f, 3f, 0f);
			t.width = new float[] { 0.6f, 0.4f };
		});
		EngineHost.Step();
		// The intact barrier must build nine segment children. Children 2 to 6 must have break
		// forces that fall strictly towards child 4 and rise after it, so the middle joint is the
		// weakest.
		Transform segs = b.transform.Find("Segments");
		Assert.Equal(9, segs.childCount);
		float[] force = new float[5];
		for (int i = 2; i < 7; i++) force[i - 2] = segs.GetChild(i).GetComponent<CharacterJoint>().breakForce;
		Assert.True(force[2] < force[1] && force[1] < force[0] && force[2] < force[3] && force[3] < force[4]);
		Mesh mesh = b.GetComponent<MeshFilter>().mesh;
		// Eighteen vertices form nine pairs. The first pair must be 0.6 wide, the last pair 0.4
		// wide, and the final vertex must reach x = 4, where the end point sits.
		Assert.Equal(18, mesh.vertices.Length);
		Assert.Equal(0.6f, Width(mesh, 0), 3);
		Assert.Equal(0.4f, Width(mesh, 8), 3);
		Assert.Equal(4f, mesh.vertices[17].x, 1);
		// The barrier built broken splits into a torn child and its own remaining mesh, 22
		// vertices between them. The torn piece starts at the 0.4 width and the remaining piece at
		// the 0.6 width.
		Barrier_tornPart torn = t.GetComponentInChildren<Barrier_tornPart>();
		Mesh tm = torn.GetComponent<MeshFilter>().mesh, am = t.GetComponent<MeshFilter>().mesh;
		Assert.Equal(22, tm.vertices.Length + am.vertices.Length);
		Assert.Equal(0.4f, Width(tm, 0), 3);
		Assert.Equal(0.6f, Width(am, 0), 3);
		Assert.Equal(new Vector2(0f, 1f), tm.uv[1]);
		Assert.Equal(new Vector2(0f, 0f), am.uv[0]);
		// Breaking is heard through a one-shot audio object, which is found by its name.
		Assert.NotNull(GameObject.Find("One shot audio"));
		// Moving the camera 100 units away must deactivate the Segments object, and moving it back
		// must activate it again.
		cam.transform.position = new Vector3(100f, 0f, -10f);
		EngineHost.Step();
		Assert.False(segs.gameObject.activeSelf);
		cam.transform.position = new Vector3(0f, 0f, -10f);
		EngineHost.Step();
		Assert.True(segs.gameObject.activeSelf);
		EngineHost.Reset();
		// With isPlaying false the barrier acts as in the editor. The edit helper drives the
		// LineRenderer and no Segments child may be built.
		Application.isPlaying = false;
		EngineHost.Build(() =>
		{
			b = MakeBarrier(false);
			b.width = new float[] { 0.6f, 1f, 0.4f };
			b.gameObject.AddComponent(typeof(LineRenderer));
			b.gameObject.AddComponent(typeof(Barrier_editHelper));
		});
		EngineHost.Step();
		LineRenderer line = b.GetComponent<LineRenderer>();
		// 0.8 and 0.7 equal the means of the neighbouring width entries (0.6, 1) and (1, 0.4).
		Assert.True(line.startWidth == 0.8f && line.endWidth == 0.7f && b.transform.Find("Segments") == null);
	}

	static Waypoint Wp(float x, float y, float radius, float wait)
	{
		Waypoint w = (Waypoint)Scenes.Obj("WP", new Vector3(x, y, 0f), null).AddComponent(typeof(Waypoint));
		w.radius = radius;
		w.waitTime = wait;
		return w;
	}

	/// <summary>
	/// Creates a body with a scripted waypoint controller and a SimpleMovement capped at speed 3.
	/// </summary>
	static SimpleMovement Mover(float y, bool cycle, bool stay, params Waypoint[] route)
	{
		GameObject go = ScriptingTests.Body("Mover", 0f, y);
		ScriptedMovementController c = (ScriptedMovementController)go.AddComponent(typeof(ScriptedMovementController));
		c.cycleWaypoints = cycle;
		c.stayFocusedOnTheLastWaypoint = stay;
		c.waypoints = route;
		SimpleMovement m = (SimpleMovement)go.AddComponent(typeof(SimpleMovement));
		m.maxSpeed = 3f;
		return m;
	}

	[Fact]
	public void J26_WaypointMovement_RoutesWaitSpeedCapAndRotation()
	{
		SimpleMovement a = null, b = null, c = null;
		Waypoint w1 = null, w2 = null;
		EngineHost.Build(() =>
		{
			w1 = Wp(4f, 0f, 1f, 1f);
			w2 = Wp(4f, 4f, 1f, 0f);
			// The route has a null entry between w1 and w2, and the mover must still cycle through
			// it.
			a = Mover(0f, true, false, w1, null, w2);
			a.rotate = true;
			a.rotateLerpKoef = 0.5f;
			Waypoint w3 = Wp(6f, 20f, 3f, 0f);
			b = Mover(20f, false, false, w3);
			c = Mover(24f, false, true, Wp(6f, 24f, 3f, 0f));
		});
		int arrived = -1;
		float maxSpeed = 0f;
		// Runs up to 200 frames until a is within w1's radius, recording peak speed. At frame 10
		// the body's up axis must already point towards w1 along +x.
		for (int f = 0; f < 200 && arrived < 0; f++)
		{
			EngineHost.Step();
			maxSpeed = Mathf.Max(maxSpeed, a.rigidbody.velocity.magnitude);
			if (f == 10) Assert.True(a.transform.up.x > 0.95f);
			if (w1.IsNearby(a.transform.position)) arrived = f;
		}
		// A peak between 2.5 and 3.1 shows the speed cap of 3 is reached but not exceeded.
		Assert.True(arrived > 0 && maxSpeed > 2.5f && maxSpeed < 3.1f);
		// w1 waits 1 s, so a must still be near y 0 after 45 frames. It then reaches w2 at y 4,
		// and because it cycles it heads back towards w1.
		EngineHost.Step(45);
		Assert.True(a.transform.position.y < 1f);
		EngineHost.Step(100);
		Assert.True(a.transform.position.y > 2.5f);
		EngineHost.Step(45);
		Assert.True(a.transform.position.y < 1.5f);
		// b does not cycle, so it stops once inside its waypoint's 3-unit radius, short of x = 5.
		// c stays focused on its last waypoint and so stays near x = 6.
		Assert.True(b.transform.position.x < 5f && b.rigidbody.velocity.magnitude < 0.1f);
		Assert.True(Mathf.Abs(c.transform.position.x - 6f) < 1f);
	}

	/// <summary>
	/// Four segments of radius 0.25. Without gravity they stand in a column at y 40 to 43; with
	/// gravity they lie 0.5 apart in a row, with gravity enabled on every segment except the head.
	/// </summary>
	static Rigidbody[] MakeSnake(float x, bool gravity)
	{
		GameObject root = Scenes.Obj("Snake", new Vector3(x, 40f, 0f), null);
		Rigidbody[] segs = new Rigidbody[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject s = ScriptingTests.Body("Seg" + i, x + (gravity ? i * 0.5f : 0f), gravity ? 40f : 40f + i, 0.25f);
			s.transform.parent = root.transform;
			s.rigidbody.useGravity = gravity && i > 0;
			((SnakeSegment)s.AddComponent(typeof(SnakeSegment))).sinShift = i;
			segs[i] = s.rigidbody;
		}
		segs[0].gameObject.AddComponent(typeof(SnakeHeadMovement));
		root.AddComponent(typeof(Snake));
		return segs;
	}

	/// <summary>
	/// Makes a trigger box at height 60 carrying a component of the given type.
	/// </summary>
	static GameObject Zone(float x, System.Type t)
	{
		GameObject go = Scenes.Obj("Zone", new Vector3(x, 60f, 0f), null);
		((BoxCollider)go.AddComponent(typeof(BoxCollider))).isTrigger = true;
		go.AddComponent(t);
		return go;
	}

	[Fact]
	public void J27_Snakes_SleepAwakenFollowWriggleAndHang()
	{
		Load(3);
		Rigidbody[] s = null, h = null;
		GameObject x = null, zone = null;
		EngineHost.Build(() =>
		{
			s = MakeSnake(0f, false);
			h = MakeSnake(10f, true);
			x = ScriptingTests.Body("X", 50f, 60f);
			((Trigger_AwakenSnake)Zone(20f, typeof(Trigger_AwakenSnake)).GetComponent(typeof(Trigger_AwakenSnake))).snake = (Snake)s[0].transform.parent.GetComponent(typeof(Snake));
			zone = Zone(30f, typeof(SnakeFollowingEnabler));
			((SnakeFollowingEnabler)zone.GetComponent(typeof(SnakeFollowingEnabler))).snakes = new GameObject[] { s[0].transform.parent.gameObject };
		});
		// This awaken zone is created outside Build with no snake assigned, and no engine errors
		// may be recorded.
		Zone(200f, typeof(Trigger_AwakenSnake));
		Assert.Empty(EngineHost.Errors);
		EngineHost.Step(50);
		// The sleeping snake must not move at all. The gravity snake must hang, each segment lower
		// than the one before and under 0.6 from it.
		Assert.Equal(new Vector3(0f, 41f, 0f), s[1].position);
		for (int i = 1; i < 4; i++) Assert.True(h[i].position.y < h[i - 1].position.y && (h[i].position - h[i - 1].position).magnitude < 0.6f);
		// X passes through the awaken zone at x 20, then the following zone at x 30. Over 50
		// frames the test records the largest horizontal offset between tail and head as the
		// wriggle.
		x.transform.position = new Vector3(20f, 60f, 0f);
		EngineHost.Step(2);
		x.transform.position = new Vector3(30f, 60f, 0f);
		float wriggle = 0f;
		for (int k = 0; k < 50; k++)
		{
			EngineHost.Step();
			wriggle = Mathf.Max(wriggle, Mathf.Abs(s[3].position.x - s[0].position.x));
		}
		Assert.InRange(s[0].position.y, 36.5f, 37.5f);
		for (int i = 1; i < 4; i++) Assert.InRange((s[i].position - s[i - 1].position).magnitude, 0.3f, 0.8f);
		Assert.True(wriggle > 0.15f);
		// Once X moves to x 50 the head must travel past x 2.
		x.transform.position = new Vector3(50f, 60f, 0f);
		EngineHost.Step(50);
		Assert.True(s[0].position.x > 2f);
	}

	/// <summary>
	/// Counts one-shot audio objects currently holding clip c.
	/// </summary>
	static int Shots(AudioClip c)
	{
		int n = 0;
		foreach (AudioSource a in Object.FindObjectsOfType(typeof(AudioSource))) if (a.clip == c && a.name == "One shot audio") n++;
		return n;
	}

	static SoundTrigger Sound(float x, SoundTriggerType type, AudioClip clip)
	{
		SoundTrigger t = (SoundTrigger)Zone(x, typeof(SoundTrigger)).GetComponent(typeof(SoundTrigger));
		t.triggerType = type;
		t.fadeDuration = 0.2f;
		t.sounds = new AudioClip[] { clip };
		return t;
	}

	static void Move(GameObject go, float x, int frames)
	{
		go.transform.position = new Vector3(x, 60f, 0f);
		EngineHost.Step(frames);
	}

	[Fact]
	public void J28_Sounds_TriggersBattleHandoverAndSoundComponents()
	{
		Load(3);
		// c4 lasts 60 s. At 0.02 s per frame, 100 steps are only 2 s, so the battle music stopping
		// later must come from the trigger and not from the clip ending.
		AudioClip c0 = Scenes.Clip("c0", 5f), c1 = Scenes.Clip("c1", 5f), c2 = Scenes.Clip("c2", 5f), c3 = Scenes.Clip("c3", 5f), c4 = Scenes.Clip("c4", 60f);
		SoundTrigger first = null, enter = null, stay = null, battle = null;
		GameObject x = null;
		HealthController anti = null;
		AudioSource idle = null, lab = null, swarm = null;
		AudioSource ambient = GameObject.Find("Ambient").audio;
		EngineHost.Build(() =>
		{
			first = Sound(10f, SoundTriggerType.onFirstEnter, c1);
			enter = Sound(20f, SoundTriggerType.onEnter, c2);
			stay = Sound(30f, SoundTriggerType.onStay, c3);
			battle = Sound(40f, SoundTriggerType.battle, c4);
			x = ScriptingTests.Body("X", 50f, 60f);
			for (int i = 0; i < 2; i++)
			{
				GameObject a = ScriptingTests.Body("Anti", 40f + i, 90f);
				anti = (HealthController)a.AddComponent(typeof(HealthController));
				((FollowerController)a.AddComponent(typeof(FollowerController))).followerType = FollowerType.antifollower;
			}
			((SoundOnStart)Scenes.Obj("S", Vector3.zero, null).AddComponent(typeof(SoundOnStart))).sounds = new AudioClip[] { c0 };
			GameObject go = Scenes.Obj("Idle", Vector3.zero, null);
			idle = (AudioSource)go.AddComponent(typeof(AudioSource));
			IdleSounds ids = (IdleSounds)go.AddComponent(typeof(IdleSounds));
			ids.idleSounds = new AudioClip[] { c1 };
			ids.idleSoundDelay = new Vector2(0.1f, 0.2f);
			go = ScriptingTests.Body("Lab", 60f, 90f);
			((LabyrinthSound)go.AddComponent(typeof(LabyrinthSound))).rotateSound = c2;
			go.rigidbody.angularVelocity = new Vector3(0f, 0f, 1f);
			lab = go.audio;
			go = Scenes.Obj("Swarm", Vector3.zero, null);
			swarm = (AudioSource)go.AddComponent(typeof(AudioSource));
			SwarmSound sw = (SwarmSound)go.AddComponent(typeof(SwarmSound));
			sw.swarmSwimSounds = new AudioClip[] { c0, c3 };
			sw.maxSwarmSize = 4;
		});
		EngineHost.Step(2);
		Assert.Equal(1, Shots(c0));
		Move(x, 10f, 2);
		Assert.Equal(1, Shots(c1));
		// The first-enter trigger must destroy itself after firing; the comparison uses Unity's
		// destroyed-object equality.
		Assert.True(first == null);
		// Leaving and re-entering the onEnter zone must play c2 a second time.
		Move(x, 20f, 2);
		Move(x, 50f, 2);
		Move(x, 20f, 2);
		Assert.Equal(2, Shots(c2));
		// The onStay sound plays while X is inside. With a 0.2 s fade, it must be stopped 15
		// frames after X leaves.
		Move(x, 30f, 3);
		Assert.True(stay.audio.isPlaying && stay.audio.clip == c3);
		Move(x, 50f, 15);
		Assert.False(stay.audio.isPlaying);
		Assert.True(idle.isPlaying && idle.clip == c1);
		// The labyrinth sound plays while the body rotates, stops after 30 frames at rest, and
		// starts again within 5 frames of rotating.
		Assert.True(lab.isPlaying && lab.volume > 0.3f);
		lab.rigidbody.angularVelocity = Vector3.zero;
		EngineHost.Step(30);
		Assert.False(lab.isPlaying);
		lab.rigidbody.angularVelocity = new Vector3(0f, 0f, 1f);
		EngineHost.Step(5);
		Assert.True(lab.isPlaying);
		lab.rigidbody.angularVelocity = Vector3.zero;
		EngineHost.Step(30);
		Time.timeScale = 0.5f; // frames of 0.01 s, as at 100 fps
		lab.rigidbody.angularVelocity = new Vector3(0f, 0f, 1f);
		EngineHost.Step(10);
		Time.timeScale = 1f;
		Assert.True(lab.isPlaying);
		// After the object is toggled and its source stopped, idle sounds must resume within 15
		// frames.
		idle.gameObject.active = false;
		idle.gameObject.active = true;
		idle.Stop();
		EngineHost.Step(15);
		Assert.True(idle.isPlaying);
		// c3 is the second swarm clip.
		Assert.Same(c3, swarm.clip);
		// After one antifollower is damaged, entering the battle zone must start c4 and silence
		// the ambient source. Once the battle ends, ambient must return at full volume.
		anti.ApplyDamage(1f, null, 0f);
		Move(x, 40f, 20);
		Assert.True(battle.audio.isPlaying && battle.audio.clip == c4 && battle.audio.volume > 0.3f);
		Assert.False(ambient.isPlaying);
		EngineHost.Step(100);
		Assert.False(battle.audio.isPlaying);
		Assert.True(ambient.isPlaying && ambient.volume == 1f);
	}
}
