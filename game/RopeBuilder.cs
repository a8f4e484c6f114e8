using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Rope builder")]
public class RopeBuilder : MonoBehaviour
{
	// Longest distance between two neighbouring segments.
	[DoNotSerialize]
	public float segmentSize = 0.5f;
	
	// Makes the segments from start to end under parent, each a body with a sphere collider and a
	// CharacterJoint to the one before. The first is held in place (kinematic), and the last too
	// when fixedBothEnds is set.
	public virtual Transform[] BuildRope( Vector3 start, Transform end, bool fixedBothEnds, Transform parent )
	{
		Vector3 span = end.position - start;
		// At least five segments, so a barrier keeps two unbreakable ones at each end around a
		// breakable joint; 4 units with size 0.5 give 9.
		int count = Mathf.Max( 5, Mathf.CeilToInt( span.magnitude / segmentSize ) + 1 );
		var segments = new Transform[count];
		for( int i=0; i < count; i++ )
		{
			var seg = new GameObject( "Segment " + i );
			seg.transform.parent = parent;
			seg.transform.position = start + span * (i / (count - 1f));
			// Segments point along the rope, so their right is across it.
			if( span.sqrMagnitude > 0 ) seg.transform.up = span;
			
			// Just under half the spacing, so neighbours don't touch.
			var sphere = seg.AddComponent( typeof(SphereCollider) ) as SphereCollider;
			sphere.radius = span.magnitude / (count - 1f) * 0.45f;
			var body = seg.AddComponent( typeof(Rigidbody) ) as Rigidbody;
			body.useGravity = false;
			body.isKinematic = i == 0 || ( fixedBothEnds && i == count - 1 );
			if( i > 0 )
			{
				var joint = seg.AddComponent( typeof(CharacterJoint) ) as CharacterJoint;
				joint.connectedBody = segments[i-1].rigidbody;
			}
			segments[i] = seg.transform;
		}
		return segments;
	}
}
