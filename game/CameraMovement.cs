using System;
using UnityEngine;

// On the main camera of a level, beside GUIController.
[Serializable]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Hero/Camera movement")]
public class CameraMovement : MonoBehaviour
{
	private static CameraMovement instance;

	private float followSpeed = 5f;
	private float baseSize;
	private float sizeFrom;
	private float sizeTo;
	private float sizeStartTime;
	private float sizeDuration;
	private float shakeStrength;
	private float shakeStartTime;
	private float shakeDuration;
	private bool shakeFull;
	private Vector3 shakeOffset;

	public virtual void Awake()
	{
		instance = this;
		baseSize = sizeFrom = sizeTo = camera.orthographicSize;
	}

	public virtual void LateUpdate()
	{
		// Last frame's shake is taken off first, so it never adds up.
		Vector3 pos = transform.position - shakeOffset;
		if (GlobalUpdater.instance != null && GlobalUpdater.CameraFixed() && HeroController.playerHero != null)
		{
			Vector3 hero = HeroController.playerHero.transform.position;
			pos = Vector3.Lerp(pos, new Vector3(hero.x, hero.y, pos.z), Mathf.Min(1f, followSpeed * Time.deltaTime));
		}
		float t = sizeDuration > 0f ? Mathf.Clamp01((Time.time - sizeStartTime) / sizeDuration) : 1f;
		camera.orthographicSize = Mathf.Lerp(sizeFrom, sizeTo, Mathf.SmoothStep(0f, 1f, t));
		// A strength of 1 shakes the camera by up to 0.02 units each way.
		float strength = ShakeStrengthNow() * 0.02f;
		shakeOffset = new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength), 0f);
		transform.position = pos + shakeOffset;
	}

	private float ShakeStrengthNow()
	{
		float left = shakeStartTime + shakeDuration - Time.time;
		if (left <= 0f) return 0f;
		return shakeFull ? shakeStrength : shakeStrength * left / shakeDuration;
	}

	// Eases the camera's size to its own size times (1 + bonus) over the duration.
	public static void SetBonusCamHeight(float bonus, float duration)
	{
		if (instance == null) return;
		instance.sizeFrom = instance.camera.orthographicSize;
		instance.sizeTo = instance.baseSize * (1f + bonus);
		instance.sizeStartTime = Time.time;
		instance.sizeDuration = duration;
	}

	// Shakes for the duration, dying down unless keepStrength holds it to the end. A weaker shake
	// does not cut short a stronger one still running.
	public static void Vibrate(float strength, float duration, bool keepStrength)
	{
		if (instance == null || duration <= 0f || strength < instance.ShakeStrengthNow()) return;
		instance.shakeStrength = strength;
		instance.shakeStartTime = Time.time;
		instance.shakeDuration = duration;
		instance.shakeFull = keepStrength;
	}

	// Shakes less the farther the point is from the camera: 50 at 9 units gives 5.
	public static void Vibrate(Vector3 at, float strength)
	{
		if (instance == null) return;
		Vector3 d = at - instance.transform.position;
		d.z = 0f;
		Vibrate(strength / (1f + d.magnitude), 0.5f, false);
	}
}
