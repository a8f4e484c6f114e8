/*
 * Plays a sprite-sheet animation by moving the main texture's offset and scale across a grid of
 * tiles, one tile per frame at the set rate, looping over all tiles.
 */
using UnityEngine;

[System.Serializable]
public class AnimatedTexture : MonoBehaviour
{
	[DoNotSerialize]
	public int uvAnimationTileX = 24;
	[DoNotSerialize]
	public int uvAnimationTileY = 1;
	[DoNotSerialize]
	public float framesPerSecond = 10.0f;
	
	public virtual void Update() {
		// Calculate index
		int index = (int)(Time.time * framesPerSecond);
		// Repeat when exhausting all frames
		index = index % (uvAnimationTileX * uvAnimationTileY);
	
		Vector2 offset = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		int u = index % uvAnimationTileX;
		int v = index / uvAnimationTileX;
	
		// Rows are counted from the top because texture V grows upward; e.g. with 2 rows, row 0
		// gets y offset 1 - 0.5 - 0 = 0.5.
		Vector2 uv = new Vector2(u*offset.x, 1-offset.y-v*offset.y);
	
		renderer.material.SetTextureOffset ("_MainTex", uv);
		renderer.material.SetTextureScale ("_MainTex", offset);
	}
}
