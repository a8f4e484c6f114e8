using System;
using UnityEngine;

// Moves its object's local pose from one C_SimpleTransform to another; GateOpener drives it on
// each door.
[Serializable]
[AddComponentMenu("Hero/Transform change over time")]
public class TransformChangeOverTime : MonoBehaviour
{
	private C_SimpleTransform from;
	private C_SimpleTransform to;
	private float duration;
	private bool easing;
	private float startTime;
	private bool changing;
	
	// Starts a new change at once, replacing one still running.
	public virtual void SetProperties(float duration, bool easing, C_SimpleTransform from, C_SimpleTransform to)
	{
		this.duration = duration;
		this.easing = easing;
		this.from = from;
		this.to = to;
		startTime = Time.time;
		changing = true;
	}
	
	public virtual void Update()
	{
		if (!changing)
		{
			return;
		}
		// A zero or negative duration jumps to the end pose.
		float t = duration > 0 ? Mathf.Clamp01((Time.time - startTime) / duration) : 1;
		if (t >= 1)
		{
			changing = false;
		}
		// Easing starts and ends slowly.
		if (easing)
		{
			t = Mathf.SmoothStep(0, 1, t);
		}
		// Euler angles are lerped as numbers, so a -15 degree offset turns back the same way.
		transform.localPosition = Vector3.Lerp(from.position, to.position, t);
		transform.localEulerAngles = Vector3.Lerp(from.rotation, to.rotation, t);
		transform.localScale = Vector3.Lerp(from.scale, to.scale, t);
	}
}
