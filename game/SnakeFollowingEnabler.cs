/*
 * When any collider enters this trigger, hero following is switched on for every SnakeHeadMovement
 * under each listed snake. When it leaves, following is switched off again and this object's
 * transform is passed along.
 */
using System;
using UnityEngine;

[Serializable]
public class SnakeFollowingEnabler : MonoBehaviour
{
	[NonSerialized] public GameObject[] snakes;
	
	public virtual void OnTriggerEnter (Collider col){
		if(snakes == null || snakes.Length == 0) return;
		int i=0;
		Component[] comp;
		int j;
		foreach(GameObject snake in snakes){
			i=0;
			// Searches the snake object itself and all of its descendants, so each snake can hold
			// several heads.
			comp = snake.GetComponentsInChildren(typeof(SnakeHeadMovement));
			for(j=comp.Length; i<j; i++)
				((SnakeHeadMovement)comp[i]).EnableHeroFollowing();
		}
	}
	
	public virtual void OnTriggerExit (Collider col){
		if(snakes == null || snakes.Length == 0) return;
		int i=0;
		Component[] comp;
		int j;
		foreach(GameObject snake in snakes){
			i=0;
			comp = snake.GetComponentsInChildren(typeof(SnakeHeadMovement));
			for(j=comp.Length; i<j; i++)
				((SnakeHeadMovement)comp[i]).DisableHeroFollowing(this.transform);
		}
	}
}
