/*
 * Moves a set of door transforms between a closed and an open pose. Start records each door's
 * scene pose and derives the other pose by applying a per-door offset, and SetState later hands
 * the two poses to each door's TransformChangeOverTime component in the order that matches the
 * requested direction. The closed flag is kept in a serialized field, and OnDeserialized uses it
 * to snap doors straight to the restored pose. A small pair of helper classes holds the offsets
 * and the durations.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Position, Euler rotation and scale as plain vectors; used both as a relative offset and as an
/// absolute local pose.
/// </summary>
[Serializable]
public class C_SimpleTransform
{
    [DoNotSerialize]
	public Vector3 position;
    [DoNotSerialize]
	public Vector3 rotation;
    [DoNotSerialize]
	public Vector3 scale;
    
    /// <summary>
    /// The default offset shifts a door 2 units along its local -x, turns it -15 degrees about y
    /// and halves its x scale.
    /// </summary>
    public C_SimpleTransform()
    {
        position = new Vector3(-2, 0, 0);
        rotation = new Vector3(0, -15, 0);
        scale = new Vector3(0.5f, 1, 1);
    }
}

/// <summary>
/// Per-door animation settings: how long the move takes, an optional different duration for the
/// return move, easing, and the offset to the other pose.
/// </summary>
[Serializable]
public class C_TransformChangeOverTime
{
    [DoNotSerialize]
    public float transformDuration;
    [DoNotSerialize]
    public float secondaryDuration;
    [DoNotSerialize]
    [SerializeThis]
    public bool easing;
    [DoNotSerialize]
    public C_SimpleTransform targetTransform;
    
    public C_TransformChangeOverTime()
    {
        transformDuration = 3;
        targetTransform = new C_SimpleTransform();
    }
}

[Serializable]
[AddComponentMenu("Hero/Gate opener")]
public class GateOpener : MonoBehaviour
{
	[DoNotSerialize]
	public Transform[] doors;
	
	[DoNotSerialize]
	public C_TransformChangeOverTime[] doorsTransformChange;
	
	[DoNotSerialize]
	public bool closedByDefault;
	
	/// <summary>
	/// Pose that matches the closedByDefault state, in parent-local space; filled in Start.
	/// </summary>
	private C_SimpleTransform[] defaultSimpleTransforms;
	
	/// <summary>
	/// Pose for the opposite state, in parent-local space; filled in Start.
	/// </summary>
	private C_SimpleTransform[] targetSimpleTransforms;
	
	/// <summary>
	/// Current state; saved with the level so it can be restored in OnDeserialized.
	/// </summary>
	[SerializeThis]
	private bool actuallyClosed;
	
	public GateOpener()
	{
		closedByDefault = true;
		actuallyClosed = closedByDefault;
	}
	
	public virtual void Start()
	{
		// The pose arrays are built before the deserialization check below, so OnDeserialized can
		// read targetSimpleTransforms.
		defaultSimpleTransforms = new C_SimpleTransform[doors.Length];
		targetSimpleTransforms = new C_SimpleTransform[doors.Length];
		int i = 0;
		C_SimpleTransform offset = default(C_SimpleTransform);
		if (closedByDefault)
		{
			for (i = 0; i < doors.Length; i++)
			{
				// Clamping lets doors share settings: with 3 doors and 1 entry, Clamp(2, 0, 0) =
				// 0, so every door uses entry 0.
				offset = doorsTransformChange[Mathf.Clamp(i, 0, doorsTransformChange.Length - 1)].targetTransform;
				defaultSimpleTransforms[i] = new C_SimpleTransform();
				defaultSimpleTransforms[i].position = doors[i].localPosition;
				defaultSimpleTransforms[i].rotation = doors[i].localEulerAngles;
				defaultSimpleTransforms[i].scale = doors[i].localScale;
				targetSimpleTransforms[i] = new C_SimpleTransform();
				if (doors[i].parent != null)
				{
					// The offset is turned into world space along the door's own axes (rotation
					// only), added to its world position, then converted back into the parent's
					// local space so it can be assigned to localPosition.
					targetSimpleTransforms[i].position = doors[i].parent.InverseTransformPoint(doors[i].position + doors[i].TransformDirection(offset.position));
				}
				else
				{
					// Without a parent, world space is the local space, so the world point is used
					// as is.
					targetSimpleTransforms[i].position = doors[i].position + doors[i].TransformDirection(offset.position);
				}
				targetSimpleTransforms[i].rotation = doors[i].localEulerAngles + offset.rotation;
				// Scale is multiplied per axis, e.g. local scale (2, 1, 1) with offset scale (0.5,
				// 1, 1) gives (1, 1, 1).
				targetSimpleTransforms[i].scale = new Vector3(doors[i].localScale.x * offset.scale.x, doors[i].localScale.y * offset.scale.y, doors[i].localScale.z * offset.scale.z);
			}
		}
		else
		{
			// With the door placed open in the scene, the offset pose becomes the default (closed)
			// pose and the scene pose becomes the target.
			for (i = 0; i < doors.Length; i++)
			{
				offset = doorsTransformChange[Mathf.Clamp(i, 0, doorsTransformChange.Length - 1)].targetTransform;
				defaultSimpleTransforms[i] = new C_SimpleTransform();
				if (doors[i].parent != null)
				{
					defaultSimpleTransforms[i].position = doors[i].parent.InverseTransformPoint(doors[i].position + doors[i].TransformDirection(offset.position));
				}
				else
				{
					defaultSimpleTransforms[i].position = doors[i].position + doors[i].TransformDirection(offset.position);
				}
				defaultSimpleTransforms[i].rotation = doors[i].localEulerAngles + offset.rotation;
				defaultSimpleTransforms[i].scale = new Vector3(doors[i].localScale.x * offset.scale.x, doors[i].localScale.y * offset.scale.y, doors[i].localScale.z * offset.scale.z);
				targetSimpleTransforms[i] = new C_SimpleTransform();
				targetSimpleTransforms[i].position = doors[i].localPosition;
				targetSimpleTransforms[i].rotation = doors[i].localEulerAngles;
				targetSimpleTransforms[i].scale = doors[i].localScale;
			}
		}
		// When a saved level is being loaded, the doors are not reset here; OnDeserialized
		// restores them from the saved state.
		if (LevelSerializer.IsDeserializing)
		{
			return;
		}
		actuallyClosed = closedByDefault;
		C_SimpleTransform t = null;
		// Only the open-by-default case moves the doors at start, placing them on the offset pose
		// computed above; when closed by default the scene pose already is the default.
		if (!actuallyClosed)
		{
			for (i = 0; i < doors.Length; i++)
			{
				t = defaultSimpleTransforms[i];
				doors[i].localPosition = t.position;
				doors[i].localEulerAngles = t.rotation;
				doors[i].localScale = t.scale;
			}
		}
	}
	
	public virtual void OnDeserialized()
	{
		if (gameObject.name == "asdf")
		{
			Debug.Log(RuntimeServices.op_Addition("asdf - ", actuallyClosed));
		}
		int i = 0;
		C_SimpleTransform t = null;
		// Doors sit on the default pose unless the saved state differs from closedByDefault, in
		// which case they jump to the target pose without animation.
		if (actuallyClosed != closedByDefault)
		{
			for (i = 0; i < doors.Length; i++)
			{
				t = targetSimpleTransforms[i];
				doors[i].localPosition = t.position;
				doors[i].localEulerAngles = t.rotation;
				doors[i].localScale = t.scale;
			}
		}
	}
	
	public virtual void Open()
	{
		SetState(false);
	}
	
	public virtual void Close()
	{
		SetState(true);
	}
	
	public virtual void SetState(bool closed)
	{
		// Asking for the current state does nothing, so repeated Open or Close calls do not
		// restart the animation.
		if (actuallyClosed == closed)
		{
			return;
		}
		actuallyClosed = closed;
		int i = 0;
		TransformChangeOverTime changer = null;
		C_TransformChangeOverTime change = null;
		// Leaving the default state animates default to target; returning runs target to default
		// and uses secondaryDuration instead when it is above zero.
		if (closedByDefault != closed)
		{
			for (i = 0; i < doors.Length; i++)
			{
				if (doors[i] == null)
				{
					continue;
				}
				// Each door is expected to carry a TransformChangeOverTime component that performs
				// the actual movement.
				changer = (TransformChangeOverTime)doors[i].gameObject.GetComponent(typeof(TransformChangeOverTime));
				change = doorsTransformChange[Mathf.Clamp(i, 0, doorsTransformChange.Length - 1)];
				changer.SetProperties(change.transformDuration, change.easing, defaultSimpleTransforms[i], targetSimpleTransforms[i]);
			}
		}
		else
		{
			for (i = 0; i < doors.Length; i++)
			{
				if (doors[i] == null)
				{
					continue;
				}
				changer = (TransformChangeOverTime)doors[i].gameObject.GetComponent(typeof(TransformChangeOverTime));
				change = doorsTransformChange[Mathf.Clamp(i, 0, doorsTransformChange.Length - 1)];
				if (change.secondaryDuration > 0)
				{
					changer.SetProperties(change.secondaryDuration, change.easing, targetSimpleTransforms[i], defaultSimpleTransforms[i]);
				}
				else
				{
					changer.SetProperties(change.transformDuration, change.easing, targetSimpleTransforms[i], defaultSimpleTransforms[i]);
				}
			}
		}
	}
	
	public virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 1, 1, 0.6f);
		for (int i = 0; i < doors.Length; i++)
		{
			C_SimpleTransform t = doorsTransformChange[Mathf.Clamp(i, 0, doorsTransformChange.Length - 1)].targetTransform;
			// Draws the offset along the door's right, up and forward axes, the same direction
			// TransformDirection gives, from the door to where the offset position ends.
			Gizmos.DrawLine(doors[i].position, doors[i].position + doors[i].right * t.position.x + doors[i].up * t.position.y + doors[i].forward * t.position.z);
			// Small sphere marks the door's current position; the larger one marks the offset end
			// point.
			Gizmos.DrawWireSphere(doors[i].position, 0.15f);
			Gizmos.DrawWireSphere(doors[i].position + doors[i].right * t.position.x + doors[i].up * t.position.y + doors[i].forward * t.position.z, 0.4f);
		}
	}

    public virtual void Main()
    {
    }

}
