using System;
using UnityEngine;

// Tagged "Mine": a shockwave touching it makes it explode, and its explosion's shockwave sets
// off the mines near it.
[Serializable]
[AddComponentMenu("Hero/Mine")]
public class Mine : MonoBehaviour
{
	[DoNotSerialize]
	public GameObject explosion;
	
	private bool exploded;
	
	public virtual void Explode()
	{
		if (exploded)
			return;
		exploded = true;
		if (explosion != null)
			Instantiate(explosion, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
