/*
 * On start, shakes the camera and plays a random clip. Each physics step it grows, fades its
 * material alpha, and destroys itself once its scale reaches maxRadius. Colliders it touches take
 * damage that falls with its size; mines explode and other free rigidbodies are flung outward at
 * 15 units per second.
 */
using System;
using UnityEngine;
[Serializable]
[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Hero/Shockwave")]
public class Shockwave : MonoBehaviour
{
	[DoNotSerialize]
	public int maxDamage = 3;
	[DoNotSerialize]
	public float maxRadius = 5f;
	[DoNotSerialize]
	public AudioClip[] sounds;
	private float actScale;
	public void Start()
	{
		CameraMovement.Vibrate(base.transform.position, 50f);
		if (sounds != null && sounds.Length > 0)
		{
			audio.clip = sounds[UnityEngine.Random.Range(0, sounds.Length)];
			audio.Play();
		}
	}
	public void FixedUpdate()
	{
		// Aiming at 1.1 × maxRadius lets the 5% lerp cross maxRadius in a finite number of steps;
		// aiming at exactly maxRadius would only approach it.
		actScale = Mathf.Lerp(actScale, maxRadius * 1.1f, 0.05f);
		base.transform.localScale = Vector3.one * actScale;
		float a = 1f - actScale / maxRadius;
		Color color = renderer.material.color;
		color.a = a;
		renderer.material.color = color;
		if (maxRadius - actScale <= 0f)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Mine")
		{
			((Mine)other.GetComponent(typeof(Mine))).Explode();
		}
		HealthController healthController = (HealthController)other.GetComponent(typeof(HealthController));
		if (healthController != null)
		{
			if ((HeroController)other.GetComponent(typeof(HeroController)))
			{
				// Example: actScale 2.5 with maxRadius 5 gives 0.5 × 3 = 1.5 damage. Heroes get 35
				// as the third argument and others get 1.1.
				healthController.ApplyDamage((1f - actScale / maxRadius) * maxDamage, base.transform, 35f);
			}
			else
			{
				healthController.ApplyDamage((1f - actScale / maxRadius) * maxDamage, base.transform, 1.1f);
			}
		}
		else if (other.rigidbody != null && !other.rigidbody.isKinematic)
		{
			other.rigidbody.velocity = (Vector3.Normalize(other.transform.position - base.transform.position) * 15f);
		}
	}
}
