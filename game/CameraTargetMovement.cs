using System;
using UnityEngine;

// The menu moves `player` between its screens; the main camera eases after it.
[Serializable]
public class CameraTargetMovement : MonoBehaviour
{
	public Transform player;

	public virtual void LateUpdate()
	{
		if (player == null || Camera.main == null) return;
		Transform cam = Camera.main.transform;
		Vector3 target = new Vector3(player.position.x, player.position.y, cam.position.z);
		cam.position = Vector3.Lerp(cam.position, target, Mathf.Min(1f, 3f * Time.deltaTime));
	}
}
