/*
 * Keeps GlobalUpdater's linear focuspoint registry in step with this component; OnDisable skips
 * unregistering while allLinearFocuspoints is null.
 */
using UnityEngine;

// Registered with GlobalUpdater while enabled.
[System.Serializable]
[AddComponentMenu("Hero/Focuspoint linear")]
public class Focuspoint_Linear : MonoBehaviour
{
	public virtual void OnEnable()
	{
		GlobalUpdater.RegisterLinearFocuspoint( this );
	}
	
	public virtual void OnDisable()
	{
		if( GlobalUpdater.allLinearFocuspoints != null ) GlobalUpdater.UnregisterLinearFocuspoint( this );
	}
}
