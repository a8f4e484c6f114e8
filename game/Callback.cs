using System;
using UnityEngine;

// The callback blast: followers of its caster's side within its radius leave what they guard
// and follow the caster.
[Serializable]
[AddComponentMenu("Hero/Blasts/Callback")]
public class Callback : MonoBehaviour
{
	[DoNotSerialize]
	public float radius = 12;
	[DoNotSerialize]
	public float duration = 2;
	[NonSerialized]
	public HeroController caster;
	
	public virtual void Start()
	{
		Vector3 centre = transform.position;
		if (caster != null && GlobalUpdater.initialized)
			foreach (Transform unit in (caster.IsEvil() ? GlobalUpdater.activeAntifollowers : GlobalUpdater.activeFollowers).ToArray())
			{
				if (unit == null || (unit.position - centre).sqrMagnitude > radius * radius)
					continue;
				FollowerController fc = (FollowerController)unit.GetComponent(typeof(FollowerController));
				if (fc == null)
					continue;
				fc.SetGuardArea(null);
				fc.calledBy = caster;
			}
		ProcedureActivator_Blast.ExecuteWithin(centre, radius);
		Destroy(gameObject, duration);
	}
}
