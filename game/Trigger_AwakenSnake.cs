/*
 * Keeps a snake disabled from Awake until something enters the trigger. OnDestroy also enables it,
 * so the snake wakes however this component goes.
 */
using System;
using UnityEngine;

[Serializable]
public class Trigger_AwakenSnake : MonoBehaviour
{
	[NonSerialized] public Snake snake;
	[NonSerialized] public bool destroyThisObjectAfter = true;
	
	public virtual void Awake (){
		if(snake != null) snake.enabled = false;	
	}
	
	public virtual void OnTriggerEnter (Collider col){
		if(snake != null) snake.enabled = true;
		if(destroyThisObjectAfter)
			Destroy(gameObject);
		else Destroy(this);
	}
	
	public virtual void OnDestroy (){
		if(snake != null) snake.enabled = true;
	}
}
