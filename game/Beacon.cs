/*
 * Calls ShrinkTentacle on any tentacle segment entering this trigger; other colliders are ignored.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Beacon")]
public class Beacon : MonoBehaviour
{
	public virtual void OnTriggerEnter( Collider other )
	{
		var segment = other.GetComponent( typeof(TentacleSegment) ) as TentacleSegment;
		
		if( segment != null ) segment.ShrinkTentacle();
	}
}
