/*
 * Checks unit behaviour in level 3: tentacles, followers, GlobalUpdater's registries and flags,
 * and a healing AI hero. Helpers build tentacles, followers and trigger areas inside
 * EngineHost.Build. The tests then advance frames with EngineHost.Step and measure distances,
 * health, layers and states. Player reads HeroController.playerHero, so it follows whichever hero
 * the loaded level set up.
 */
using System;
using UnityEngine;
using Xunit;

public class UnitsTests : GameTest
{
	static HeroController Player { get { return HeroController.playerHero; } }

	/// <summary>
	/// Adds the tentacle's supporting components before Tentacle itself. sounds[0] becomes the only
	/// shrink sound and sounds[1] the only expand sound, which is how J18 tells the two phases
	/// apart through t1.audio.clip. Devour and spit-up share one empty array.
	/// </summary>
	static Tentacle MakeTentacle(Vector3 from, Vector3 to, float timeToExpand, AudioClip[] sounds)
	{
		GameObject go = Scenes.Obj("Tentacle", from, null);
		foreach (Type t in new[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(CustomLineRenderer), typeof(RopeBuilder), typeof(RopeDeactivator), typeof(AudioSource) })
			go.AddComponent(t);
		Tentacle tc = (Tentacle)go.AddComponent(typeof(Tentacle));
		tc.endPoint = Scenes.Obj("End", to, go.transform).transform;
		tc.timeToExpand = timeToExpand;
		tc.shrinkSounds = new[] { sounds[0] };
		tc.devourSounds = tc.spitUpSounds = new AudioClip[0];
		tc.expandSounds = new[] { sounds[1] };
		return tc;
	}

	/// <summary>
	/// Returns segment i under the tentacle's Segments child; J18 reads indices 5, 6, 8 and 10.
	/// </summary>
	static Transform Segment(Tentacle t, int i)
	{
		return t.transform.Find("Segments").GetChild(i);
	}

	[Fact]
	public void J18_Tentacle_SwaysSwallowsFollowerSpitsHeroShrinksOnBeaconAndOneShot()
	{
		// Follower attacks are turned off. t2 expands at once (timeToExpand 0), while t1 takes 2
		// s.
		Load(3);
		GlobalUpdater.instance.followersAttackingEnabled = false;
		AudioClip[] sounds = { Scenes.Clip("Shrink", 0.1f), Scenes.Clip("Expand", 0.1f) };
		Tentacle t1 = null, t2 = null;
		EngineHost.Build(() =>
		{
			t1 = MakeTentacle(new Vector3(-8f, -3f, 0f), new Vector3(-8f, -8f, 0f), 2f, sounds);
			t2 = MakeTentacle(new Vector3(4f, -4f, 0f), new Vector3(4f, -8f, 0f), 0f, sounds);
		});
		EngineHost.Step(2);
		Transform tip = Segment(t1, 10);
		Vector3 tipAt = tip.position;
		EngineHost.Step(60);
		// The tip of t1 moves more than 0.05 over 60 steps with no target nearby, which shows it
		// sways.
		Assert.True((tip.position - tipAt).magnitude > 0.05f);

		FollowerController food = null;
		EngineHost.Build(() =>
		{
			GameObject f = Scenes.Obj("Food", Segment(t1, 8).position + new Vector3(0.4f, 0f, 0f), null);
			Scenes.Body(f, 0.3f);
			f.AddComponent(typeof(HealthController));
			f.AddComponent(typeof(FollowerMovement));
			food = (FollowerController)f.AddComponent(typeof(FollowerController));
		});
		EngineHost.Step(3);
		// A follower placed by segment 8 is caught within 3 steps: it is disabled, the segments
		// move to the inactive layer, and the shrink sound is loaded. The follower is destroyed
		// within 60 steps, and 50 steps later the tentacle is active again with the expand sound.
		Assert.False(food.enabled);
		Assert.Equal(Tentacle.inactiveTentaclesLayerID, Segment(t1, 5).gameObject.layer);
		Assert.Same(sounds[0], t1.audio.clip);
		EngineHost.Step(60);
		Assert.True(food == null);
		EngineHost.Step(50);
		Assert.Equal(Tentacle.tentaclesLayerID, Segment(t1, 5).gameObject.layer);
		Assert.Same(sounds[1], t1.audio.clip);

		EngineHost.Build(() =>
		{
			GameObject b = Scenes.Obj("Beacon", Segment(t1, 6).position, null);
			((SphereCollider)b.AddComponent(typeof(SphereCollider))).isTrigger = true;
			b.AddComponent(typeof(Beacon));
		});
		// A beacon placed on segment 6 sends the tentacle back to the inactive layer.
		EngineHost.Step(2);
		Assert.Equal(Tentacle.inactiveTentaclesLayerID, Segment(t1, 5).gameObject.layer);

		HealthController health = (HealthController)Player.GetComponent(typeof(HealthController));
		// Placed beside t2, the hero drops to 5 health but survives, and t2 is destroyed.
		Player.transform.position = Segment(t2, 5).position + new Vector3(0.5f, 0f, 0f);
		EngineHost.Step(100);
		Assert.Equal(5f, health.actualHealth);
		Assert.NotNull(Player);
		Assert.True(t2 == null);
	}

