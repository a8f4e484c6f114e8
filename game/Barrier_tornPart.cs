/*
 * Draws the piece of a barrier that tore off, as a custom line mesh that follows the segment
 * transforms it is given. Barrier.Divide sets it up in this order: Start, SetPositions,
 * RecalculateUVs, SetWidth, then Update. After that, Update redraws it every frame.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(CustomLineRenderer))]
public class Barrier_tornPart : MonoBehaviour
{
	private Transform[] positions;
	
	private CustomLineRenderer customLineRenderer;
	private int numPoints;
	
	public virtual void Start()
	{
		customLineRenderer = GetComponent( typeof(CustomLineRenderer) ) as CustomLineRenderer;
		customLineRenderer.useWorldSpace = false;
	}
	
	public virtual void Update()
	{
		for( int i=0; i < numPoints; i++ ) customLineRenderer.SetPosition( i, positions[i].localPosition );
		customLineRenderer.UpdateMesh();
	}
	
	public virtual void SetPositions( Transform[] newPositions )
	{
		// Runs Start here if it has not run yet, because positions can be set before the engine
		// calls it.
		if( customLineRenderer == null ) Start();
		positions			= newPositions;
		numPoints			= positions.Length;
		customLineRenderer.SetVertexCount( numPoints );
	}
	
	public virtual void SetWidth( float[] w ) {		customLineRenderer.SetWidth( w );	}
	
	/// <summary>
	/// Gives each vertex pair the texture position it had on the full rope. The segments arrive
	/// reversed, so i counts back from the far end as 1 - i/n; e.g. with 10 original points, vertex
	/// 0 sits at 1.0 and vertex 3 at 0.7. The left and right UVs are written to swapped slots.
	/// </summary>
	public virtual void RecalculateUVs( float numPointsF, CustomLineRenderer origCustomLineRenderer )
	{
		var uvCoords = new Vector2[numPoints*2];
		for( int i = 0; i < numPoints; i++ )
		{
			var myTexture = renderer.sharedMaterial.mainTexture;
			
			uvCoords[i*2+1] = Vector2.Lerp( origCustomLineRenderer.uvCoords.GetLD( myTexture ), origCustomLineRenderer.uvCoords.GetLU( myTexture ), 1-i/numPointsF );
			uvCoords[i*2] = Vector2.Lerp( origCustomLineRenderer.uvCoords.GetRD( myTexture ), origCustomLineRenderer.uvCoords.GetRU( myTexture ), 1-i/numPointsF );
		}
		customLineRenderer.GetMesh().uv = uvCoords;
	}
}
