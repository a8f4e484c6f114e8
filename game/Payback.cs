using System;
using System.Collections.Generic;
using UnityEngine;

// The payback blast: damages units of the other side within its radius.
[Serializable]
[AddComponentMenu("Hero/Blasts/Payback")]
public class Payback : MonoBehaviour
{
	[DoNotSerialize]
	public float radius = 8;
	[DoNotSerialize]
	public float damage = 3;
	[DoNotSerialize]
	public float duration = 2;
	// The hero who cast it; its side decides who is hurt.
	[NonSerialized]
	public HeroController caster;
	
	public virtual void Start()
	{
		Vector3 centre = transform.position;
		if (GlobalUpdater.initialized)
			foreach (List<Transform> units in caster != null && caster.IsEvil() ? GlobalUpdater.allGoodUnits : GlobalUpdater.allEvilUnits)
				foreach (Transform unit in units.ToArray())
				{
					if (unit == null || (unit.position - centre).sqrMagnitude > radius * radius)
						continue;
					HealthController hc = (HealthController)unit.GetComponent(typeof(HealthController));
					if (hc != null)
						hc.ApplyDamage(damage, transform, 1.1f);
				}
		ProcedureActivator_Blast.ExecuteWithin(centre, radius);
		Destroy(gameObject, duration);
	}
}
