using System;
using UnityEngine;

[Serializable]
[AddComponentMenu("Hero/Health controller")]
public class HealthController : MonoBehaviour
{
	[DoNotSerialize]
	public float maxHealth = 10;
	// Health never falls below this; -1 lets the unit reach zero and die (kept by saves, as
	// Level01 pins it).
	public float minHealth = -1;
	[DoNotSerialize]
	public float startHealth = 10;
	
	public float actualHealth;
	
	// Executed when the unit dies; Trigger_AssignOnDeathProcedure may replace it.
	[DoNotSerialize]
	public ScriptedProcedure procedureAfterDeath;
	
	private bool dead;
	
	public virtual void Start()
	{
		// A restored unit keeps the health from the save.
		if (LevelSerializer.IsDeserializing)
			return;
		actualHealth = startHealth;
	}
	
	public virtual void ApplyDamage(float amount, Transform source, float push)
	{
		if (dead)
			return;
		GlobalUpdater.ResetFightTimer();
		HeroController hero = (HeroController)GetComponent(typeof(HeroController));
		// Immortality cheat: the player hero takes no damage.
		if (MainMenu.LadTyCheatsEnabled && hero != null && hero.player)
			return;
		actualHealth = Mathf.Clamp(actualHealth - amount, minHealth, maxHealth);
		// The push is a velocity change away from the source, smaller for heavier bodies.
		Rigidbody body = rigidbody;
		if (push != 0 && source != null && body != null && !body.isKinematic)
		{
			Vector3 away = transform.position - source.position;
			away.z = 0;
			body.velocity += away.normalized * push / Mathf.Max(body.mass, 0.0001f);
		}
		if (actualHealth <= 0)
			Die(hero);
	}
	
	private void Die(HeroController hero)
	{
		dead = true;
		if (procedureAfterDeath != null)
			procedureAfterDeath.Execute(true);
		// The player's death is recorded for the level and the last checkpoint is loaded.
		if (hero != null && hero.player)
		{
			PersistenceManager.SetDiedInActualLevel();
			GlobalUpdater.Load();
		}
		// Destroying the unit tells the onSubjectsDestroyed procedures through their informers.
		Destroy(gameObject);
	}
}
