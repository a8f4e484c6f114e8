/*
 * A trigger zone that tells any hero controller inside it that it is in semi foam on each physics
 * step it stays, and that it left the foam when it exits.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Hero/Antifollowers boundary")]
public class AntifollowersBoundary : MonoBehaviour
{
	public virtual void OnTriggerStay( Collider other )
	{
		var heroController = other.GetComponent( typeof(HeroController) ) as HeroController;
		if( heroController != null ) heroController.InSemiFoam();
	}
	
	public virtual void OnTriggerExit( Collider other )
	{
		var heroController = other.GetComponent( typeof(HeroController) ) as HeroController;
		if( heroController != null ) heroController.LeftFoam();
	}
}