	/// <summary>
	/// Tags the object by type, then reuses any FollowerController already present, for instance
	/// one brought in by an extra component type. It adds one only when none is found.
	/// </summary>
	static FollowerController Follower(string name, Vector3 pos, FollowerType type, params Type[] extra)
	{
		GameObject f = Scenes.Obj(name, pos, null);
		f.tag = type == FollowerType.antifollower ? "Antifollower" : "Follower";
		Scenes.Body(f, 0.3f);
		f.AddComponent(typeof(HealthController));
		f.AddComponent(typeof(FollowerMovement));
		foreach (Type t in extra) f.AddComponent(t);
		FollowerController fc = (FollowerController)f.GetComponent(typeof(FollowerController)) ?? (FollowerController)f.AddComponent(typeof(FollowerController));
		fc.followerType = type;
		return fc;
	}

	/// <summary>
	/// Planar distance: converting to Vector2 drops z.
	/// </summary>
	static float Dist(Component a, Vector3 b) { return Vector2.Distance(a.transform.position, b); }

	/// <summary>
	/// Trigger box of size by size in x and y and 10 deep in z, named after the component added to
	/// it.
	/// </summary>
	static GameObject Area(Vector3 pos, Type comp, float size)
	{
		GameObject go = Scenes.Obj(comp.Name, pos, null);
		BoxCollider c = (BoxCollider)go.AddComponent(typeof(BoxCollider));
		c.isTrigger = true;
		c.size = new Vector3(size, size, 10f);
		go.AddComponent(comp);
		return go;
	}

