using UnityEngine;

// Switches a rope's segments object off while the rope's area is out of the main camera's view,
// so its bodies stay still, and on again when the area comes into view.
[System.Serializable]
[AddComponentMenu("Hero/Rope deactivator")]
public class RopeDeactivator : MonoBehaviour
{
	private GameObject segments;
	private Transform[] points;
	private float segmentSize;
	private Vector3 origin;
	private Vector3 span;
	private bool fixedBothEnds;
	private bool segmentsActive;
	private bool stateSet;
	
	public virtual void Init( GameObject segments_, Transform[] points_, float segmentSize_, Vector3 span_, bool fixedBothEnds_ )
	{
		segments = segments_;
		points = points_;
		segmentSize = segmentSize_;
		span = span_;
		fixedBothEnds = fixedBothEnds_;
		origin = points[0].position;
		// The state is set on the next check whatever it was, as a torn part's segments may come
		// switched off.
		stateSet = false;
	}
	
	public virtual void Update()
	{
		if( segments == null || Camera.main == null ) return;
		
		// The area holds the rope's points where they are (they don't move while switched off) and
		// its span from the first point; a rope free at one end may swing anywhere within the
		// span's length around the first point. It is padded by one segment.
		Vector3 min = Vector3.Min( origin, origin + span );
		Vector3 max = Vector3.Max( origin, origin + span );
		if( !fixedBothEnds )
		{
			min = Vector3.Min( min, origin - Vector3.one * span.magnitude );
			max = Vector3.Max( max, origin + Vector3.one * span.magnitude );
		}
		for( int i=0; i < points.Length; i++ )
		{
			if( points[i] == null ) continue;
			min = Vector3.Min( min, points[i].position );
			max = Vector3.Max( max, points[i].position );
		}
		min -= Vector3.one * segmentSize;
		max += Vector3.one * segmentSize;
		min.z = max.z = origin.z;
		
		Vector3 vMin = Camera.main.WorldToViewportPoint( min );
		Vector3 vMax = Camera.main.WorldToViewportPoint( max );
		bool visible = vMax.x >= 0 && vMin.x <= 1 && vMax.y >= 0 && vMin.y <= 1;
		
		if( visible != segmentsActive || !stateSet )
		{
			stateSet = true;
			segmentsActive = visible;
			segments.SetActiveRecursively( visible );
		}
	}
}
