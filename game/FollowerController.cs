using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[AddComponentMenu("Hero/Follower controller")]
public class FollowerController : MonoBehaviour
{
	// Followers do their AI work on one physics step out of updateFramesSpread.
	private static int actUpdateFrame;
	private static int nextUpdateFrame;
	private const int updateFramesSpread = 5;
	
	[DoNotSerialize]
	public FollowerType followerType = FollowerType.follower;
	[DoNotSerialize]
	public float attackRadius = 6;
	[DoNotSerialize]
	public float attackDamage = 1;
	public bool enteringTunnel;
	
	[NonSerialized]
	[HideInInspector]
	public Transform myTransform;
	// A follower with BuddyInfo; the tentacle does not swallow it.
	[NonSerialized]
	[HideInInspector]
	public bool buddy;
	[NonSerialized]
	[HideInInspector]
	public FollowerState state = FollowerState.unknown;
	// Set by a callback blast: followed until within its influence.
	[NonSerialized]
	[HideInInspector]
	public HeroController calledBy;
	
	[SerializeThis]
	private GuardArea guardArea;
	private StinkArea stinkArea;
	protected FollowerMovement movement;
	private ScriptedMovementController scriptedMovement;
	private BuddyInfo buddyInfo;
	private Vector2 offset; //own place in the swarm or the guard area
	private bool started;
	private int myUpdateFrame;
	
	public static void UpdateActUpdateFrame()
	{
		actUpdateFrame = (actUpdateFrame + 1) % updateFramesSpread;
	}
	
	public virtual void Awake()
	{
		myTransform = transform;
		buddyInfo = (BuddyInfo)GetComponent(typeof(BuddyInfo));
		buddy = buddyInfo != null;
		movement = (FollowerMovement)GetComponent(typeof(FollowerMovement));
		scriptedMovement = (ScriptedMovementController)GetComponent(typeof(ScriptedMovementController));
	}
	
	// Registering waits for Start, as GlobalUpdater's Awake rebuilds the registries.
	public virtual void Start()
	{
		offset = UnityEngine.Random.insideUnitCircle;
		myUpdateFrame = nextUpdateFrame++ % updateFramesSpread;
		started = true;
		GlobalUpdater.RegisterFollower(myTransform, IsEvil());
	}
	
	public virtual void OnEnable()
	{
		if (started)
			GlobalUpdater.RegisterFollower(myTransform, IsEvil());
	}
	
	public virtual void OnDisable()
	{
		if (!GlobalUpdater.appIsQuitting && GlobalUpdater.initialized)
			GlobalUpdater.UnregisterFollower(myTransform);
	}
	
	private bool IsEvil()
	{
		return followerType == FollowerType.antifollower;
	}
	
	private bool AttackingEnabled()
	{
		return IsEvil() ? GlobalUpdater.AntifollowersAttackingEnabled() : GlobalUpdater.FollowersAttackingEnabled();
	}
	
	public virtual void SetGuardArea(GuardArea ga)
	{
		guardArea = ga;
	}
	
	public virtual void SetStinkArea(StinkArea sa)
	{
		stinkArea = sa;
	}
	
	public virtual void FixedUpdate()
	{
		if (myUpdateFrame == actUpdateFrame)
			AIStep();
	}
	
