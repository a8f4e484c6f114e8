/*
 * On trigger entry, sets the entering object's HeroFading alpha cap to alphaValue; objects without
 * HeroFading are ignored.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HeroFading_SetValue : MonoBehaviour {
	
	[DoNotSerialize]
	public float alphaValue = 0.75f;
	
	public virtual void OnTriggerEnter(Collider other) {
		var herofading = other.gameObject.GetComponent(typeof(HeroFading)) as HeroFading;
		
		if (herofading != null)
			herofading.maxHealthAlpha = alphaValue;
	}
}
