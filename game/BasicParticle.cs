/*
 * A short-lived particle. On start it picks a random texture, lifetime and size and, if it has a
 * rigidbody, a random velocity along its own right and up axes. Each frame it can fade its alpha
 * from startAlpha toward 0 and grow its scale toward startScale × growKoef, and it destroys itself
 * once its lifetime passes duration. With updateAtAnyCost turned off, it is also destroyed as soon
 * as it leaves the camera view by more than 0.2 of the screen.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Basic particle")]
public class BasicParticle : MonoBehaviour
{
	[DoNotSerialize]
	public Texture[] textures;
	[DoNotSerialize]
	public float minDuration				= 0.5f;
	[DoNotSerialize]
	public float maxDuration				= 1.5f;
	[DoNotSerialize]
	public float minScale					= 0.4f;
	[DoNotSerialize]
	public float maxScale					= 0.7f;
	[DoNotSerialize]
	public Vector2 minInitSpeed				= new Vector2( -0.075f, -0.075f );
	[DoNotSerialize]
	public Vector2 maxInitSpeed				= new Vector2( 0.075f, 0.075f );
	[DoNotSerialize]
	public float startAlpha					= 1.0f;
	[DoNotSerialize]
	public bool fadeOverTime				= true;
	[DoNotSerialize]
	public bool growOverTime;
	[DoNotSerialize]
	public float growKoef;
	
	private bool updateAtAnyCost		= true;
	
	private float startScale		= 1;
	private float targetScale		= 1;
	
	private float lifetime = 0;
	private float duration;
	
	private bool hasRigidbody		= true;
	
	public virtual void Start()
	{
		
		if( textures.Length > 0 ) renderer.material.mainTexture = textures[ Random.Range(0, textures.Length) ];
		
		duration	= Random.Range( minDuration, maxDuration );
		
		hasRigidbody = (rigidbody != null);
		if( hasRigidbody ) rigidbody.velocity		= transform.right*Random.Range( minInitSpeed.x, maxInitSpeed.x ) + transform.up*Random.Range( minInitSpeed.y, maxInitSpeed.y );
		
		startScale	= Random.Range( minScale, maxScale );
		// With growKoef left at its default of 0, growing shrinks the particle toward nothing.
		targetScale	= startScale * growKoef;
		transform.localScale = new Vector3( startScale, startScale, startScale );
	}
	
	public virtual void Update()
	{
		if( !updateAtAnyCost )
		{
			Vector3 pos = Camera.main.WorldToViewportPoint( transform.position );
			// Viewport coordinates run from 0 to 1 across the screen, so this allows a margin of
			// 0.2 past each edge.
			if( pos.x < -0.2f || 1.2f < pos.x || pos.y < -0.2f || 1.2f < pos.y )
			{
				Destroy( gameObject );
				return;
			}
		}
		
		lifetime += Time.deltaTime;
		
		if( fadeOverTime )
		{
			// Linear fade; e.g. startAlpha 1, duration 1 s and 0.25 s lived gives 0.75.
			float newAlpha			= startAlpha*(1-lifetime / duration);
			
			// The color is read, changed and written back because Color is a struct.
			Color tempColor			= renderer.material.color;
			tempColor.a=newAlpha;
			renderer.material.color		= tempColor;
		}
		
		if( growOverTime )
		{
			transform.localScale		= Vector3.one * Mathf.Lerp( startScale, targetScale, lifetime / duration );
		}
		
		if( lifetime > duration ) Destroy( gameObject );
	}
	
	/// <summary>
	/// Passing false turns on the off-screen check in Update.
	/// </summary>
	public virtual void SetUpdateAtAnyCost( bool uaac )
	{
		updateAtAnyCost = uaac;
	}
}
