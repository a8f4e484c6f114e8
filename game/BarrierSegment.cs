/*
 * Sits on an inner rope segment and, when its joint breaks, reports its index to the Barrier two
 * levels up, on the object that holds the Segments holder.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Barrier segment")]
public class BarrierSegment : MonoBehaviour
{
	private Tentacle barrier;
	private int segmentId;
	
	public virtual void SetSegmentId( int id ) {		segmentId = id;	}
	
	public virtual void OnJointBreak( float bForce )
	{
		var barrierScript= transform.parent.parent.GetComponent( typeof(Barrier) ) as Barrier;
		if( barrierScript != null ) barrierScript.Broke( segmentId );
	}
}
