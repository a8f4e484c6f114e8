/*
 * Base component with an empty virtual Execute for subclasses to override.
 */
using UnityEngine;

[System.Serializable]
public class AbstractExternalEvent : MonoBehaviour {
	public AbstractExternalEvent() {
	}

	public virtual void  Execute() {
	}

}
