using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[Serializable]
public class SnakeHeadMovement : MonoBehaviour
{
	[NonSerialized] public float speed = 3f;
	
	bool followHero;
	Transform returnPoint;
	
	public virtual void EnableHeroFollowing (){
		followHero = true;
	}
	
	public virtual void DisableHeroFollowing (Transform backTo){
		followHero = false;
		returnPoint = backTo;
	}
	
	// The head's body moves at speed toward the player hero while following, else back to the
	// return point, where it stops; with neither it is left alone. Depth is kept.
	public virtual void FixedUpdate (){
		Transform target = followHero && HeroController.playerHero != null ? HeroController.playerHero.transform : returnPoint;
		if(target == null || Time.deltaTime <= 0) return;
		Vector3 step = target.position - transform.position;
		step.z = 0;
		rigidbody.velocity = Vector3.ClampMagnitude(step/Time.deltaTime, speed);
	}
}
