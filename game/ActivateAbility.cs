/*
 * When destroyed outside application shutdown, tells the linked hero to activate the chosen
 * ability at cellZ; without a hero nothing happens.
 */
using UnityEngine;

[System.Serializable]
public class ActivateAbility : MonoBehaviour {
	
	[DoNotSerialize]
	public HeroController hero;
	[DoNotSerialize]
	public AbilityToActivate abilityToActivate = AbilityToActivate.knockback;
	[DoNotSerialize]
	public float cellZ = 4;
	
	public virtual void OnDestroy() {
		if (GlobalUpdater.appIsQuitting)
			return;
		
		if (hero != null)
			hero.ActivateAbility(abilityToActivate, cellZ);
	}
}