	// Picks, in this order: the tunnel, fleeing a stink area, waypoints, the nearest enemy, the
	// guard area, a hero of its side, else idling.
	private void AIStep()
	{
		Vector3 pos = myTransform.position;
		bool evil = IsEvil();
		if (enteringTunnel && GlobalUpdater.enteringTunnel_transform != null)
		{
			Go(FollowerState.scriptedMovement, GlobalUpdater.enteringTunnel_transform.position, 1);
			return;
		}
		// StinkArea sets the area every physics step the follower stays in it.
		if (stinkArea != null)
		{
			Vector3 away = pos - stinkArea.transform.position;
			away.z = 0;
			Go(FollowerState.unknown, pos + away.normalized * 3, stinkArea.stinkIntensity);
			stinkArea = null;
			return;
		}
		PreferedBehavior behavior = PreferedBehavior.standardBehavior;
		if (scriptedMovement != null)
		{
			behavior = scriptedMovement.preferedBehavior;
			if (scriptedMovement.IsAvailable())
			{
				Go(FollowerState.scriptedMovement, scriptedMovement.GetTargetPos(), scriptedMovement.GetWaypointSpeedKoef());
				return;
			}
		}
		if (AttackingEnabled() && behavior != PreferedBehavior.ignoreEverything && behavior != PreferedBehavior.ignoreEnemies)
		{
			Transform enemy = HeroController.NearestUnit(evil ? GlobalUpdater.allGoodUnits : GlobalUpdater.allEvilUnits, pos, attackRadius, evil);
			if (enemy != null)
			{
				Go(FollowerState.attacking, enemy.position, 1);
				return;
			}
		}
		if (guardArea != null)
		{
			Vector3 guardPoint = guardArea.transform.position + (Vector3)(offset * guardArea.radius * 0.8f);
			Go(FollowerState.idle, guardPoint, Mathf.Clamp01((guardPoint - pos).magnitude / 3));
			return;
		}
		Transform hero = null;
		if (behavior != PreferedBehavior.ignoreEverything && behavior != PreferedBehavior.ignoreAllyHeroes)
			hero = HeroToFollow(pos, evil);
		if (hero != null)
		{
			// Each follower keeps its own place around the hero, slowing as it gets there.
			Vector3 target = hero.position + (Vector3)(offset * 1.5f);
			Go(FollowerState.followingHero, target, Mathf.Clamp01((target - pos).magnitude / 3));
			return;
		}
		Idle();
	}
	
	// The nearest hero of its side whose influence reaches it; buddies follow the player
	// always, and antifollowers leave a hero in semi-foam alone.
	private Transform HeroToFollow(Vector3 pos, bool evil)
	{
		if (calledBy != null)
		{
			if ((calledBy.transform.position - pos).sqrMagnitude > calledBy.influenceRadius * calledBy.influenceRadius)
				return calledBy.transform;
			calledBy = null;
		}
		HeroController playerHero = HeroController.playerHero;
		if (buddy && buddyInfo.alwaysFollowPlayer && playerHero != null && playerHero.IsEvil() == evil)
			return playerHero.transform;
		List<HeroController> heroes = evil ? GlobalUpdater.antiheroes_hc : GlobalUpdater.heroes_hc;
		HeroController nearest = null;
		float best = float.PositiveInfinity;
		if (heroes != null)
			foreach (HeroController hc in heroes)
			{
				if (hc == null || (evil && hc.semiFoam))
					continue;
				float d = (hc.transform.position - pos).sqrMagnitude;
				if (d <= hc.influenceRadius * hc.influenceRadius && d < best)
				{
					best = d;
					nearest = hc;
				}
			}
		return nearest != null ? nearest.transform : null;
	}
	
	private void Go(FollowerState newState, Vector3 target, float speedKoef)
	{
		state = newState;
		if (movement != null)
			movement.SetTargetPos(target, speedKoef);
	}
	
	private void Idle()
	{
		state = FollowerState.idle;
		if (movement != null)
			movement.Stop();
	}
	
	// Touching a unit of the other side damages it while attacking is on.
	public virtual void OnCollisionEnter(Collision collision)
	{
		bool evil = IsEvil();
		Transform other = collision.gameObject.transform;
		if (!AttackingEnabled() || !HeroController.InGroup(evil ? GlobalUpdater.allGoodUnits : GlobalUpdater.allEvilUnits, other))
			return;
		HeroController hero = (HeroController)other.GetComponent(typeof(HeroController));
		if (evil && hero != null && hero.semiFoam)
			return;
		HealthController hc = (HealthController)other.GetComponent(typeof(HealthController));
		if (hc == null)
			return;
		hc.ApplyDamage(attackDamage, myTransform, 1.1f);
		if (evil)
			GlobalUpdater.EmitAntifollowersParticle(other.position);
		else
			GlobalUpdater.EmitFollowersParticle(other.position);
	}
}
