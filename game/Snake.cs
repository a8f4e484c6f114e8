using System;
using UnityEngine;

[Serializable]
public class Snake : MonoBehaviour
{
	[NonSerialized] public float sinSpeed = 5f;
	
	SnakeSegment[] segments;
	SnakeHeadMovement[] heads;
	
	// The SnakeSegments under the snake, in hierarchy order from the head, are linked and set up
	// in Awake, which runs even while the snake is disabled.
	public virtual void Awake (){
		Component[] comp = GetComponentsInChildren(typeof(SnakeSegment), true);
		segments = new SnakeSegment[comp.Length];
		for(int i=0; i<comp.Length; i++) segments[i] = (SnakeSegment)comp[i];
		for(int i=0; i<segments.Length; i++){
			segments[i].prevSegment = i>0 ? segments[i-1] : null;
			segments[i].nextSegment = i<segments.Length-1 ? segments[i+1] : null;
		}
		foreach(SnakeSegment s in segments) s.Init(this);
		comp = GetComponentsInChildren(typeof(SnakeHeadMovement), true);
		heads = new SnakeHeadMovement[comp.Length];
		for(int i=0; i<comp.Length; i++) heads[i] = (SnakeHeadMovement)comp[i];
		SetSegmentsEnabled(enabled);
	}
	
	public virtual void OnEnable (){ SetSegmentsEnabled(true); }
	
	public virtual void OnDisable (){ SetSegmentsEnabled(false); }
	
	// While the snake is disabled its segments and head movement are switched off and stay still.
	void SetSegmentsEnabled (bool on){
		if(segments == null) return;
		foreach(SnakeSegment s in segments) if(s != null) s.enabled = on;
		foreach(SnakeHeadMovement h in heads) if(h != null) h.enabled = on;
	}
}