	[Fact]
	public void J23_Followers_FollowGuardCallbackFleeStinkAttackWaypointsTunnelBuddyAndPlayerFollower()
	{
		// Level 3 provides three followers. The test walks them through each behaviour in turn,
		// and each phase starts from where the previous one left them.
		Load(3);
		FollowerController[] fs = Array.ConvertAll(new[] { "Follower1", "Follower2", "Follower3" }, n => (FollowerController)GameObject.Find(n).GetComponent(typeof(FollowerController)));
		Assert.Equal(3, GlobalUpdater.activeFollowers.Count);
		Vector3 home = new Vector3(-2f, -5f, 0f);
		Player.transform.position = home;
		EngineHost.Step(100);
		Assert.All(fs, f => Assert.True(Dist(f, Player.transform.position) < 3f && f.state == FollowerState.followingHero));

		GuardArea guard = null;
		EngineHost.Build(() => guard = (GuardArea)Scenes.Obj("Guard", home + new Vector3(0f, 10f, 0f), null).AddComponent(typeof(GuardArea)));
		guard.radius = 2f;
		// A guard area with radius 2 pulls the followers within 2.5 of its centre, and
		// CallbackBlast brings them back to the hero.
		foreach (FollowerController f in fs) f.SetGuardArea(guard);
		EngineHost.Step(150);
		Assert.All(fs, f => Assert.True(Dist(f, guard.transform.position) < 2.5f));
		Player.CallbackBlast(Player.callbackPrefab);
		EngineHost.Step(150);
		Assert.All(fs, f => Assert.True(Dist(f, Player.transform.position) < 3f));

		GameObject stink = null;
		EngineHost.Build(() => stink = Area(Player.transform.position, typeof(StinkArea), 3f));
		EngineHost.Step(100);
		// The followers move more than 1 unit away from the stink area's centre.
		Assert.All(fs, f => Assert.True(Dist(f, stink.transform.position) > 1f));
		UnityEngine.Object.Destroy(stink);

		FollowerController anti = null;
		EngineHost.Build(() => anti = Follower("Anti", Player.transform.position + new Vector3(0f, 3f, 0f), FollowerType.antifollower));
		EngineHost.Step(40);
		// Within 40 steps the antifollower is either destroyed or damaged below 10, and the fight
		// starts the followers' particle timer.
		Assert.True(anti == null || ((HealthController)anti.GetComponent(typeof(HealthController))).actualHealth < 10f);
		Assert.True(GlobalUpdater.followersParticlesTimer > 0f);

		Waypoint wp = null;
		FollowerController buddy = null, steered = null;
		EngineHost.Build(() =>
		{
			wp = (Waypoint)Scenes.Obj("Waypoint", home + new Vector3(-8f, 0f, 0f), null).AddComponent(typeof(Waypoint));
			GlobalUpdater.enteringTunnel_transform = Scenes.Obj("Tunnel", home + new Vector3(6f, 0f, 0f), null).transform;
			buddy = Follower("Buddy", new Vector3(-20f, -25f, 0f), FollowerType.follower, typeof(BuddyInfo));
			steered = Follower("Steered", new Vector3(8f, -15f, 0f), FollowerType.follower, typeof(FollowerController_Player));
		});
		((ScriptedMovementController)fs[0].GetComponent(typeof(ScriptedMovementController))).waypoints = new[] { wp };
		fs[1].enteringTunnel = true;
		EngineHost.SetAxis("myVertical", -1f);
		EngineHost.Step(150);
		Assert.True(Dist(fs[0], wp.transform.position) < 1.5f);
		Assert.True(Dist(fs[1], GlobalUpdater.enteringTunnel_transform.position) < 1.5f);
		Assert.True(Dist(buddy, Player.transform.position) < 3f);
		Assert.True(steered.transform.position.y < -25f);
		Assert.Equal(5, GlobalUpdater.activeFollowers.Count);
	}

