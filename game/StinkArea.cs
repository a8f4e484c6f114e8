/*
 * While a collider stays inside the trigger, it is filtered by area type and tag. A matching
 * collider's FollowerController, if it has one, is handed this area.
 */
using System;
using UnityEngine;

[AddComponentMenu("Hero/Stink area")]
[Serializable]
public class StinkArea : MonoBehaviour
{
	[NonSerialized] public StinkAreaType type = StinkAreaType.repelAll;
	[NonSerialized] public float stinkIntensity = 0.75f;
	
	public virtual void OnTriggerStay (Collider other){
		bool isTarget = false;
		switch(type){
			// repelAll accepts any collider; the other two cases need an exact tag match.
			case StinkAreaType.repelAll: isTarget = true; break;
			case StinkAreaType.repelFollowers: isTarget = other.tag == "Follower"; break;
			case StinkAreaType.repelAntifollowers: isTarget = other.tag == "Antifollower"; break;
		}
		if(isTarget){
			FollowerController fc = (FollowerController)other.GetComponent(typeof(FollowerController));
			if(fc != null) fc.SetStinkArea(this);
		}
	}
}
