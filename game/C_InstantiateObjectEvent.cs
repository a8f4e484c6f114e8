/*
 * Spawns a prefab at the parent's position and rotation and, when attachToParent is set, parents
 * it there; if the parent has a HeroController and the prefab has a Knockback, Payback or Callback
 * component, the hero's matching blast method receives the prefab and nothing is instantiated.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class C_InstantiateObjectEvent {
	[DoNotSerialize]
	public GameObject prefab;
	[DoNotSerialize]
	public Transform parent;
	[DoNotSerialize]
	public bool attachToParent;

	public C_InstantiateObjectEvent() {
		attachToParent = true;
	}
	
	public virtual void Execute() {
		if (parent != null && prefab != null) {
			HeroController hc = (HeroController)parent.GetComponent(typeof(HeroController));
			if (hc != null) {
				// Tested in this order, so a prefab carrying several of these components goes only
				// to the first match.
				if ((Knockback)prefab.GetComponent(typeof(Knockback)) != null) {
					hc.KnockbackBlast(prefab);
					return;
				}
				if ((Payback)prefab.GetComponent(typeof(Payback)) != null) {
					hc.PaybackBlast(prefab);
					return;
				}
				if ((Callback)prefab.GetComponent(typeof(Callback)) != null) {
					hc.CallbackBlast(prefab);
					return;
				}
			}
			GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab, parent.position, parent.rotation);
			if (attachToParent)
				instance.transform.parent = parent;
		}
	}
}