	[Fact]
	public void J25_GlobalUpdater_RegistersGroupsKeepsFlagsInSavesFightTimerParticleCapAndCursor()
	{
		Load(0, 1);
		Load(3);
		Assert.Contains(Player.transform, GlobalUpdater.heroes);
		Assert.Contains(Player, GlobalUpdater.heroes_hc);
		Transform egg = Scenes.Obj("Egg", Vector3.zero, null).transform;
		// Registering the same egg twice keeps a single entry. The egg is listed among both good
		// and evil units, while the player is absent from the evil lists.
		GlobalUpdater.RegisterEgg(egg);
		GlobalUpdater.RegisterEgg(egg);
		Assert.Single(GlobalUpdater.allEggs);
		Assert.True(GlobalUpdater.allGoodUnits.Exists(l => l.Contains(egg)) && GlobalUpdater.allEvilUnits.Exists(l => l.Contains(egg)));
		Assert.False(GlobalUpdater.allEvilUnits.Exists(l => l.Contains(Player.transform)));
		// Focuspoint registers itself when added and drops out of the list when disabled.
		Focuspoint fp = (Focuspoint)egg.gameObject.AddComponent(typeof(Focuspoint));
		Assert.Contains(fp, GlobalUpdater.allFocuspoints);
		fp.enabled = false;
		Assert.Empty(GlobalUpdater.allFocuspoints);

		// After 200 idle steps the cursor is hidden. Mouse movement shows it, and disabling player
		// controls hides it again.
		EngineHost.Step(200);
		Assert.False(Screen.showCursor);
		EngineHost.SetMouse(new Vector3(10f, 10f, 0f));
		EngineHost.Step(2);
		Assert.True(Screen.showCursor);
		GlobalUpdater.instance.playerControlsEnabled = false;
		EngineHost.Step(2);
		Assert.False(Screen.showCursor);

		// Ten emits leave the timer at 6, so it is capped there, and 50 steps bring it down by
		// about 1.
		for (int i = 0; i < 10; i++) GlobalUpdater.EmitFollowersParticle(Vector3.zero);
		Assert.Equal(6f, GlobalUpdater.followersParticlesTimer);
		EngineHost.Step(50);
		Assert.InRange(GlobalUpdater.followersParticlesTimer, 4.9f, 5.1f);

		// ResetFightTimer keeps the fight on for 99 steps and off by 101.
		GlobalUpdater.ResetFightTimer();
		EngineHost.Step(99);
		Assert.True(GlobalUpdater.FightIsOn());
		EngineHost.Step(2);
		Assert.False(GlobalUpdater.FightIsOn());

		// Flags set before the save come back with the loaded checkpoint, along with the three
		// followers. A fresh Load(3) restores followersAttackingEnabled to true.
		GlobalUpdater.instance.followersAttackingEnabled = false;
		GlobalUpdater.RequestSave();
		EngineHost.Step(8);
		GlobalUpdater.Load();
		EngineHost.Step(4);
		Assert.Equal(3, Application.loadedLevel);
		Assert.False(GlobalUpdater.FollowersAttackingEnabled());
		Assert.False(GlobalUpdater.PlayerControlsEnabled());
		Assert.Equal(3, GlobalUpdater.activeFollowers.Count);
		Load(3);
		Assert.True(GlobalUpdater.FollowersAttackingEnabled());
	}

	[Fact]
	public void HeroAI_HealsOwnSideUpToMaxAndAntifollowersSpareHeroInSemiFoam()
	{
		Load(3);
		// Existing followers are removed first, so only the patient and the antifollower act.
		foreach (FollowerController f in UnityEngine.Object.FindObjectsOfType(typeof(FollowerController))) UnityEngine.Object.Destroy(f.gameObject);
		HeroController healer = null;
		FollowerController anti = null, patient = null;
		EngineHost.Build(() =>
		{
			GameObject h = Scenes.Obj("Healer", new Vector3(-18f, 20f, 0f), null);
			Scenes.Body(h, 0.5f);
			h.AddComponent(typeof(HealthController));
			healer = (HeroController)h.AddComponent(typeof(HeroController));
			healer.aiMode = AIMode.heal;
			patient = Follower("Patient", new Vector3(-22f, 20f, 0f), FollowerType.follower);
			anti = Follower("Anti", new Vector3(0f, -4f, 0f), FollowerType.antifollower);
		});
		HealthController fh = (HealthController)patient.GetComponent(typeof(HealthController));
		// While the player is in semi-foam, the antifollower does not attack. After LeftFoam it
		// starts attacking within 5 steps.
		Player.InSemiFoam();
		GlobalUpdater.instance.followersAttackingEnabled = false;
		EngineHost.Step();
		// Health set to 7 climbs into the 8.5 to 9.5 range over 100 steps, then stops at 10.
		fh.actualHealth = 7f;
		EngineHost.Step(100);
		Assert.InRange(fh.actualHealth, 8.5f, 9.5f);
		EngineHost.Step(100);
		Assert.Equal(10f, fh.actualHealth);
		Assert.NotEqual(FollowerState.attacking, anti.state);
		Player.LeftFoam();
		EngineHost.Step(5);
		Assert.Equal(FollowerState.attacking, anti.state);
	}
}
