using UnityEngine;

[System.Serializable]
public class DelayedDestroy : MonoBehaviour
{
	// Seconds of game time from Start until the object is destroyed.
	public float delay;
	
	private float startTime;
	
	public virtual void Start()
	{
		startTime = Time.time;
	}
	
	public virtual void Update()
	{
		if( Time.time >= startTime + delay ) Destroy( gameObject );
	}
}
