using System;
using System.Collections.Generic;
using UnityEngine;

// The knockback blast: pushes bodies of the other side within its radius away from its centre.
[Serializable]
[AddComponentMenu("Hero/Blasts/Knockback")]
public class Knockback : MonoBehaviour
{
	[DoNotSerialize]
	public float radius = 8;
	[DoNotSerialize]
	public float force = 15;
	[DoNotSerialize]
	public float duration = 2;
	// The hero who cast it; its side decides who is pushed.
	[NonSerialized]
	public HeroController caster;
	
	public virtual void Start()
	{
		Vector3 centre = transform.position;
		if (GlobalUpdater.initialized)
			foreach (List<Transform> units in caster != null && caster.IsEvil() ? GlobalUpdater.allGoodUnits : GlobalUpdater.allEvilUnits)
				foreach (Transform unit in units.ToArray())
				{
					if (unit == null || unit.rigidbody == null || unit.rigidbody.isKinematic)
						continue;
					Vector3 away = unit.position - centre;
					away.z = 0;
					if (away.sqrMagnitude <= radius * radius)
						unit.rigidbody.velocity = away.normalized * force;
				}
		ProcedureActivator_Blast.ExecuteWithin(centre, radius);
		Destroy(gameObject, duration);
	}
}
