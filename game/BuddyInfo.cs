/*
 * Only holds two serialized flags, both true by default, and has no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class BuddyInfo : MonoBehaviour {
	[SerializeThis]
	public bool buddyportEnabled = true;
	[SerializeThis]
	public bool alwaysFollowPlayer = true;
}
