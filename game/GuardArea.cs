using System;
using UnityEngine;

// The area that followers given it (FollowerController.SetGuardArea) stay in.
[Serializable]
[AddComponentMenu("Hero/Guard area")]
public class GuardArea : MonoBehaviour
{
	[DoNotSerialize]
	public float radius = 5;
}
