/*
 * Drives one hero. It registers with GlobalUpdater by side once Start has run. It keeps its
 * influence radius in line with its health. For the player it turns input into blasts, flings and
 * the cheat grapple in Update and into movement in FixedUpdate. A non-player hero runs an
 * aiMode-driven AI on its own staggered physics step. All movement goes through MoveTo to
 * HeroMovement, while the head cells are separate objects built from the layout and unlocked
 * abilities and linked into a repel ring.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[AddComponentMenu("Hero/Hero controller")]
public class HeroController : MonoBehaviour
{
	// The head cells: x and y of each layout entry are the scale range, z the depth, as in
	// DynamicHeroCells. Black cells are for Level25's contagion.
	[Serializable]
	public class HeroCells
	{
		public GameObject whiteCellPrefab;
		public GameObject blackCellPrefab;
		public Vector3[] whiteCells;
	}
	
	/// <summary>
	/// Set in Register for a hero with player on; OnDisable clears it only while it still points at
	/// that hero.
	/// </summary>
	[NonSerialized] public static HeroController playerHero;
	/// <summary>
	/// Starts equal to every hero's handledDoubleclickTime, so no grapple begins until a newer
	/// double-click time is stored here.
	/// </summary>
	[NonSerialized] public static float lastDoubleclickTime = -10;
	[NonSerialized] public static Vector3 lastDoubleclickWorldPos;
	/// <summary>
	/// Static, so one fling timer serves all heroes; -10 lets the first fling start at once, as 10
	/// seconds exceeds flingDuration + flingCooldown.
	/// </summary>
	[NonSerialized] public static float lastFlingStartTime = -10;
	
	// Heroes do their AI work on one physics step out of updateFramesSpread.
	private static int actUpdateFrame;
	private static int nextUpdateFrame;
	/// <summary>
	/// Start hands out slots in turn, so with 4 slots the fifth hero shares slot 0 with the first.
	/// </summary>
	private const int updateFramesSpread = 4;
	
	[DoNotSerialize]
	public bool player;
	/// <summary>
	/// Read only by AIStep and OnCollisionEnter, so it has no effect on the player hero.
	/// </summary>
	public AIMode aiMode = AIMode.none;
	public bool enteringTunnel;
	
	[DoNotSerialize]
	public HeroCells cells = new HeroCells();
	[DoNotSerialize]
	[HideInInspector]
	public Transform[] allCells;
	
	// Influence (the radius within which followers of its side follow it) grows with health.
	public float minHeroInfluenceRadius = 5;
	public float baseInfluence = 0;
	public float healthToInfluenceMultiplier = 0.7f;
	/// <summary>
	/// Recomputed by UpdateInfluenceRadius_Silent in Start and on each of this hero's AI slots.
	/// </summary>
	public float influenceRadius = 5;
	
	[DoNotSerialize]
	public GameObject knockbackPrefab;
	[DoNotSerialize]
	public GameObject callbackPrefab;
	[DoNotSerialize]
	public GameObject paybackPrefab;
	
	// Unlocked abilities and the depth of the cell that shows each, by AbilityToActivate.
	public bool[] abilities = new bool[3];
	/// <summary>
	/// Kept so GenerateCells can rebuild ability cells at the right depth after a load.
	/// </summary>
	public float[] abilityCellsZ = new float[3];
	
	[NonSerialized]
	[HideInInspector]
	public bool semiFoam; //out of the antifollowers' reach
	
	/// <summary>
	/// Indexed like abilities; an entry stays null until that ability is unlocked.
	/// </summary>
	private Transform[] abilityCells = new Transform[3];
	/// <summary>
	/// One cooldown timer per ability; -10 lets each be used at once.
	/// </summary>
	private float[] lastBlastTime = new float[] { -10, -10, -10 };
	private float blastCooldown = 1;
	private float flingSpeed = 25;
	private float flingDuration = 0.25f;
	private float flingCooldown = 0.75f;
	private Vector3 flingDirection;
	private float handledDoubleclickTime = -10;
	/// <summary>
	/// Set by a new double click while cheats are on; cleared by directional input or on arrival.
	/// </summary>
	private bool grappling;
	
	private HeroMovement movement;
	private HealthController health;
	private Transform myTransform;
	private Rigidbody myRigidbody;
	private bool started;
	private int myUpdateFrame;
	/// <summary>
	/// Chosen on AI steps and followed on every physics step in between at aiSpeedKoef.
	/// </summary>
	private Transform aiTarget;
	private float aiSpeedKoef;
	/// <summary>
	/// Gives AIStep the time since its last run, which becomes the heal amount.
	/// </summary>
	private float lastAIStepTime;
	
	public static void UpdateActUpdateFrame()
	{
		actUpdateFrame = (actUpdateFrame + 1) % updateFramesSpread;
	}
	
	public virtual void Start()
	{
		myTransform = transform;
		myRigidbody = rigidbody;
		movement = (HeroMovement)GetComponent(typeof(HeroMovement));
		health = (HealthController)GetComponent(typeof(HealthController));
		// Staggers heroes across the updateFramesSpread slots so their AI steps fall on different
		// physics steps.
		myUpdateFrame = nextUpdateFrame++ % updateFramesSpread;
		lastAIStepTime = Time.time;
		started = true;
		Register();
		// Uses the HealthController fetched above, so the radius matches health before the first
		// AI step.
		UpdateInfluenceRadius_Silent();
		// As in DynamicHeroCells, a loaded save builds the cells in OnDeserialized.
		if (LevelSerializer.IsDeserializing)
			return;
		GenerateCells();
	}
	
	public virtual void OnDeserialized()
	{
		GenerateCells();
	}
	
	// Registering waits for Start, as GlobalUpdater's Awake rebuilds the registries.
	private void Register()
	{
		// Registers on every enable after Start; the side comes from IsEvil at that moment.
		GlobalUpdater.RegisterHero(transform, this, IsEvil());
		if (player)
			playerHero = this;
	}
	
	public virtual void OnEnable()
	{
		// Unity calls OnEnable before Start, so the first enable is skipped here and Start
		// registers instead.
		if (started)
			Register();
		// Safe before the cells exist, as AllHeadCells skips a null allCells and null entries.
		SetCellsActive(true);
	}
	
	public virtual void OnDisable()
	{
		// Cleared before the quitting check, so playerHero never points at a disabled hero.
		if (playerHero == this)
			playerHero = null;
		if (GlobalUpdater.appIsQuitting)
			return;
		if (GlobalUpdater.initialized)
			GlobalUpdater.UnregisterHero(transform, this);
		SetCellsActive(false);
	}
	
	public virtual void OnDestroy()
	{
		if (GlobalUpdater.appIsQuitting)
			return;
		// The cells are created without a parent, so they would outlive the hero without this.
		foreach (Transform cell in AllHeadCells())
			Destroy(cell.gameObject);
	}
	
	public virtual bool IsEvil()
	{
		// Checked anew on each call, so a changed tag or an added AntiheroController switches
		// sides.
		return GetComponent(typeof(AntiheroController)) != null || tag == "Antihero";
	}
	
	public virtual void InSemiFoam()
	{
		semiFoam = true;
	}
	
	public virtual void LeftFoam()
	{
		semiFoam = false;
	}
	
	public virtual void UpdateInfluenceRadius_Silent()
	{
		float h = health != null ? health.actualHealth : 0;
		// With health 10 and defaults: max(5, 0 + 10 × 0.7) = 7; with health 5 it is 3.5, so the
		// floor of 5 applies.
		influenceRadius = Mathf.Max(minHeroInfluenceRadius, baseInfluence + h * healthToInfluenceMultiplier);
	}
	
	public virtual void ActivateAbility(AbilityToActivate ability, float cellZ)
	{
		int i = (int)ability;
		// An ability already unlocked keeps its first cell and depth.
		if (abilities[i])
			return;
		abilities[i] = true;
		abilityCellsZ[i] = cellZ;
		abilityCells[i] = MakeCell(new Vector3(0, 0, cellZ));
		// Rebuilds the whole ring so the new cell joins it.
		ReinitCellRepels();
	}
	
	public virtual void KnockbackBlast(GameObject prefab)
	{
		((Knockback)Blast(prefab).GetComponent(typeof(Knockback))).caster = this;
	}
	
	public virtual void CallbackBlast(GameObject prefab)
	{
		((Callback)Blast(prefab).GetComponent(typeof(Callback))).caster = this;
	}
	
	public virtual void PaybackBlast(GameObject prefab)
	{
		((Payback)Blast(prefab).GetComponent(typeof(Payback))).caster = this;
	}
	
	// The blast's component acts in its Start, once its caster is set.
	private GameObject Blast(GameObject prefab)
	{
		return (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
	}
	
	public virtual void Update()
	{
		// Input is ignored while paused, before Start, in the tunnel or with player controls
		// disabled.
		if (!player || !started || enteringTunnel || Time.timeScale == 0 || !GlobalUpdater.PlayerControlsEnabled())
			return;
		bool cheats = MainMenu.LadTyCheatsEnabled;
		// CanBlast runs only when its key is pressed, and then it also starts that ability's
		// cooldown.
		if (MySettings.KeyPressed_KNOCKBACK() && CanBlast(AbilityToActivate.knockback, knockbackPrefab, cheats))
			KnockbackBlast(knockbackPrefab);
		if (MySettings.KeyPressed_CALLBACK() && CanBlast(AbilityToActivate.callback, callbackPrefab, cheats))
			CallbackBlast(callbackPrefab);
		if (MySettings.KeyPressed_PAYBACK() && CanBlast(AbilityToActivate.payback, paybackPrefab, cheats))
			PaybackBlast(paybackPrefab);
		
		// A fling dashes toward the pointer, or along the input (or the motion) for the fling key.
		bool pointer = MySettings.FlingUsingPointer();
		// Fling starts are at least 1 second apart: 0.25 s of dash plus 0.75 s of cooldown.
		if ((pointer || MySettings.KeyPressed_FLING()) && Time.time - lastFlingStartTime > flingDuration + flingCooldown)
		{
			Vector3 dir = (Vector3)MySettings.GetNormalizedDirectionalInput();
			if (pointer && Camera.main != null)
				dir = Camera.main.ScreenToWorldPoint(Input.mousePosition) - myTransform.position;
			else if (dir == Vector3.zero)
				dir = myRigidbody.velocity;
			dir.z = 0;
			// A zero direction starts no fling, so the cooldown is not used up.
			if (dir.sqrMagnitude > 0.0001f)
			{
				flingDirection = dir.normalized;
				lastFlingStartTime = Time.time;
			}
		}
		
		// With the cheats on, a double click pulls the hero to the clicked point.
		if (cheats && lastDoubleclickTime > handledDoubleclickTime)
		{
			// Marks this click handled, so each double click starts one grapple.
			handledDoubleclickTime = lastDoubleclickTime;
			grappling = true;
		}
	}
	
	private bool CanBlast(AbilityToActivate ability, GameObject prefab, bool cheats)
	{
		int i = (int)ability;
		// Cheats allow locked abilities, yet the 1-second cooldown still applies to each ability
		// separately.
		if (prefab == null || !(abilities[i] || cheats) || Time.time - lastBlastTime[i] < blastCooldown)
			return false;
		lastBlastTime[i] = Time.time;
		return true;
	}
	
	public virtual void FixedUpdate()
	{
		if (!started)
			return;
		bool aiStep = myUpdateFrame == actUpdateFrame;
		// The radius is refreshed on AI slots for player heroes as well.
		if (aiStep)
			UpdateInfluenceRadius_Silent();
		// The tunnel overrides both AI and player input.
		if (enteringTunnel && GlobalUpdater.enteringTunnel_transform != null)
		{
			MoveTo(GlobalUpdater.enteringTunnel_transform.position, 1);
			return;
		}
		if (!player)
		{
			if (aiStep)
				AIStep();
			// Between AI steps the hero keeps chasing the target's current position.
			if (aiTarget != null)
				MoveTo(aiTarget.position, aiSpeedKoef);
			return;
		}
		if (!GlobalUpdater.PlayerControlsEnabled())
			return;
		// GUIController cancels a fling by moving lastFlingStartTime back.
		if (Time.time - lastFlingStartTime < flingDuration)
		{
			// The velocity is set directly for the dash, overriding HeroMovement for its duration.
			myRigidbody.velocity = flingDirection * flingSpeed;
			return;
		}
		Vector2 input = MySettings.GetNormalizedDirectionalInput();
		if (input != Vector2.zero)
		{
			grappling = false;
			// Aims six units along the input; any input stops the grapple.
			MoveTo(myTransform.position + (Vector3)input.normalized * 6, Mathf.Clamp01(input.magnitude));
		}
		else if (grappling)
		{
			// Slowing within 6 units, it lets go once there and nearly still.
			float dist = (lastDoubleclickWorldPos - myTransform.position).magnitude;
			// Arrival means within 1 unit and slower than 2 units per second. Example: dist 3
			// gives speed 0.5, and dist 0.5 is raised to 0.2.
			if (dist < 1 && myRigidbody.velocity.sqrMagnitude < 4)
				grappling = false;
			else
				MoveTo(lastDoubleclickWorldPos, Mathf.Clamp(dist / 6, 0.2f, 1));
		}
	}
	
	private void MoveTo(Vector3 pos, float speedKoef)
	{
		if (movement == null)
			return;
		// The speed is set before the target on each call.
		movement.SetSpeedKoef(speedKoef);
		movement.SetTargetPos(pos);
	}
	
	// Picks what a non-player hero goes for by its aiMode, and heals its side when asked.
	private void AIStep()
	{
		// About four physics steps apart, so healing gives roughly 1 health per second.
		float dt = Time.time - lastAIStepTime;
		lastAIStepTime = Time.time;
		// Cleared each step, so FixedUpdate stops calling MoveTo when no mode picks a target.
		aiTarget = null;
		bool evil = IsEvil();
		Vector3 pos = myTransform.position;
		if ((aiMode == AIMode.follow || aiMode == AIMode.followAndHeal || aiMode == AIMode.agressiveFollow) && playerHero != null && playerHero != this)
		{
			bool agressive = aiMode == AIMode.agressiveFollow;
			// A hero follows only beyond this distance, closer and faster in agressiveFollow.
			float keep = agressive ? 1.5f : 4f;
			if ((playerHero.transform.position - pos).sqrMagnitude > keep * keep)
			{
				aiTarget = playerHero.transform;
				aiSpeedKoef = agressive ? 1 : 0.6f;
			}
		}
		if (aiMode == AIMode.hostile || aiMode == AIMode.hostileAndHeal)
		{
			// Replaces any follow target; with an infinite range and no semi-foam skip it chases
			// the nearest enemy anywhere.
			aiTarget = NearestUnit(evil ? GlobalUpdater.allGoodUnits : GlobalUpdater.allEvilUnits, pos, float.PositiveInfinity, false);
			aiSpeedKoef = 1;
		}
		if (aiMode == AIMode.heal || aiMode == AIMode.followAndHeal || aiMode == AIMode.hostileAndHeal)
		{
			// Heals its own side within influenceRadius, itself excluded, capped at maxHealth.
			foreach (List<Transform> units in evil ? GlobalUpdater.allEvilUnits : GlobalUpdater.allGoodUnits)
				foreach (Transform unit in units)
				{
					if (unit == null || unit == myTransform || (unit.position - pos).sqrMagnitude > influenceRadius * influenceRadius)
						continue;
					HealthController hc = (HealthController)unit.GetComponent(typeof(HealthController));
					if (hc != null)
						hc.actualHealth = Mathf.Min(hc.maxHealth, hc.actualHealth + dt);
				}
		}
	}
	
	// A hostile hero damages units of the other side it touches.
	public virtual void OnCollisionEnter(Collision collision)
	{
		// Only a hostile non-player hero deals contact damage, 1 point with a push of 1.1.
		if (player || !(aiMode == AIMode.hostile || aiMode == AIMode.hostileAndHeal))
			return;
		Transform other = collision.gameObject.transform;
		if (!InGroup(IsEvil() ? GlobalUpdater.allGoodUnits : GlobalUpdater.allEvilUnits, other))
			return;
		HealthController hc = (HealthController)other.GetComponent(typeof(HealthController));
		if (hc != null)
			hc.ApplyDamage(1, myTransform, 1.1f);
	}
	
	// Nearest active unit of the given side within maxDist; heroes in semi-foam can be skipped.
	internal static Transform NearestUnit(List<List<Transform>> group, Vector3 pos, float maxDist, bool skipSemiFoam)
	{
		Transform nearest = null;
		// Compares squared distances; an infinite maxDist stays infinite when squared.
		float best = maxDist * maxDist;
		if (group == null)
			return null;
		foreach (List<Transform> units in group)
			foreach (Transform unit in units)
			{
				// Inactive units are skipped even though they stay in the lists.
				if (unit == null || !unit.gameObject.active)
					continue;
				float d = (unit.position - pos).sqrMagnitude;
				// An equal distance still passes, so the last of tied units wins.
				if (d > best)
					continue;
				// Semi-foam is checked only for units in GlobalUpdater.heroes, whose entries are
				// cast to HeroController.
				if (skipSemiFoam && units == GlobalUpdater.heroes && ((HeroController)unit.GetComponent(typeof(HeroController))).semiFoam)
					continue;
				best = d;
				nearest = unit;
			}
		return nearest;
	}
	
	/// <summary>
	/// Membership is by reference in any of the group's lists.
	/// </summary>
	internal static bool InGroup(List<List<Transform>> group, Transform t)
	{
		if (group != null)
			foreach (List<Transform> units in group)
				if (units.Contains(t))
					return true;
		return false;
	}
	
	// Builds the head cells from the layout, and one more for each unlocked ability.
	private void GenerateCells()
	{
		// A missing layout yields no layout cells, and ability cells are still built.
		Vector3[] layout = cells != null && cells.whiteCells != null ? cells.whiteCells : new Vector3[0];
		allCells = new Transform[layout.Length];
		for (int r = 0; r < layout.Length; r++)
			allCells[r] = MakeCell(layout[r]);
		for (int i = 0; i < abilities.Length; i++)
			if (abilities[i])
				abilityCells[i] = MakeCell(new Vector3(0, 0, abilityCellsZ[i]));
		ReinitCellRepels();
	}
	
	private Transform MakeCell(Vector3 layout)
	{
		// Without a prefab the entry is null, which AllHeadCells filters out.
		if (cells == null || cells.whiteCellPrefab == null)
			return null;
		// Depth grows toward the camera with z: a z of 10 puts the cell at -0.55 - 0.2 = -0.75.
		Transform cell = ((GameObject)Instantiate(cells.whiteCellPrefab, transform.position + new Vector3(0, 0, -0.55f - (layout.z / 50f)), Quaternion.identity)).transform;
		HeroHeadCell cellScript = (HeroHeadCell)cell.GetComponent(typeof(HeroHeadCell));
		cellScript.SetHero(transform);
		// A layout y of 0 or less keeps the prefab's scale range.
		if (layout.y > 0)
			cellScript.SetScaleRange(new Vector2(layout.x, layout.y));
		cell.localScale = Vector3.zero;
		// Scales the range by the hero's x scale, so a hero at scale 2 gets ranges twice as large.
		cellScript.scaleRange *= transform.localScale.x;
		return cell;
	}
	
	private List<Transform> AllHeadCells()
	{
		List<Transform> all = new List<Transform>();
		if (allCells != null)
			foreach (Transform cell in allCells)
				if (cell != null)
					all.Add(cell);
		// Ability cells come after layout cells, in ability order.
		foreach (Transform cell in abilityCells)
			if (cell != null)
				all.Add(cell);
		return all;
	}
	
	// Each cell repels the next, the last the first.
	private void ReinitCellRepels()
	{
		List<Transform> all = AllHeadCells();
		// With cells 0, 1 and 2 the links are 0→1, 1→2 and 2→0; a single cell is linked to itself.
		for (int r = 0; r < all.Count; r++)
			((HeroHeadCell)all[r].GetComponent(typeof(HeroHeadCell))).SetRepelNeighbours(all[(r + 1) % all.Count]);
	}
	
	private void SetCellsActive(bool active)
	{
		// Toggles the cell objects, which do not follow the hero's own active state.
		foreach (Transform cell in AllHeadCells())
			cell.gameObject.active = active;
	}
}
