/*
 * In the editor only, previews a barrier as a two-point line from this object to its end point.
 * The start and end widths are averaged from each half of the barrier's width profile. In play
 * mode the helper removes itself.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(Barrier))]
[AddComponentMenu("Hero/Barrier edit helper")]
public class Barrier_editHelper : MonoBehaviour
{
	public virtual void Start()
	{
		if( Application.isPlaying ) Destroy( this );
	}
	
	public virtual void Update()
	{
		if( Application.isPlaying ) return;
		
		var barrier = GetComponent( typeof(Barrier) ) as Barrier;
		
		LineRenderer line = GetComponent( typeof(LineRenderer) ) as LineRenderer;
		line.sharedMaterial = renderer.sharedMaterial;
		line.useWorldSpace = true;
		
		line.SetVertexCount( 2 );
		line.SetPosition( 0, transform.position );
		line.SetPosition( 1, barrier.endPoint.position );
		
		// With three widths, each end shows the mean of the two values on its side; e.g. {0.6,
		// 0.4, 0.2} gives 0.5 and 0.3.
		if( barrier.width.Length == 3 ) line.SetWidth( ( barrier.width[0] + barrier.width[1] ) / 2, ( barrier.width[1] + barrier.width[2] ) / 2 );
		else if( barrier.width.Length <= 2 ) line.SetWidth( barrier.width[0], barrier.width[barrier.width.Length-1] );
		else
		{
			int i;
			
			float halfWidthA	= 0;
			// The two halves overlap in the middle; e.g. with 4 widths the start averages indices
			// 0..2 and the end averages indices 1..3.
			for( i=0; i <= barrier.width.Length>>1; i++ ) halfWidthA += barrier.width[i];
			halfWidthA /= (barrier.width.Length>>1) + 1;
			
			float halfWidthB = 0;
			for( i=(barrier.width.Length>>1)-1; i < barrier.width.Length; i++ ) halfWidthB += barrier.width[i];
			halfWidthB /= barrier.width.Length - (barrier.width.Length>>1) + 1;
			
			line.SetWidth( halfWidthA, halfWidthB );
		}
	}
}
