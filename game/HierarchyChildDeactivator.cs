/*
 * Sits on each renderer object of a HierarchyDeactivator and forwards that object's visibility
 * changes to it. When told to, it switches the object's scripts, rigidbody and collider off and
 * back on.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HierarchyChildDeactivator : MonoBehaviour {

	[System.NonSerialized]
	[HideInInspector]
	public HierarchyDeactivator parentDeactivator;
	
	[System.NonSerialized]
	[HideInInspector]
	public GameObject gObject;
	
	private bool rbIsKinematic;
	
	// Scripts that were already off when the components were deactivated stay off on activation.
	private List<MonoBehaviour> offBeforeDeactivation = new List<MonoBehaviour>();
    
    public virtual void Start () {
        // Kept so that ActivateComponents restores the original kinematic setting rather than
        // false.
        if(rigidbody != null) rbIsKinematic = rigidbody.isKinematic;
        gObject = gameObject;
    }

    public virtual void OnDeserialized () {
        if(renderer != null && renderer.isVisible == false) OnBecameInvisible();
    }

    public virtual void SetParentDeactivator (HierarchyDeactivator pd) {
        parentDeactivator = pd;
        // An object that is already invisible would never get OnBecameInvisible, so the parent is
        // told now.
        if(renderer != null && renderer.isVisible == false) OnBecameInvisible();
    }

    public virtual void OnBecameVisible () {
        // Visibility callbacks that arrive before a parent is set are dropped.
        if(parentDeactivator == null) return;
        parentDeactivator.EvaluateVisibility(true);
    }

    public virtual void OnBecameInvisible () {
        if(parentDeactivator == null) return;
        parentDeactivator.EvaluateVisibility(false);
    }

    public virtual void ActivateComponents () {
        if(gObject == null) gObject = gameObject;
        foreach(MonoBehaviour mb in gObject.GetComponents<MonoBehaviour>()) if(!offBeforeDeactivation.Contains(mb)) mb.enabled = true;
        if(rigidbody != null) rigidbody.isKinematic = rbIsKinematic;
        if(collider != null) collider.enabled = true;
    }

    public virtual void DeactivateComponents () {
        if(gObject == null) gObject = gameObject;
        offBeforeDeactivation.Clear();
        foreach(MonoBehaviour mb in gObject.GetComponents<MonoBehaviour>()) {
            if(!mb.enabled) offBeforeDeactivation.Add(mb);
            mb.enabled = false;
        }
        if(rigidbody != null) rigidbody.isKinematic = true;
        if(collider != null) collider.enabled = false;
        // The loop above also disabled this script, so it is switched back on to keep the object
        // reporting visibility.
        enabled = true;
    }
}
