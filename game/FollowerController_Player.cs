/*
 * Runs every physics step rather than on a shared AI slot: the tunnel comes first, then the
 * directional input, which reads as zero while player controls are disabled.
 */
using System;
using UnityEngine;

// A follower the player steers with the directional input instead of its AI.
[Serializable]
[AddComponentMenu("Hero/Follower controller - player")]
public class FollowerController_Player : FollowerController
{
	public override void FixedUpdate()
	{
		if (movement == null)
			return;
		if (enteringTunnel && GlobalUpdater.enteringTunnel_transform != null)
		{
			state = FollowerState.scriptedMovement;
			movement.SetTargetPos(GlobalUpdater.enteringTunnel_transform.position, 1);
			return;
		}
		Vector2 input = GlobalUpdater.PlayerControlsEnabled() ? MySettings.GetNormalizedDirectionalInput() : Vector2.zero;
		if (input == Vector2.zero)
		{
			state = FollowerState.idle;
			movement.Stop();
		}
		else
		{
			state = FollowerState.unknown;
			// Aims three units ahead along the input; the input's magnitude, clamped to 1, sets
			// the speed.
			movement.SetTargetPos(myTransform.position + (Vector3)input.normalized * 3, Mathf.Clamp01(input.magnitude));
		}
	}
}
