/*
 * Puts the rigidbody's center of mass at the object's own pivot on start.
 */
using UnityEngine;

[System.Serializable]
public class AlignCenterOfMassToPivot : MonoBehaviour
{
	public virtual void Start()
	{
		rigidbody.centerOfMass = Vector3.zero;
	}
}
