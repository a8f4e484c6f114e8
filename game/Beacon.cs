using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Beacon")]
public class @Beacon : MonoBehaviour
{
	public virtual void OnTriggerEnter( Collider other )
	{
		var ts = other.GetComponent( typeof(TentacleSegment) ) as TentacleSegment;
		
		if( ts != null ) ts.ShrinkTentacle();
	}
}
