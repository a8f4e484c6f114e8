/*
 * Each frame eases the x and y scale 10% toward a health-based size and leaves z alone.
 */
using UnityEngine;

[System.Serializable]
public class BabyInfluence : MonoBehaviour {
	
	[DoNotSerialize]
	public HealthController healthController;
	
	public virtual void Update () {
		// Health 6 gives a target of 1, and health 3 or less gives 0.
		var targetScale = Mathf.Max(0f,(healthController.actualHealth - 3) / 3f);
		Vector3 scale = transform.localScale;
		scale.x = Mathf.Lerp(scale.x, targetScale, 0.1f);
		scale.y = Mathf.Lerp(scale.y, targetScale, 0.1f);
		transform.localScale = scale;
	}
}
