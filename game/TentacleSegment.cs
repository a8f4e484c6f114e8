using System;
using UnityEngine;

[Serializable]
public class TentacleSegment : MonoBehaviour
{
	Tentacle tentacle;
	int segmentId;
	
	public virtual void SetTentacleScript (Tentacle t){ tentacle = t; }
	
	public virtual void SetSegmentId (int id){ segmentId = id; }
	
	public virtual void ShrinkTentacle (){
		if(tentacle != null) tentacle.Shrink();
	}
	
	// A body touching the segment is eaten, unless the tentacle is retracted (its segments are
	// then on the inactive layer) or the body is a tentacle segment itself.
	public virtual void OnCollisionEnter (Collision col){
		Rigidbody body = col.rigidbody;
		if(tentacle == null || body == null || gameObject.layer != Tentacle.tentaclesLayerID) return;
		if(body.GetComponent(typeof(TentacleSegment)) != null) return;
		tentacle.Eat(body, segmentId);
	}
}
