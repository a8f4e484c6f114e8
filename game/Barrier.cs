/*
 * Builds a breakable rope barrier from a chain of jointed rigidbody segments between this object
 * and an end point, and draws it as a custom line mesh that follows the segment positions. Start
 * builds the chain, puts a segment script on the inner joints, sets up the renderer and hands the
 * segments to the deactivator. When a segment's joint breaks, that segment calls Broke, which
 * loosens the whole chain and sets a flag. The next Update runs Divide, which moves the run of
 * segments at the far end of the array into a separate torn part and shortens this rope; after
 * that, Update only redraws.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CustomLineRenderer))]
[RequireComponent(typeof(RopeDeactivator))]
[RequireComponent(typeof(RopeBuilder))]
[AddComponentMenu("Hero/Barrier")]
public class Barrier : MonoBehaviour
{
	[DoNotSerialize]
	public float[] width			= { 0.6f, 0.4f };
	[DoNotSerialize]
	public Transform endPoint;
	[DoNotSerialize]
	public float breakForce		= 30.0f;
	[DoNotSerialize]
	public float brokenMass		= 1.0f;
	[DoNotSerialize]
	public float brokenDrag		= 0.5f;
	[DoNotSerialize]
	public float brokenDegOfFreedom= 10.0f;
	[DoNotSerialize]
	public AudioClip[] breakSounds;
	
	/// <summary>
	/// Broke sets this to true, so a level saved after a break is broken again when it loads.
	/// </summary>
	public bool brokenOnStart = false;
	
	/// <summary>
	/// Segment transforms in rope order; Divide trims this array to the segments still joined to
	/// its start.
	/// </summary>
	private Transform[] positions;
	
	private CustomLineRenderer customLineRenderer;
	private int numPoints;
	
	/// <summary>
	/// Broke sets broke, and Divide sets divided once it has split off the torn part, so the split
	/// happens only once.
	/// </summary>
	private bool broke = false;
	private bool divided = false;
	
	public virtual void Start()
	{
		// This holder matches this transform, so the segments' local positions line up with the
		// renderer's local space.
		var ropeSegments		= new GameObject( "Segments" );
		ropeSegments.transform.position = transform.position;
		ropeSegments.transform.rotation = transform.rotation;
		ropeSegments.transform.localScale = transform.localScale;
		ropeSegments.transform.parent = transform;
		positions				= BuildBarrier( ropeSegments.transform );
		numPoints				= positions.Length;
		
		customLineRenderer = GetComponent( typeof(CustomLineRenderer) ) as CustomLineRenderer;
		customLineRenderer.SetVertexCount( numPoints );
		customLineRenderer.useWorldSpace = false;
		customLineRenderer.SetWidth( width );
		
		// The end point object is deactivated, but its position is still read below.
		endPoint.gameObject.active = false;
		
		// Runs one Update so the mesh matches the new segments before the first frame.
		Update();
		customLineRenderer.UpdateMesh();
		
		var deactivator = GetComponent( typeof(RopeDeactivator) ) as RopeDeactivator;
		deactivator.Init( ropeSegments, positions, (GetComponent( typeof(RopeBuilder) ) as RopeBuilder).segmentSize, endPoint.position - transform.position, true );
		
		if( brokenOnStart )
		{
			// Picks a random segment from the middle third, clamped to 2..Length-2; e.g. 30
			// segments gives 10..19. Destroying its joint and calling its break handler breaks the
			// barrier there as if the joint had snapped.
			int segID = Mathf.Clamp( Random.Range( positions.Length/3, positions.Length*2/3 ), 2, positions.Length-2 );
			Destroy( (positions[segID].GetComponent( typeof(CharacterJoint) ) as CharacterJoint) );
			(positions[segID].GetComponent( typeof(BarrierSegment) ) as BarrierSegment).OnJointBreak( 0 );
		}
	}
	
	public virtual void OnDeserialized()
	{
		// If the saved barrier had been broken but this one is not broken yet, it is broken again
		// at a new random segment.
		if( !broke && brokenOnStart )
		{
			int segID = Mathf.Clamp( Random.Range( positions.Length/3, positions.Length*2/3 ), 2, positions.Length-2 );
			Destroy( (positions[segID].GetComponent( typeof(CharacterJoint) ) as CharacterJoint) );
			(positions[segID].GetComponent( typeof(BarrierSegment) ) as BarrierSegment).OnJointBreak( 0 );
		}
	}
	
	public virtual Transform[] BuildBarrier( Transform segmentsParent )
	{
		Vector3 ropeCenter	= transform.position;
		
		// build rope
		var segmentTransforms	= (GetComponent( typeof(RopeBuilder) ) as RopeBuilder).BuildRope( ropeCenter, endPoint, true, segmentsParent );
		
		// Kept as a float so the lerp factor below stays fractional.
		float segmentCount			= segmentTransforms.Length;
		
		int i;
		for( i=0; i < segmentTransforms.Length; i++ )	segmentTransforms[i].gameObject.layer = gameObject.layer;
		
		// Only inner segments get a break force and a segment script; the first two and the last
		// two are skipped.
		for( i=2; i < segmentTransforms.Length-2; i++ )
		{
			CharacterJoint myJoint	= segmentTransforms[i].GetComponent( typeof(CharacterJoint) ) as CharacterJoint;
			// Joints are weakest mid-rope and up to twice as strong toward the ends, because |2i/n
			// - 1| is 0 in the middle. E.g. n=20: i=10 gives breakForce, and i=2 gives a factor of
			// 0.8, so 1.8 times breakForce. An infinite force stays infinite.
			myJoint.breakForce	= breakForce != Mathf.Infinity? Mathf.Lerp( breakForce, breakForce*2, Mathf.Abs( i*2.0f/segmentCount - 1 ) ): Mathf.Infinity;

			var t = segmentTransforms[i];
			t.gameObject.AddComponent( typeof(BarrierSegment) );
			(t.GetComponent( typeof(BarrierSegment) ) as BarrierSegment).SetSegmentId( i );
		}
		
		return segmentTransforms;
	}
	
	public virtual void Update()
	{
		UpdateMeshes();
		
		if( divided ) customLineRenderer.UpdateMesh();
		else if( broke ) Divide();
	}
	
	public virtual void UpdateMeshes()
	{
		for( int i=0; i < numPoints; i++ ) customLineRenderer.SetPosition( i, positions[i].localPosition );
		customLineRenderer.UpdateMesh();
	}
	
	/// <summary>
	/// Called by the segment whose joint broke. It plays a random break sound and detaches that
	/// segment's joint. It then makes every joint unbreakable and looser and applies the broken
	/// mass and drag to every segment.
	/// </summary>
	public virtual void Broke( int segID )
	{
		if( breakSounds.Length > 0 )
		{
			AudioClip soundClip = breakSounds[ Random.Range( 0, breakSounds.Length ) ];
			if( soundClip != null ) AudioSource.PlayClipAtPoint( soundClip, positions[segID].position );
		}
		
		
		// Recorded so that a save made after this point breaks the barrier again when it loads.
		brokenOnStart = true;
		
		( positions[segID].GetComponent( typeof(CharacterJoint) ) as CharacterJoint).connectedBody = null;
		
		int i;
		for( i=0; i < positions.Length; i++ )
		{
			var myJoint = positions[i].GetComponent( typeof(CharacterJoint) ) as CharacterJoint;
			if( myJoint != null )
			{
				myJoint.breakForce = Mathf.Infinity;
				var swings = myJoint.swing1Limit;
				swings.limit = brokenDegOfFreedom;
				myJoint.swing1Limit = swings;
			}
			positions[i].rigidbody.mass = brokenMass;
			positions[i].rigidbody.drag = brokenDrag;
		}
		
		// Divide does not run here but from the next Update, which checks this flag.
		broke = true;
		
		// Sets the broken mass on every rigidbody under this object, not only on the segments.
		for( i=0; i < GetComponentsInChildren( typeof(Rigidbody) ).Length; i++ ) (GetComponentsInChildren( typeof(Rigidbody) )[i] as Rigidbody).mass = brokenMass;
	}
	
	/// <summary>
	/// Splits the broken chain in two. The run still joined at the start of positions stays here,
	/// and the run at the end becomes a Barrier_tornPart. Each piece keeps its slice of the
	/// original width profile and texture.
	/// </summary>
	public virtual void Divide()
	{
		int i;
		float maxNumPoints = numPoints;
		int pieceSegsAmount = 1;
		
		// Counts back from the last segment to the first joint that is missing or detached; that
		// segment and all those after it form the torn piece. E.g. 10 points with the joint on
		// index 6 detached gives 4 segments, 6..9.
		for( i=numPoints-1; 0 < i; i-- )
		{
			CharacterJoint myJoint = positions[i].GetComponent( typeof(CharacterJoint) ) as CharacterJoint;
			if( myJoint == null || myJoint.connectedBody == null )
			{
				break;
			}
			pieceSegsAmount++;
		}
		
		// create the torn part
		var tornPart		= new GameObject( "Torn part" );
		tornPart.transform.position = transform.position;
		tornPart.transform.rotation = transform.rotation;
		tornPart.transform.parent = transform;
		
		var ropeSegmentsT		= new GameObject( "Segments" );
		ropeSegmentsT.transform.position	= transform.position;
		ropeSegmentsT.transform.rotation	= transform.rotation;
		ropeSegmentsT.transform.parent = tornPart.transform;
		
		var tornPartScript = tornPart.AddComponent( typeof(Barrier_tornPart) ) as Barrier_tornPart;
		// Called at once so the torn part has its renderer reference before the setup calls below.
		tornPartScript.Start();
		tornPart.renderer.sharedMaterial = renderer.sharedMaterial;
		
		Transform[] newPos	= new Transform[pieceSegsAmount];
		
		for( i=0; i < pieceSegsAmount; i++ )
		{
			 // The torn segments are taken in reverse order and reparented under the torn part.
			 newPos[i] = positions[numPoints-1-i];
			 newPos[i].parent = ropeSegmentsT.transform;
		}
		
		tornPartScript.SetPositions( newPos );
		// Maps UVs against the original point count so the torn piece shows the same stretch of
		// texture it had before.
		tornPartScript.RecalculateUVs( maxNumPoints, customLineRenderer );
		
		var tornPartWidths = new float[pieceSegsAmount];
		// Widths use the original indices while numPoints still holds the full count, so the width
		// profile continues where it was cut.
		for( i=0; i < pieceSegsAmount; i++ ) tornPartWidths[i] = WidthOnSegment(numPoints-1-i);
		tornPartScript.SetWidth( tornPartWidths );
		tornPartScript.Update();
		
		var deactivator = tornPart.AddComponent( typeof(RopeDeactivator) ) as RopeDeactivator;
		deactivator.Init( ropeSegmentsT, newPos, (GetComponent( typeof(RopeBuilder) ) as RopeBuilder).segmentSize, Vector3.zero, true );
		
		// prepare barrier
		var newAmountOfVertices = 1;
		// Counts forward from the start up to the first missing or detached joint. In the example
		// above, joints 1..5 are attached, giving 6 vertices, 0..5.
		for( i=1; i < numPoints; i++ )
		{
			CharacterJoint myJoint = positions[i].GetComponent( typeof(CharacterJoint) ) as CharacterJoint;
			if( myJoint == null || myJoint.connectedBody == null )
			{
				break;
			}
			newAmountOfVertices++;
		}
		
		customLineRenderer.SetVertexCount( newAmountOfVertices );
		customLineRenderer.useWorldSpace = false;
		
		var leftWidths = new float[ newAmountOfVertices ];
		for( i=0; i < newAmountOfVertices; i++ ) leftWidths[i] = WidthOnSegment(i);
		customLineRenderer.SetWidth( leftWidths );
		
		
		// update positions
		Transform[] newPosA = new Transform[newAmountOfVertices];
		
		// Keeps the first newAmountOfVertices transforms and destroys any left between the two
		// pieces; the torn ones were already moved away.
		for( i=0; i < numPoints - pieceSegsAmount; i++ )
		{
			if( i < newAmountOfVertices ) newPosA[i] = positions[i];
			else Destroy( positions[i].gameObject );
		}
		positions					= newPosA;
		
		// update UVs
		var leftUVs = new Vector2[ newAmountOfVertices * 2 ];
		for( i=0; i < newAmountOfVertices; i++ )
		{
			Texture myTexture = renderer.sharedMaterial.mainTexture;
			
			// Each vertex pair keeps the texture position it had on the full rope, i/maxNumPoints,
			// so the texture is not stretched over the shorter piece.
			leftUVs[i*2] = Vector2.Lerp( customLineRenderer.uvCoords.GetLD(myTexture), customLineRenderer.uvCoords.GetLU(myTexture), i/maxNumPoints );
			leftUVs[i*2+1] = Vector2.Lerp( customLineRenderer.uvCoords.GetRD(myTexture), customLineRenderer.uvCoords.GetRU(myTexture), i/maxNumPoints );
		}
		customLineRenderer.GetMesh().uv = leftUVs;
		
		// finalize
		numPoints		= newAmountOfVertices;
		
		// From now on Update only redraws, and Divide never runs again.
		divided			= true;
		UpdateMeshes();
	}
	
	/// <summary>
	/// Interpolates the width profile along the rope, spreading the width values evenly from index
	/// 0 to numPoints-1. E.g. widths {0.6, 0.4} on 11 points: i=5 gives coordinate 0.5 and c=0.5,
	/// so the width is halfway from 0.6 to 0.4, which is 0.5.
	/// </summary>
	public virtual float WidthOnSegment( float i )
	{
		float segmentWidth;
		if( width.Length == 1 )
		{
			segmentWidth = width[0];
		}
		else
		{
			float widthStepLength		= 1.0f / (width.Length - 1f);
			float segmentCoord			= i / (numPoints - 1f);
			float c						= segmentCoord * (width.Length - 1f);
			
			segmentWidth					= Mathf.Lerp( width[Mathf.FloorToInt(c)], width[Mathf.CeilToInt(c)], ( segmentCoord - widthStepLength*Mathf.Floor(c) ) / widthStepLength );
		}
		
		return segmentWidth;
	}
}
