/*
 * Keeps GlobalUpdater's focuspoint registry in step with this component, skipping removal while
 * that registry is null.
 */
using UnityEngine;

// Registered with GlobalUpdater while enabled.
[System.Serializable]
[AddComponentMenu("Hero/Focuspoint")]
public class Focuspoint : MonoBehaviour
{
	public virtual void OnEnable()
	{
		GlobalUpdater.RegisterFocuspoint( this );
	}
	
	public virtual void OnDisable()
	{
		if( GlobalUpdater.allFocuspoints != null ) GlobalUpdater.UnregisterFocuspoint( this );
	}
}
