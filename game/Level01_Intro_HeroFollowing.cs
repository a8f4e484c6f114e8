/*
 * Trigger that switches the target hero between an intro mode with no influence and normal
 * influence.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Level01_Intro_HeroFollowing : MonoBehaviour {
	
	[DoNotSerialize]
	public HeroController targetHero;
	[DoNotSerialize]
	public bool start = true;
	
	public virtual void OnTriggerEnter(Collider other) {
		// Intro mode zeroes every influence value and sets minHealth equal to startHealth.
		if (start) {
			targetHero.minHeroInfluenceRadius = 0;
			targetHero.baseInfluence = 0;
			targetHero.healthToInfluenceMultiplier = 0;
			targetHero.influenceRadius = 0;
			(targetHero.GetComponent(typeof(HealthController)) as HealthController).minHealth = (targetHero.GetComponent(typeof(HealthController)) as HealthController).startHealth;
		} else {
			// influenceRadius is not set directly here; it is left to UpdateInfluenceRadius_Silent
			// after the other values are restored.
			targetHero.minHeroInfluenceRadius = 5;
			targetHero.baseInfluence = 0;
			targetHero.healthToInfluenceMultiplier = 0.7f;
			targetHero.UpdateInfluenceRadius_Silent();
			(targetHero.GetComponent(typeof(HealthController)) as HealthController).minHealth = -1;
		}
	}
}
