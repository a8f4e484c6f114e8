/*
 * Spawns copies of a bubble prefab at random points inside a circle at a steady rate, either per
 * second or per unit of circle area per second. Fractions of a bubble carry over between frames in
 * an accumulator, and both the accumulator and the spawned count are saved with the level. Once
 * the set number has been spawned, the generator object destroys itself; a count of zero or less
 * spawns forever.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Bubbles egnerator")]
public class BubblesGenerator : MonoBehaviour
{
	[DoNotSerialize]
	public float objectsPerSecond			= 1;
	[DoNotSerialize]
	public bool perSurfaceUnit;
	[DoNotSerialize]
	public float generatorSize				= 1;
	[DoNotSerialize]
	public GeneratorShape shape				= GeneratorShape.circle;
	[DoNotSerialize]
	public float bubbleLifetimeMin;
	[DoNotSerialize]
	public float bubbleLifetimeMax;
	[DoNotSerialize]
	public GameObject bubble;
	
	[DoNotSerialize]
	public float numObjectsToGenerate		= 5;
	
	[SerializeThis]
	private int numObjectsAlreadyGenerated;
	[SerializeThis]
	private float numObjectsToGenerateNow;
	
	private float surface					= 1;
	
	public virtual void Start()
	{
		switch( shape )
		{
		case GeneratorShape.circle:
			// generatorSize is used as a diameter, so the area is π d² / 4; e.g. size 2 gives π.
			surface = Mathf.PI * (generatorSize * generatorSize) / 4;
			break;
		}
		
		// Swaps the lifetime bounds if they were given in reverse order.
		float lifetimeMin	= Mathf.Min( bubbleLifetimeMin, bubbleLifetimeMax );
		bubbleLifetimeMax	= Mathf.Max( bubbleLifetimeMin, bubbleLifetimeMax );
		bubbleLifetimeMin	= lifetimeMin;
	}
	
	public virtual void Update()
	{
		if( perSurfaceUnit ) numObjectsToGenerateNow += Time.deltaTime * objectsPerSecond * surface;
		else numObjectsToGenerateNow += Time.deltaTime * objectsPerSecond;
		
		// Spawns one bubble per whole unit accumulated; e.g. 3 per second over a 0.5 s frame adds
		// 1.5, which spawns one bubble and keeps 0.5.
		while( numObjectsToGenerateNow > 1.0f )
		{
			numObjectsToGenerateNow -= 1.0f;
			GenerateBubble();
			numObjectsAlreadyGenerated++;
			
			// Breaks out after Destroy because the object is only removed at the end of the frame.
			if( numObjectsToGenerate > 0 && numObjectsAlreadyGenerated >= numObjectsToGenerate )
			{
				Destroy( gameObject );
				break;
			}
		}
	}
	
	public virtual void GenerateBubble()
	{
		Vector3 spawnPosition = Vector3.zero;
		switch( shape )
		{
		case GeneratorShape.circle:
			// The random point lies in the XY plane and is not rotated, so bubbles spread in world
			// X and Y whatever this object's rotation is.
			spawnPosition = transform.position + (Vector3)(Random.insideUnitCircle * generatorSize / 2);
			break;
		}
		
		var newBubble = Instantiate( bubble, spawnPosition, transform.rotation ) as GameObject;
		
		// A max lifetime of 0 or less leaves the bubbles without a timed destroy.
		if( bubbleLifetimeMax > 0 )
		{
			newBubble.AddComponent( typeof(DelayedDestroy) );
			(newBubble.GetComponent( typeof(DelayedDestroy) ) as DelayedDestroy).delay = Random.Range( bubbleLifetimeMin, bubbleLifetimeMax );
		}
	}
}
