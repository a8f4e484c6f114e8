/*
 * Switches off a hierarchy that has gone off screen and turns it back on when any of its renderers
 * comes into view. Start gives every renderer object a HierarchyChildDeactivator, which reports
 * visibility changes to EvaluateVisibility. When none is visible, a deactivation is scheduled
 * after deactivationDelay. It goes ahead only if it is still the latest request and nothing has
 * become visible. Objects without renderers are deactivated outright, while renderer objects only
 * lose their components, so they can still report becoming visible.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
[AddComponentMenu("Hero/Hierarchy deactivator")]
public class HierarchyDeactivator : MonoBehaviour {

	[System.NonSerialized]
	public float deactivationDelay;
	
	[System.NonSerialized]
	public Vector2[] additionalPoints;
	
	[System.NonSerialized]
	[HideInInspector]
	public Renderer[] childRenderers;
	
	[System.NonSerialized]
	[HideInInspector]
	public HierarchyChildDeactivator[] childDeactivators;

	private bool hierarchyIsActive = true;

	private float lastDeactivationRequestTime;

	public HierarchyDeactivator () {
		hierarchyIsActive = true;
	}

	public virtual void Start () {
		foreach(Vector2 point in additionalPoints) {
			// Each extra point is an offset along the object's local right and up. The child
			// created there has a MeshRenderer, so the renderer search below finds it and includes
			// it in the visibility check.
			Vector3 tPoint = transform.position + transform.right * point.x + transform.up * point.y;
			GameObject emptyGO = new GameObject("HierarchyDeactivatorAdditionalPoint");
			emptyGO.AddComponent(typeof(MeshRenderer));
			emptyGO.transform.position = tPoint;
			emptyGO.transform.parent = transform;
		}
		
		childRenderers = GetComponentsInChildren<Renderer>();
		if(renderer == null) {
			// Without a renderer of its own, this object takes an extra last slot. For example, 3
			// child renderers give 4 slots, with index 3 on this object.
			childDeactivators = new HierarchyChildDeactivator[(childRenderers.Length) + 1];
			childDeactivators[childDeactivators.Length-1] = (HierarchyChildDeactivator)gameObject.AddComponent(typeof(HierarchyChildDeactivator));
			childDeactivators[childDeactivators.Length-1].SetParentDeactivator(this);
		}else {
			childDeactivators = new HierarchyChildDeactivator[childRenderers.Length];
		}
		for(int i = 0; i < childRenderers.Length; i++) {
			childDeactivators[i] = (HierarchyChildDeactivator)childRenderers[i].gameObject.AddComponent(typeof(HierarchyChildDeactivator));
			childDeactivators[i].SetParentDeactivator(this);
		}
	}

	public virtual void EvaluateVisibility (bool becameVisible) {
		if((!!(gameObject == null)) || (!gameObject.active)) {
			return ;
		}
		if(becameVisible) {
			// The hierarchy is already active, so there is nothing to do.
			if(!(!(hierarchyIsActive))) {
				return ;
			}
			ActivateHierarchy();
		} else {
			if(!(hierarchyIsActive)) {
				return ;
			}
			foreach(Renderer ren in childRenderers) {
				if((ren == null)) {
					continue ;
				}
				if((ren.isVisible)) {
					return ;
				}
			}
			// The time stamps the request so the coroutine can tell whether a newer request has
			// replaced it.
			lastDeactivationRequestTime = Time.time;
			StartCoroutine(DelayedDeactivationRequest(lastDeactivationRequestTime));
		}
	}

	public virtual void ActivateHierarchy () {
		gameObject.SetActiveRecursively(true);
		foreach(HierarchyChildDeactivator childDeactivator in childDeactivators) {
			if(childDeactivator == null) {
				continue ;
			}
			childDeactivator.ActivateComponents();
		}
		hierarchyIsActive = true;
	}

	public virtual void DeactivateHierarchy () {
		foreach(Transform child in GetComponentsInChildren<Transform>()) {
			// Renderer objects stay active so their visibility callbacks keep arriving.
			if((!(child.renderer)) && (child != transform)) {
				child.gameObject.active = false;
			}
		}
		foreach(HierarchyChildDeactivator childDeactivator in childDeactivators) {
			if(childDeactivator == null) {
				continue ;
			}
			childDeactivator.DeactivateComponents();
		}
		// Re-enabled in case this object's own child deactivator switched it off.
		enabled = true;
		hierarchyIsActive = false;
	}

	public virtual System.Collections.IEnumerator DelayedDeactivationRequest (float thisRequestTime) {
		yield return new WaitForSeconds(this.deactivationDelay);
		if(thisRequestTime != this.lastDeactivationRequestTime) {
			yield break;
		}
		if(!(this.hierarchyIsActive)) {
			yield break;
		}
		foreach(Renderer ren in this.childRenderers) {
			if((ren == null)) {
				continue ;
			}
			if((ren.isVisible)) {
				yield break;
			}
		}
		this.DeactivateHierarchy();
	}

	public virtual void OnDrawGizmos () {
		Vector2 tPoint = default(Vector2);
		Gizmos.color = new Color(1, 1, 1, 0.25F);
		foreach(Vector2 point in additionalPoints) {
			tPoint = (Vector2)(transform.position + transform.right * point.x + transform.up * point.y);
			Gizmos.DrawWireSphere(tPoint, 0.25F);
			Gizmos.DrawLine(transform.position, tPoint);
		}
		Vector2 tPoint2 = default(Vector2);
		foreach(Vector2 point in additionalPoints) {
			tPoint = (Vector2)(transform.position + transform.right * point.x + transform.up * point.y);
			foreach(Vector2 point2 in additionalPoints) {
				// Equal points are skipped, and every other pair is drawn in both directions.
				if((point == point2)) {
					continue ;
				}
				tPoint2 = (Vector2)(transform.position + transform.right * point2.x + transform.up * point2.y);
				Gizmos.DrawLine(tPoint, tPoint2);
			}
		}
	}
}
