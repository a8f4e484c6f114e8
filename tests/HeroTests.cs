/*
 * Plays level 3 or hand-built scenes to check player control, hero AI and movement, health and
 * damage, shockwaves and mines, head cells and ability blasts through the components' public
 * members and simulated input. The helpers build bare units: an object with a tag, a body of mass
 * 10 and given components; an AI hero made of health, movement and controller; and a box trigger
 * carrying one component. Objects are created inside EngineHost.Build, then state is changed
 * directly and frames are run with EngineHost.Step before the checks.
 */
using System;
using UnityEngine;
using Xunit;

public class HeroTests : GameTest
{
	static HeroController Player { get { return HeroController.playerHero; } }

	/// <summary>
	/// Scenes.Body runs before the mass is set to 10, and components are added in the order given,
	/// so AiHero's controller comes after its health and movement components.
	/// </summary>
	static GameObject Unit(string name, Vector3 pos, string tag, params Type[] comps)
	{
		GameObject go = Scenes.Obj(name, pos, null);
		go.tag = tag;
		Scenes.Body(go, 0.5f);
		go.rigidbody.mass = 10f;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	static HeroController AiHero(string name, Vector3 pos, AIMode mode, string tag)
	{
		GameObject go = Unit(name, pos, tag, typeof(HealthController), typeof(HeroMovement), typeof(HeroController));
		HeroController hc = (HeroController)go.GetComponent(typeof(HeroController));
		hc.aiMode = mode;
		return hc;
	}

	/// <summary>
	/// A trigger box 3×3 in the plane and 10 deep along z, centred on pos and named after the
	/// component type.
	/// </summary>
	static GameObject Trigger(Vector3 pos, Type comp)
	{
		GameObject go = Scenes.Obj(comp.Name, pos, null);
		BoxCollider c = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		c.isTrigger = true;
		c.size = new Vector3(3f, 3f, 10f);
		go.AddComponent(comp);
		return go;
	}

	[Fact]
	public void J19_PlayerHero_MovesByInputBlastsByAbilityOrCheatsFlingsAndEntersTunnel()
	{
		// Level 3 with the default two start frames; Player then reads HeroController.playerHero.
		Load(3);
		Transform hero = Player.transform;
		// Device direction up for 50 frames must move the hero over 3 units up; the myHorizontal
		// axis then does the same along x.
		InControl.InputManager.ActiveDevice.Direction.Set(0f, 1f);
		EngineHost.Step(50);
		Assert.True(hero.position.y > 3f);
		InControl.InputManager.ActiveDevice.Direction.Set(0f, 0f);
		EngineHost.SetAxis("myHorizontal", 1f);
		EngineHost.Step(50);
		Assert.True(hero.position.x > 3f);
		EngineHost.SetAxis("myHorizontal", 0f);
		InControl.InputManager.ActiveDevice.Direction.Set(0f, 1f);
		float y = hero.position.y;

		// With player controls off, the still-held up direction must move the hero less than 3
		// units over 60 frames; y is re-read after the first 30 frames.
		GlobalUpdater.instance.playerControlsEnabled = false;
		EngineHost.Step(30);
		y = hero.position.y;
		EngineHost.Step(60);
		Assert.True(hero.position.y < y + 3f);
		GlobalUpdater.instance.playerControlsEnabled = true;

		// The right bumper held 2 frames is expected to give an upward velocity above 20.
		InControl.InputManager.ActiveDevice.RightBumper.SetPressed(true);
		EngineHost.Step(2);
		Assert.True(Player.rigidbody.velocity.y > 20f);
		InControl.InputManager.ActiveDevice.RightBumper.SetPressed(false);
		InControl.InputManager.ActiveDevice.Direction.Set(0f, 0f);

		// Key A makes no Knockback until ActivateAbility, aimed at the player and then destroyed,
		// sets abilities[0]; the still-held A then spawns one.
		EngineHost.SetKey(KeyCode.A, true);
		EngineHost.Step(2);
		Assert.Null(Find<Knockback>());
		GameObject giver = null;
		EngineHost.Build(() => giver = Scenes.Obj("Giver", Vector3.zero, null));
		ActivateAbility aa = (ActivateAbility)giver.AddComponent(typeof(ActivateAbility));
		aa.hero = Player;
		UnityEngine.Object.Destroy(giver);
		EngineHost.Step(2);
		Assert.True(Player.abilities[0]);
		Assert.NotNull(Find<Knockback>());
		EngineHost.SetKey(KeyCode.A, false);

		// Key D spawns a Payback only once cheats are on.
		EngineHost.SetKey(KeyCode.D, true);
		EngineHost.Step(2);
		Assert.Null(Find<Payback>());
		MainMenu.LadTyCheatsEnabled = true;
		EngineHost.Step(2);
		Assert.NotNull(Find<Payback>());
		EngineHost.SetKey(KeyCode.D, false);

		// A double click at the right edge, middle height, is expected to fling the hero over 8
		// units right within 80 frames.
		Vector3 from = hero.position;
		EngineHost.SetMouse(new Vector3(1280f, 360f, 0f));
		EngineHost.DoubleClick = true;
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step(2);
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step(80);
		Assert.True(hero.position.x > from.x + 8f);

		// The tunnel is 12 units left while the axis pushes right; entering it must still bring
		// the hero within 3 units of it in 100 frames.
		GameObject tunnel = null;
		EngineHost.Build(() => tunnel = Scenes.Obj("Tunnel", hero.position + new Vector3(-12f, 0f, 0f), null));
		GlobalUpdater.enteringTunnel_transform = tunnel.transform;
		Player.enteringTunnel = true;
		EngineHost.SetAxis("myHorizontal", 1f);
		EngineHost.Step(100);
		Assert.True((hero.position - tunnel.transform.position).magnitude < 3f);
	}

	[Fact]
	public void J20_HeroMovement_SteersWithSpeedLimitFloatsAtStopShakesAndCaptainTurns()
	{
		HeroMovement m = null;
		// A bare unit carrying only HeroMovement, with no level loaded.
		EngineHost.Build(() => m = (HeroMovement)Unit("H", Vector3.zero, "Untagged", typeof(HeroMovement)).GetComponent(typeof(HeroMovement)));
		EngineHost.Step();
		float top = 0f;
		// Speed factor and target are set again on each of the 150 frames; the hero must pass x 20
		// with a top speed between 9 and 13.
		for (int i = 0; i < 150; i++)
		{
			m.SetSpeedKoef(1f);
			m.SetTargetPos(new Vector3(100f, 0f, 0f));
			EngineHost.Step();
			top = Mathf.Max(top, m.rigidbody.velocity.magnitude);
		}
		Assert.True(m.transform.position.x > 20f);
		Assert.InRange(top, 9f, 13f);
		EngineHost.Step(100);
		// After 100 idle frames, 300 more are sampled: the hero must keep drifting (spread over
		// 0.5) yet stay within 2.5 of the stop target.
		Vector3 stop = m.GetTargetPos();
		Vector3 min = m.transform.position, max = min;
		for (int i = 0; i < 300; i++)
		{
			EngineHost.Step();
			min = Vector3.Min(min, m.transform.position);
			max = Vector3.Max(max, m.transform.position);
		}
		Assert.True((max - min).magnitude > 0.5f);
		Assert.True((min - stop).magnitude < 2.5f && (max - stop).magnitude < 2.5f);

		// A 0.5 shake must push speed above 5 within 25 frames.
		m.shakeDuration = 0.5f;
		float fast = 0f;
		for (int i = 0; i < 25; i++) { EngineHost.Step(); fast = Mathf.Max(fast, m.rigidbody.velocity.magnitude); }
		Assert.True(fast > 5f);

		// As captain, steering toward a point 10 left each frame must turn transform.up to point
		// left, x below −0.9.
		m.isCaptain = true;
		for (int i = 0; i < 60; i++) { m.SetTargetPos(m.transform.position + new Vector3(-10f, 0f, 0f)); EngineHost.Step(); }
		Assert.True(m.transform.up.x < -0.9f);
	}

	[Fact]
	public void J21_HeroAI_FollowsOrAttacksByModeInfluenceFromHealthIntroAndSemiFoam()
	{
		Load(3);
		// Follower attacks are off; with a hostile foe present, the player's health is expected
		// below 10 after 200 frames.
		GlobalUpdater.instance.followersAttackingEnabled = false;
		HeroController ally = null, foe = null;
		EngineHost.Build(() =>
		{
			ally = AiHero("Ally", new Vector3(0f, 15f, 0f), AIMode.follow, "Hero");
			foe = AiHero("Foe", new Vector3(-10f, 8f, 0f), AIMode.hostile, "Antihero");
		});
		EngineHost.Step(200);
		Assert.True((ally.transform.position - Player.transform.position).magnitude < 7f);
		HealthController health = (HealthController)Player.GetComponent(typeof(HealthController));
		Assert.True(health.actualHealth < 10f);
		EngineHost.Step(4);
		// The radius tracks health as max(5, 0.7·health): health 6 gives max(5, 4.2) = 5, health 9
		// gives 6.3.
		Assert.Equal(Mathf.Max(5f, health.actualHealth * 0.7f), Player.influenceRadius, 3);

		UnityEngine.Object.Destroy(foe.gameObject);
		health.actualHealth = 10f;
		Level01_Intro_HeroFollowing intro = null;
		// An intro trigger on the player with start at its default must zero the radius and set
		// minHealth 10; one with start false gives radius 7 (0.7·10 after health was restored to
		// 10) and minHealth −1.
		EngineHost.Build(() => intro = (Level01_Intro_HeroFollowing)Trigger(Player.transform.position, typeof(Level01_Intro_HeroFollowing)).GetComponent(typeof(Level01_Intro_HeroFollowing)));
		intro.targetHero = Player;
		EngineHost.Step(5);
		Assert.Equal(0f, Player.influenceRadius);
		Assert.Equal(10f, health.minHealth);
		UnityEngine.Object.Destroy(intro.gameObject);
		EngineHost.Build(() => intro = (Level01_Intro_HeroFollowing)Trigger(Player.transform.position, typeof(Level01_Intro_HeroFollowing)).GetComponent(typeof(Level01_Intro_HeroFollowing)));
		intro.targetHero = Player;
		intro.start = false;
		EngineHost.Step(5);
		Assert.Equal(7f, Player.influenceRadius, 3);
		Assert.Equal(-1f, health.minHealth);

		GameObject foam = null;
		// Inside an AntifollowersBoundary trigger semiFoam is set; moving the trigger 50 up clears
		// it within three frames.
		EngineHost.Build(() => foam = Trigger(Player.transform.position, typeof(AntifollowersBoundary)));
		EngineHost.Step(3);
		Assert.True(Player.semiFoam);
		foam.transform.position += new Vector3(0f, 50f, 0f);
		EngineHost.Step(3);
		Assert.False(Player.semiFoam);
	}

	[Fact]
	public void J22_Health_DamagePushesDeathRunsProcedurePlayerDeathReloadsCheckpointShockwaveAndMines()
	{
		// Scene 0 runs one frame before level 3 loads.
		Load(0, 1);
		Load(3);
		// Saved at the start position; the player's death later must reload level 3 with the
		// player near the origin.
		GlobalUpdater.RequestSave();
		EngineHost.Step(8);
		Transform f = ((FollowerController)Find<FollowerController>()).transform;
		HealthController fh = (HealthController)f.GetComponent(typeof(HealthController));
		Assert.Equal(10f, fh.actualHealth);
		// 3 damage from the player with push 5 leaves 7 health, a velocity away from the player,
		// and a fight on.
		fh.ApplyDamage(3f, Player.transform, 5f);
		Assert.Equal(7f, fh.actualHealth);
		Assert.True(Vector3.Dot(f.rigidbody.velocity, f.position - Player.transform.position) > 0f);
		Assert.True(GlobalUpdater.FightIsOn());

		ScriptedProcedure after = null;
		Trigger_AssignOnDeathProcedure assign = null;
		EngineHost.Build(() =>
		{
			after = (ScriptedProcedure)Scenes.Obj("AfterDeath", Vector3.zero, null).AddComponent(typeof(ScriptedProcedure));
			assign = (Trigger_AssignOnDeathProcedure)Trigger(f.position, typeof(Trigger_AssignOnDeathProcedure)).GetComponent(typeof(Trigger_AssignOnDeathProcedure));
		});
		// The trigger hands the procedure to the follower's health; lethal damage must destroy
		// both follower and procedure, leaving two active followers.
		assign.targetHealthController = fh;
		assign.procedure = after;
		EngineHost.Step(2);
		fh.ApplyDamage(50f, null, 0f);
		EngineHost.Step();
		Assert.True(f == null && after == null);
		Assert.Equal(2, GlobalUpdater.activeFollowers.Count);

		// Moved to (9, 9) before dying, so being near the origin afterwards shows the reload.
		Player.transform.position = new Vector3(9f, 9f, 0f);
		((HealthController)Player.GetComponent(typeof(HealthController))).ApplyDamage(50f, null, 0f);
		EngineHost.Step(6);
		Assert.Equal(3, Application.loadedLevel);
		Assert.True(PersistenceManager.AlreadyDiedInActualLevel());
		Assert.True(Player.transform.position.magnitude < 2f);

		Vector3 c = new Vector3(-20f, -20f, 0f);
		// A trigger, kinematic shockwave prefab, placed once at c and given to both mines as their
		// explosion.
		GameObject wave = Scenes.Prefab("Wave", typeof(AudioSource), typeof(MeshFilter), typeof(MeshRenderer), typeof(SphereCollider), typeof(Rigidbody), typeof(Shockwave));
		wave.renderer.sharedMaterial = Scenes.Mat(null);
		wave.collider.isTrigger = true;
		wave.rigidbody.isKinematic = true;
		GameObject victim = null, crate = null, mine1 = null, mine2 = null;
		EngineHost.Build(() =>
		{
			// Around c: victim about 1.77 away ((1.3² + 1.2²)^0.5), crate 1.5 left, mine1 1.8 up,
			// mine2 4.6 up, which is 2.8 beyond mine1.
			victim = Unit("Victim", c + new Vector3(1.3f, -1.2f, 0f), "Follower", typeof(HealthController));
			crate = Unit("Crate", c - new Vector3(1.5f, 0f, 0f), "Untagged");
			mine1 = Unit("Mine1", c + new Vector3(0f, 1.8f, 0f), "Mine", typeof(Mine));
			mine2 = Unit("Mine2", c + new Vector3(0f, 4.6f, 0f), "Mine", typeof(Mine));
		});
		((Mine)mine1.GetComponent(typeof(Mine))).explosion = wave;
		((Mine)mine2.GetComponent(typeof(Mine))).explosion = wave;
		UnityEngine.Object.Instantiate(wave, c, Quaternion.identity);
		EngineHost.Step(100);
		// After 100 frames the victim must keep 7.5 to 9.5 health, the crate be pushed past 3 left
		// of c, both mines be gone and no Shockwave remain.
		Assert.InRange(((HealthController)victim.GetComponent(typeof(HealthController))).actualHealth, 7.5f, 9.5f);
		Assert.True(crate.transform.position.x < c.x - 3f);
		Assert.True(mine1 == null && mine2 == null);
		Assert.Null(Find<Shockwave>());
	}

	[Fact]
	public void J24_HeadCells_DynamicCellsFollowHeroBabyFadingMaterialSwapAndContagion()
	{
		Load(3);
		DynamicHeroCells d = null;
		BabyInfluence baby = null;
		// Effect prefabs whose clones are later looked up by name.
		GameObject added = Scenes.Prefab("CellAdded"), removed = Scenes.Prefab("CellRemoved");
		EngineHost.Build(() =>
		{
			GameObject h = Unit("H", new Vector3(0f, -20f, 0f), "Untagged", typeof(HealthController));
			d = (DynamicHeroCells)h.AddComponent(typeof(DynamicHeroCells));
			d.cellPrefab = Scenes.CellPrefab("Cell");
			d.cellAddedEffect = added;
			d.cellRemovedEffect = removed;
			// Four cell slots, two of them active at start.
			d.cells = new Vector3[] { new Vector3(0.2f, 0.5f, 1f), new Vector3(0.2f, 0.5f, 2f), new Vector3(0.2f, 0.5f, 3f), new Vector3(0.2f, 0.5f, 4f) };
			d.numCellsNow = 2;
			baby = (BabyInfluence)Scenes.Obj("Baby", Vector3.zero, h.transform).AddComponent(typeof(BabyInfluence));
			baby.healthController = (HealthController)h.GetComponent(typeof(HealthController));
		});
		// Counts only clones of the cell prefab, so the player's own HeroHeadCell objects are left
		// out.
		Func<int> cells = () => Array.FindAll((HeroHeadCell[])UnityEngine.Object.FindObjectsOfType(typeof(HeroHeadCell)), c => c.name == "Cell(Clone)").Length;
		EngineHost.Step(2);
		Assert.Equal(2, cells());
		// Three adds and one remove must give 3: with four slots the count goes 2, 3, 4, 4 and
		// back to 3.
		d.AddNextCell();
		d.AddNextCell();
		d.AddNextCell();
		d.RemoveLastCell();
		EngineHost.Step(2);
		Assert.Equal(3, cells());
		Assert.NotNull(GameObject.Find("CellAdded(Clone)"));
		Assert.NotNull(GameObject.Find("CellRemoved(Clone)"));
		// After moving the host 5 right and 60 frames, every cell must be within 0.46 of it in x
		// and y, since the Vector2 conversion drops z.
		d.transform.position = new Vector3(5f, -20f, 0f);
		baby.healthController.actualHealth = 4.5f;
		EngineHost.Step(60);
		foreach (HeroHeadCell c in UnityEngine.Object.FindObjectsOfType(typeof(HeroHeadCell)))
			if (c.name == "Cell(Clone)") Assert.True(Vector2.Distance(c.transform.position, d.transform.position) <= 0.46f);
		Assert.Equal(0.5f, baby.transform.localScale.x, 2);
		d.Rescale(2f);
		// Disabling the component must remove its cells, and enabling it rebuild all 3.
		d.enabled = false;
		EngineHost.Step();
		Assert.Equal(0, cells());
		d.enabled = true;
		EngineHost.Step();
		Assert.Equal(3, cells());
		// With the cells and the removed-effect clone destroyed by hand, RemoveLastCell must spawn
		// no new removed effect.
		foreach (HeroHeadCell c in UnityEngine.Object.FindObjectsOfType(typeof(HeroHeadCell))) if (c.name == "Cell(Clone)") UnityEngine.Object.DestroyImmediate(c.gameObject);
		UnityEngine.Object.DestroyImmediate(GameObject.Find("CellRemoved(Clone)"));
		d.RemoveLastCell();
		Assert.Null(GameObject.Find("CellRemoved(Clone)"));
		UnityEngine.Object.Destroy(d.gameObject);
		// A cell cloned after its host was destroyed must destroy itself within 60 frames.
		HeroHeadCell stray = (HeroHeadCell)((GameObject)UnityEngine.Object.Instantiate(d.cellPrefab)).GetComponent(typeof(HeroHeadCell));
		EngineHost.Step(60);
		Assert.Equal(0, cells());
		Assert.True(stray == null);
		Assert.Null(GameObject.Find("Cell(Clone)"));
		DynamicHeroCells over = null;
		EngineHost.Build(() =>
		{
			// numCellsNow 3 with one slot; creating and removing must leave no cell clones and log
			// no errors.
			over = (DynamicHeroCells)Unit("H2", new Vector3(0f, -30f, 0f), "Untagged", typeof(HealthController)).AddComponent(typeof(DynamicHeroCells));
			over.cellPrefab = Scenes.CellPrefab("Cell");
			over.cells = new Vector3[] { new Vector3(0.2f, 0.5f, 1f) };
			over.numCellsNow = 3;
		});
		EngineHost.Step();
		over.RemoveLastCell();
		EngineHost.Step();
		Assert.Equal(0, cells());
		Assert.Empty(EngineHost.Errors);

		HealthController health = (HealthController)Player.GetComponent(typeof(HealthController));
		HealthController anti = null;
		Material swap = Scenes.Mat(null);
		EngineHost.Build(() =>
		{
			// HeroFading and Level25_ContagionSpreading go on the player, with the antihero health
			// given to the contagion.
			Player.gameObject.AddComponent(typeof(HeroFading));
			anti = (HealthController)Unit("Anti", new Vector3(-20f, 20f, 0f), "Antihero", typeof(HealthController)).GetComponent(typeof(HealthController));
			((Level25_ContagionSpreading)Player.gameObject.AddComponent(typeof(Level25_ContagionSpreading))).antiheroHealthController = anti;
		});
		EngineHost.Step();
		health.actualHealth = 5f;
		anti.actualHealth = 4f;
		EngineHost.Step(150);
		// At health 5 the player and its cell 2 must show alpha 0.5.
		Assert.Equal(0.5f, Player.renderer.material.color.a, 2);
		Assert.Equal(0.5f, Player.allCells[2].renderer.material.color.a, 2);
		// HeroCells_specialBlack must hold 3 cells whose private repelNeighbours, read by
		// reflection, starts with the next cell in a ring: 0→1, 1→2, 2→0.
		Transform black = GameObject.Find("HeroCells_specialBlack").transform;
		Assert.Equal(3, black.childCount);
		System.Reflection.FieldInfo repel = typeof(HeroHeadCell).GetField("repelNeighbours", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		for (int i = 0; i < 3; i++) Assert.Same(black.GetChild((i + 1) % 3), ((Transform[])repel.GetValue(black.GetChild(i).GetComponent(typeof(HeroHeadCell))))[0]);
		// Black cell 0 must be grown and cell 2 nearly 0; among the player's cells, 0 must be at
		// scale 0 or below and 2 above 0.05.
		Assert.True(black.GetChild(0).localScale.x > 0.05f && black.GetChild(2).localScale.x < 0.01f);
		Assert.True(((HeroHeadCell)Player.allCells[0].GetComponent(typeof(HeroHeadCell))).scale <= 0f && Player.allCells[2].localScale.x > 0.05f);

		GameObject fade = null;
		EngineHost.Build(() => fade = Trigger(Player.transform.position, typeof(HeroFading_SetValue)));
		EngineHost.Step(150);
		// A HeroFading_SetValue trigger at the player must bring alpha to 0.375 within 150 frames.
		Assert.Equal(0.375f, Player.renderer.material.color.a, 2);
		Level23_ReplaceCellsMaterial_ExternalEvent l23 = (Level23_ReplaceCellsMaterial_ExternalEvent)fade.AddComponent(typeof(Level23_ReplaceCellsMaterial_ExternalEvent));
		l23.targetHero = Player;
		l23.newMaterial = swap;
		// Execute alone must set the new material as sharedMaterial on every player cell.
		l23.Execute();
		Assert.All(Player.allCells, c => Assert.Same(swap, c.renderer.sharedMaterial));
	}

	[Fact]
	public void Health_ClampsBetweenMinAndMaxHealthCheatSparesOnlyPlayerAndNullProcedureClearsDeathProcedure()
	{
		Load(3);
		HealthController ph = (HealthController)Player.GetComponent(typeof(HealthController));
		HealthController fh = (HealthController)GameObject.Find("Follower1").GetComponent(typeof(HealthController));
		// With cheats on, lethal damage must leave the player at 10 while a follower with
		// minHealth 4 is held at 4.
		MainMenu.LadTyCheatsEnabled = true;
		ph.ApplyDamage(50f, null, 0f);
		fh.minHealth = 4f;
		fh.ApplyDamage(50f, null, 0f);
		EngineHost.Step(2);
		Assert.Equal(10f, ph.actualHealth);
		Assert.Equal(4f, fh.actualHealth);
		Assert.Equal(3, Application.loadedLevel);
		// Negative damage heals, capped at maxHealth.
		fh.ApplyDamage(-20f, null, 0f);
		Assert.Equal(fh.maxHealth, fh.actualHealth);

		ScriptedProcedure p = null;
		EngineHost.Build(() =>
		{
			p = (ScriptedProcedure)Scenes.Obj("AfterDeath", Vector3.zero, null).AddComponent(typeof(ScriptedProcedure));
			((Trigger_AssignOnDeathProcedure)Trigger(fh.transform.position, typeof(Trigger_AssignOnDeathProcedure)).GetComponent(typeof(Trigger_AssignOnDeathProcedure))).targetHealthController = fh;
		});
		// The procedure is set directly; the trigger above has no procedure and must clear it, so
		// p survives the follower's death.
		fh.procedureAfterDeath = p;
		EngineHost.Step(2);
		fh.minHealth = -1f;
		fh.ApplyDamage(50f, null, 0f);
		EngineHost.Step();
		Assert.True(fh == null);
		Assert.NotNull(p);
	}

	[Fact]
	public void Blasts_HitOnlyTheOtherSideAndKeepACooldown()
	{
		Load(3);
		MainMenu.LadTyCheatsEnabled = true;
		// Both attack switches are off, so only the player's blasts change health.
		GlobalUpdater.instance.followersAttackingEnabled = GlobalUpdater.instance.antifollowersAttackingEnabled = false;
		FollowerController anti = null;
		EngineHost.Build(() => anti = (FollowerController)Unit("Anti", new Vector3(2f, 2f, 0f), "Antifollower", typeof(HealthController), typeof(FollowerMovement), typeof(FollowerController)).GetComponent(typeof(FollowerController)));
		anti.followerType = FollowerType.antifollower;
		Rigidbody own = GameObject.Find("Follower1").rigidbody;
		EngineHost.Step(2);
		EngineHost.SetKey(KeyCode.D, true);
		// D held 60 frames must leave the antifollower at 4 of 10 health and the player's follower
		// untouched, so a cooldown limits the hits.
		EngineHost.Step(60);
		EngineHost.SetKey(KeyCode.D, false);
		Assert.Equal(4f, ((HealthController)anti.GetComponent(typeof(HealthController))).actualHealth);
		Assert.Equal(10f, ((HealthController)own.GetComponent(typeof(HealthController))).actualHealth);
		// A knockback must throw the antifollower faster than 10 while the player's follower stays
		// below 8.
		EngineHost.SetKey(KeyCode.A, true);
		EngineHost.Step(2);
		Assert.True(anti.rigidbody.velocity.magnitude > 10f && own.velocity.magnitude < 8f);
	}
}
