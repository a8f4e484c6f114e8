/*
 * Holds one step of a scripted procedure: a type plus generic parameters (label, three numbers,
 * duration, sound, single target) and sub-objects for instantiation, starting procedures,
 * multi-target and movement actions. Execute records its start time and performs the step chosen
 * by eventType, either directly by changing GlobalUpdater flags, the camera, sounds, transforms
 * and followers, or by delegating to the matching sub-object. A caller polls Completed afterwards,
 * and only delay steps take time to finish. What eventValue, eventValue2, eventValue3, duration
 * and eventLabel mean differs from type to type.
 */
using UnityEngine;
using System.Collections;
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class C_ScriptedEvent {
	/// <summary>
	/// Serves as the sound group name for playSound and fadeSound, as the AMBIENT switch, and as
	/// the achievement name for unlockAchievement.
	/// </summary>
	[DoNotSerialize]
	public string eventLabel;
	[DoNotSerialize]
	public ScriptingEventType eventType;
	/// <summary>
	/// Read differently by each type: a selector for attacking, sound looping, relocate stopping
	/// and AI mode; an amount for rezoom, rescale, damage and the tunnel follower count; or a
	/// signed strength for shakeCamera.
	/// </summary>
	[DoNotSerialize]
	public float eventValue;
	/// <summary>
	/// eventValue2 and eventValue3 are read only by shakeHero, as its x and y shake radii.
	/// </summary>
	[DoNotSerialize]
	public float eventValue2;
	[DoNotSerialize]
	public float eventValue3;
	/// <summary>
	/// Seconds for delays, fades, rezoom, shakes and sound fades; rescale and loadNextLevel only
	/// test whether it is zero.
	/// </summary>
	[DoNotSerialize]
	public float duration;
	/// <summary>
	/// Each sub-object is read only by the types that delegate to it, and those branches call it
	/// directly, so it needs to be assigned for them.
	/// </summary>
	[DoNotSerialize]
	public C_InstantiateObjectEvent instantiateEventData;
	[DoNotSerialize]
	public C_StartScriptedProcedureEvent startScriptsEventData;
	/// <summary>
	/// Shared by the list-wide types; its targets list is also walked here directly by
	/// assignGuardAreaToFollowers, relocate and enterTunnel.
	/// </summary>
	[DoNotSerialize]
	public C_MultiTargetEvent multiTargetEventData;
	[DoNotSerialize]
	public C_AssignMovementEvent assignMovementEventData;
	[DoNotSerialize]
	public AudioClip sound;
	/// <summary>
	/// The one transform most single-object types act on; playSound uses it only as a position and
	/// enterTunnel as the tunnel point.
	/// </summary>
	[DoNotSerialize]
	public Transform singleTarget;
	/// <summary>
	/// Written at the start of every Execute and read only by Completed.
	/// </summary>
	private float executingStartTime;
	private bool completed;
	
	 /// <summary>
	 /// With these defaults the step is a delay of zero seconds, which Completed reports as done
	 /// right after Execute.
	 /// </summary>
	 public C_ScriptedEvent() {
		eventLabel = "-- event description";
		eventType = ScriptingEventType.delay;
	}
	
	/// <summary>
	/// procedureObj is read only by loadNextLevel and enterTunnel, for distance checks and as a
	/// tunnel transform.
	/// </summary>
	public virtual void  Execute(ScriptedProcedure procedureObj) {
		// Completed uses this start time; only delay events take time to finish.
		executingStartTime = Time.time;
		GameObject targetObject = null;
		// Locals reused by several cases; targetObject also serves as the loop variable for the
		// sound-name searches.
		GuardArea guardArea = null;
		FollowerController fc = null;
		switch (eventType) {
		case ScriptingEventType.fadeIn: {
			// The fade-in lasts 0.1 s longer than requested.
			CameraFade.StartAlphaFade(Color.black, true, duration + 0.1f);
			break;
		}
		case ScriptingEventType.fadeOut: {
			CameraFade.StartAlphaFade(Color.black, false, duration);
			break;
		}
		case ScriptingEventType.instantiateObject: {
			instantiateEventData.Execute();
			break;
		}
		case ScriptingEventType.startScriptedProcedure: {
			startScriptsEventData.Execute();
			break;
		}
		case ScriptingEventType.assignMovement: {
			assignMovementEventData.Execute();
			break;
		}
		case ScriptingEventType.activateAll: {
			// Passes eventType on, so one call on the same sub-object serves every list-wide type.
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.deactivateAll: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.activateFollowers: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.deactivateFollowers: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.disableAllColliders: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.openGates: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.closeGates: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.enableAttacking: {
			// eventValue 1 affects only followers, 2 only antifollowers, any other value both.
			if (eventValue != 2) {
				GlobalUpdater.instance.followersAttackingEnabled = true;
			}
			if (eventValue != 1) {
				GlobalUpdater.instance.antifollowersAttackingEnabled = true;
			}
			break;
		}
		case ScriptingEventType.disableAttacking: {
			// Uses the same eventValue choice as enableAttacking: 1 disables only followers, 2
			// only antifollowers.
			if (eventValue != 2) {
				GlobalUpdater.instance.followersAttackingEnabled = false;
			}
			if (eventValue != 1) {
				GlobalUpdater.instance.antifollowersAttackingEnabled = false;
			}
			break;
		}
		case ScriptingEventType.enableControls: {
			GlobalUpdater.instance.playerControlsEnabled = true;
			break;
		}
		case ScriptingEventType.disableControls: {
			GlobalUpdater.instance.playerControlsEnabled = false;
			break;
		}
		case ScriptingEventType.fixCamera: {
			GlobalUpdater.instance.cameraFixed = true;
			break;
		}
		case ScriptingEventType.freeCamera: {
			GlobalUpdater.instance.cameraFixed = false;
			break;
		}
		case ScriptingEventType.cutsceneOn: {
			// cutsceneOn clears all four flags and cutsceneOff sets all four to true, so
			// individual settings made before a cutscene are not restored afterwards.
			GlobalUpdater.instance.followersAttackingEnabled = false;
			GlobalUpdater.instance.antifollowersAttackingEnabled = false;
			GlobalUpdater.instance.playerControlsEnabled = false;
			GlobalUpdater.instance.cameraFixed = false;
			break;
		}
		case ScriptingEventType.cutsceneOff: {
			GlobalUpdater.instance.followersAttackingEnabled = true;
			GlobalUpdater.instance.antifollowersAttackingEnabled = true;
			GlobalUpdater.instance.playerControlsEnabled = true;
			GlobalUpdater.instance.cameraFixed = true;
			break;
		}
		case ScriptingEventType.rezoom: {
			// eventValue is in percent: 50 becomes 0.5, applied over duration seconds.
			CameraMovement.SetBonusCamHeight(eventValue / 100f, duration);
			break;
		}
		case ScriptingEventType.playSound: {
			// With no clip the whole Execute ends here, before any sound object is made.
			if (sound == null) {
				return;
			}
			// A label of AMBIENT replaces the music: the ambient controller is given the new clip
			// and faded, and earlier procedure ambients are faded over 3 s.
			if (eventLabel.ToUpper() == "AMBIENT") {
				// Trailer builds skip ambient changes entirely, again returning before the sound
				// object is created.
				if (GlobalUpdater.trailerBuild) return;
				SoundTrigger.battleMusicPlaying = false;
				AmbientSoundController ambientController = (AmbientSoundController)UnityEngine.Object.FindObjectOfType(typeof(AmbientSoundController));
				if (ambientController != null) {
					// The new clip is stored on the controller before its own FadeSound, if
					// present, is told to fade out.
					ambientController.actualAmbient = sound;
					FadeSound fs = (FadeSound)ambientController.GetComponent(typeof(FadeSound));
					if (fs != null) {
						fs.FadeOut();
					}
				}
				// Earlier AMBIENT sound objects are handled before the new one is made, so the new
				// object, which takes the same name, is not faded.
				targetObject = GameObject.Find("Zzz_sound_fromProcedure_AMBIENT");
				while (targetObject != null) {
					FadeSound fs = (FadeSound)targetObject.AddComponent(typeof(FadeSound));
					fs.duration = 3;
					// Renaming is required so the next Find returns a different object; otherwise
					// this loop would never end.
					targetObject.name = "Zzz_sound_fromProcedure_AMBIENT_fading";
					targetObject = GameObject.Find("Zzz_sound_fromProcedure_AMBIENT");
				}
			}
			// Sound objects are named after the label so fadeSound can find them later.
			GameObject sg = new GameObject("Zzz_sound_fromProcedure_" + eventLabel.ToUpper());
			// Placed at singleTarget, or at the world origin when there is none.
			sg.transform.position = singleTarget != null ? singleTarget.position : Vector3.zero;
			AudioSource audioSource = (AudioSource)sg.AddComponent(typeof(AudioSource));
			// eventValue 0 plays once and the object is destroyed one second after the clip ends,
			// e.g. a 4 s clip lives 5 s; any other value loops until faded.
			if (eventValue == 0) {
				DelayedDestroy delayedDestroy = (DelayedDestroy)sg.AddComponent(typeof(DelayedDestroy));
				delayedDestroy.delay = sound.length + 1;
			}
			audioSource.loop = eventValue == 0 ? false : true;
			audioSource.clip = sound;
			audioSource.Play();
			break;
		}
		case ScriptingEventType.assignGuardAreaToFollowers: {
			// singleTarget is dereferenced here without a null test.
			guardArea = (GuardArea)singleTarget.GetComponent(typeof(GuardArea));
			if (guardArea != null) {
				// Entries of the multi-target list are walked with nulls skipped; every
				// FollowerController under each target then receives singleTarget's guard area.
				IEnumerator targetEnumerator = multiTargetEventData.targets.GetEnumerator();
				object current = null;
				while (targetEnumerator.MoveNext()) {
					current = targetEnumerator.Current;
					// Items that are not already GameObjects are converted by the Boo runtime
					// before the cast.
					if (!(current is GameObject)) current = RuntimeServices.Coerce(current, typeof(GameObject));
					targetObject = (GameObject)current;
					if (targetObject == null) {
						continue;
					}
					IEnumerator followerEnumerator = targetObject.GetComponentsInChildren<FollowerController>().GetEnumerator();
					object followerItem = null;
					while (followerEnumerator.MoveNext()) {
						followerItem = followerEnumerator.Current;
						if (!(followerItem is FollowerController)) followerItem = RuntimeServices.Coerce(followerItem, typeof(FollowerController));
						fc = (FollowerController)followerItem;
						fc.SetGuardArea(guardArea);
					}
				}
			}
			break;
		}
		case ScriptingEventType.destroyAll: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.rescale: {
			if (singleTarget != null) {
				// A nonzero duration adds eventValue to each axis (scale 1 with 0.5 gives 1.5);
				// zero sets a uniform scale of eventValue.
				singleTarget.localScale = duration != 0 ? singleTarget.localScale + Vector3.one * eventValue : (Vector3.one * eventValue);
			}
			break;
		}
		case ScriptingEventType.relocate: {
			IEnumerator targetEnumerator = multiTargetEventData.targets.GetEnumerator();
			object current = null;
			while (targetEnumerator.MoveNext()) {
				current = targetEnumerator.Current;
				if (!(current is GameObject)) current = RuntimeServices.Coerce(current, typeof(GameObject));
				targetObject = (GameObject)current;
				if (targetObject == null) {
					continue;
				}
				// Only x and y are copied; z stays as it was.
				if (singleTarget != null) {
					// x and y are written through separate position copies, because a Transform's
					// position is a struct property that cannot be changed in place.
					float targetX = singleTarget.position.x;
					Vector3 positionX = targetObject.transform.position;
					positionX.x = targetX;
					targetObject.transform.position = positionX;
					float targetY = singleTarget.position.y;
					Vector3 positionY = targetObject.transform.position;
					positionY.y = targetY;
					targetObject.transform.position = positionY;
				}
				// eventValue 0 also stops a non-kinematic body so it does not keep its old
				// velocity.
				if (eventValue == 0 && targetObject.rigidbody != null && !targetObject.rigidbody.isKinematic) {
					targetObject.rigidbody.velocity = Vector3.zero;
				}
			}
			break;
		}
		case ScriptingEventType.loadNextLevel: {
			// Set first, so it takes effect even when no guard area is given.
			GlobalUpdater.enteringTunnel_nextLevel = true;
			// Follower splitting happens only when singleTarget carries a GuardArea; otherwise the
			// code goes straight to the saves and the GUI call.
			if (singleTarget != null && (GuardArea)singleTarget.GetComponent(typeof(GuardArea)) != null) {
				int followerCount = 0;
				guardArea = (GuardArea)singleTarget.GetComponent(typeof(GuardArea));
				// In this path the procedure object, not singleTarget, becomes the tunnel
				// transform.
				GlobalUpdater.enteringTunnel_transform = procedureObj.transform;
				// Walks GlobalUpdater.activeFollowers through the UnityScript runtime enumerator,
				// coercing each item to Transform.
				IEnumerator followerEnumerator = UnityRuntimeServices.GetEnumerator(GlobalUpdater.activeFollowers);
				while (followerEnumerator.MoveNext()) {
					Transform followerTransform = (Transform)RuntimeServices.Coerce(followerEnumerator.Current, typeof(Transform));
					targetObject = followerTransform.gameObject;
					UnityRuntimeServices.Update(followerEnumerator, followerTransform);
					fc = (FollowerController)targetObject.GetComponent(typeof(FollowerController));
					// With eventValue 2 and four active followers, counts 1 and 2 enter the tunnel
					// and counts 3 and 4 guard the area; eventValue 0 sends none in.
					followerCount++;
					// The first eventValue active followers enter the tunnel; the rest stop
					// following scripts and guard the area instead.
					if (followerCount <= eventValue) {
						if (fc != null) {
							fc.enteringTunnel = true;
						}
					}
					else {
						((ScriptedMovementController)targetObject.GetComponent(typeof(ScriptedMovementController))).preferedBehavior = PreferedBehavior.ignoreEverything;
						if (fc != null) {
							fc.SetGuardArea(guardArea);
						}
					}
				}
			}
			// On Windows, only active followers that have a FollowerController are counted before
			// the total is stored.
			if (MySettings.targetPlatform == TargetPlatform.Win) {
				int savedFollowers = 0;
				IEnumerator activeEnumerator = UnityRuntimeServices.GetEnumerator(GlobalUpdater.activeFollowers);
				while (activeEnumerator.MoveNext()) {
					Transform activeTransform = (Transform)RuntimeServices.Coerce(activeEnumerator.Current, typeof(Transform));
					targetObject = activeTransform.gameObject;
					UnityRuntimeServices.Update(activeEnumerator, activeTransform);
					fc = (FollowerController)targetObject.GetComponent(typeof(FollowerController));
					if (fc != null) {
						// Counts followers within 20 units of the procedure object as saved for
						// this level.
						if ((targetObject.transform.position - procedureObj.transform.position).magnitude <= 20) {
							savedFollowers++;
						}
					}
				}
				// Keyed by the loaded level's build index.
				PersistenceManager.SetSavedFollowersInLevel_buildID(savedFollowers, Application.loadedLevel);
			}
			// Records a death-free run only when no death happened in this level.
			if (MySettings.targetPlatform == TargetPlatform.Win && !PersistenceManager.AlreadyDiedInActualLevel()) {
				PersistenceManager.SetLevelWithoutDeath_buildID(Application.loadedLevel);
			}
			// Only the GUIController starts the level change; with none in the scene, just the
			// flags and saves above take effect.
			GUIController guiController = (GUIController)UnityEngine.Object.FindObjectOfType(typeof(GUIController));
			if (guiController != null) {
				// A nonzero duration is passed to the GUI as true.
				guiController.LoadNextLevel(duration == 0 ? false : true);
			}
			break;
		}
		case ScriptingEventType.enableGravity: {
			// Only singleTarget's own rigidbody changes; enableGravityInWholeHierarchy also covers
			// children.
			if (singleTarget.rigidbody != null) {
				singleTarget.rigidbody.useGravity = true;
			}
			break;
		}
		case ScriptingEventType.disableGravity: {
			if (singleTarget.rigidbody != null) {
				singleTarget.rigidbody.useGravity = false;
			}
			break;
		}
		case ScriptingEventType.fadeSound: {
			targetObject = GameObject.Find("Zzz_sound_fromProcedure_" + eventLabel);
			while (targetObject != null) {
				FadeSound fs = (FadeSound)targetObject.AddComponent(typeof(FadeSound));
				// Every matching sound object gets its own FadeSound with this event's duration.
				fs.duration = duration;
				// The appended suffix keeps Find from returning the same object again; eventLabel
				// is used as written, so it must match the upper-cased name that playSound made.
				targetObject.name = targetObject.name + "_fading";
				targetObject = GameObject.Find("Zzz_sound_fromProcedure_" + eventLabel);
			}
			break;
		}
		case ScriptingEventType.addHeroCell: {
			// Both hero-cell types act only when singleTarget carries DynamicHeroCells; otherwise
			// they do nothing.
			if (singleTarget != null && (DynamicHeroCells)singleTarget.GetComponent(typeof(DynamicHeroCells)) != null) {
				((DynamicHeroCells)singleTarget.GetComponent(typeof(DynamicHeroCells))).AddNextCell();
			}
			break;
		}
		case ScriptingEventType.removeHeroCell: {
			if (singleTarget != null && (DynamicHeroCells)singleTarget.GetComponent(typeof(DynamicHeroCells)) != null) {
				((DynamicHeroCells)singleTarget.GetComponent(typeof(DynamicHeroCells))).RemoveLastCell();
			}
			break;
		}
		case ScriptingEventType.shakeCamera: {
			// The sign of eventValue chooses a flag; its absolute value is the strength, e.g. -3
			// gives strength 3 with the flag set.
			CameraMovement.Vibrate(Mathf.Abs(eventValue), duration, eventValue < 0 ? true : false);
			break;
		}
		case ScriptingEventType.shakeHero: {
			// The four numbers become HeroMovement's shake settings: duration, speed, and x and y
			// radius.
			HeroMovement hm = (HeroMovement)singleTarget.GetComponent(typeof(HeroMovement));
			if (hm != null) {
				hm.shakeDuration = duration;
				hm.shakeSpeed = eventValue;
				hm.shakeRadiusX = eventValue2;
				hm.shakeRadiusY = eventValue3;
			}
			break;
		}
		case ScriptingEventType.enableEmissions: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.disableEmissions: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.changeAIMode: {
			if (singleTarget != null) {
				HeroController hc = (HeroController)singleTarget.GetComponent(typeof(HeroController));
				if (hc != null) {
					// 0 to 6 select the modes below in order; any other value, including
					// fractions, gives none.
					float aiModeValue = eventValue;
					if (aiModeValue == 0) {
						hc.aiMode = AIMode.none;
					}
					else if (aiModeValue == 1) {
						hc.aiMode = AIMode.hostile;
					}
					else if (aiModeValue == 2) {
						hc.aiMode = AIMode.follow;
					}
					else if (aiModeValue == 3) {
						hc.aiMode = AIMode.heal;
					}
					else if (aiModeValue == 4) {
						hc.aiMode = AIMode.followAndHeal;
					}
					else if (aiModeValue == 5) {
						hc.aiMode = AIMode.hostileAndHeal;
					}
					else if (aiModeValue == 6) {
						hc.aiMode = AIMode.agressiveFollow;
					}
					else {
						hc.aiMode = AIMode.none;
					}
				}
			}
			break;
		}
		case ScriptingEventType.enableGravityInWholeHierarchy: {
			if (singleTarget != null) {
				int i = 0;
				// The array includes singleTarget's own Rigidbody as well as those of its
				// descendants.
				Rigidbody[] bodies = singleTarget.GetComponentsInChildren<Rigidbody>();
				for (int bodies_End = bodies.Length; i < bodies_End; i++) {
					bodies[i].useGravity = true;
				}
			}
			break;
		}
		case ScriptingEventType.applyDamage: {
			if (singleTarget != null) {
				HealthController hc = (HealthController)singleTarget.GetComponent(typeof(HealthController));
				if (hc != null) {
					// eventValue is the damage passed in, with singleTarget itself given as the
					// second argument.
					hc.ApplyDamage(eventValue, singleTarget, 0);
				}
			}
			break;
		}
		case ScriptingEventType.playExternalSound: {
			if (singleTarget != null) {
				Scripting_ExternalSound externalSound = (Scripting_ExternalSound)singleTarget.GetComponent(typeof(Scripting_ExternalSound));
				if (externalSound != null) {
					externalSound.PlayRandomSound();
				}
			}
			break;
		}
		case ScriptingEventType.loadCheckpoint: {
			// Reads none of this event's fields.
			GlobalUpdater.Load();
			break;
		}
		case ScriptingEventType.shrinkTentacles: {
			multiTargetEventData.Execute(eventType);
			break;
		}
		case ScriptingEventType.enableBuddyBehavior: {
			int i = 0;
			// FindObjectsOfType returns only active objects, so inactive buddies keep their flags.
			BuddyInfo[] buddies = (BuddyInfo[])UnityEngine.Object.FindObjectsOfType(typeof(BuddyInfo));
			for (int buddies_End = buddies.Length; i < buddies_End; i++) {
				buddies[i].buddyportEnabled = true;
				buddies[i].alwaysFollowPlayer = true;
			}
			break;
		}
		case ScriptingEventType.disableBuddyBehavior: {
			int i = 0;
			BuddyInfo[] buddies = (BuddyInfo[])UnityEngine.Object.FindObjectsOfType(typeof(BuddyInfo));
			for (int buddies_End = buddies.Length; i < buddies_End; i++) {
				buddies[i].buddyportEnabled = false;
				buddies[i].alwaysFollowPlayer = false;
			}
			break;
		}
		case ScriptingEventType.executeExternalEvent: {
			if (singleTarget != null && (AbstractExternalEvent)singleTarget.GetComponent(typeof(AbstractExternalEvent)) != null) {
				((AbstractExternalEvent)singleTarget.GetComponent(typeof(AbstractExternalEvent))).Execute();
			}
			break;
		}
		case ScriptingEventType.enterTunnel: {
			// Sets the next-level flag to false, the opposite of loadNextLevel.
			GlobalUpdater.enteringTunnel_nextLevel = false;
			IEnumerator targetEnumerator = multiTargetEventData.targets.GetEnumerator();
			object current = null;
			while (targetEnumerator.MoveNext()) {
				current = targetEnumerator.Current;
				if (!(current is GameObject)) current = RuntimeServices.Coerce(current, typeof(GameObject));
				targetObject = (GameObject)current;
				if (targetObject == null) {
					continue;
				}
				// Each target is searched three times: followers enter only within range, while
				// every HeroController and FollowerController_Player below it enters regardless of
				// distance.
				IEnumerator followerEnumerator = targetObject.GetComponentsInChildren(typeof(FollowerController)).GetEnumerator();
				object followerItem = null;
				while (followerEnumerator.MoveNext()) {
					followerItem = followerEnumerator.Current;
					if (!(followerItem is FollowerController)) followerItem = RuntimeServices.Coerce(followerItem, typeof(FollowerController));
					fc = (FollowerController)followerItem;
					// A squared distance of 25 means followers within 5 units of the procedure
					// object enter the tunnel.
					if ((fc.transform.position - procedureObj.transform.position).sqrMagnitude <= 25) {
						fc.enteringTunnel = true;
					}
				}
				IEnumerator heroEnumerator = targetObject.GetComponentsInChildren(typeof(HeroController)).GetEnumerator();
				object heroItem = null;
				while (heroEnumerator.MoveNext()) {
					heroItem = heroEnumerator.Current;
					if (!(heroItem is HeroController)) heroItem = RuntimeServices.Coerce(heroItem, typeof(HeroController));
					HeroController hc = (HeroController)heroItem;
					hc.enteringTunnel = true;
				}
				int i = 0;
				Component[] players = targetObject.GetComponentsInChildren(typeof(FollowerController_Player));
				for (int players_End = players.Length; i < players_End; i++) {
					((FollowerController_Player)players[i]).enteringTunnel = true;
				}
			}
			// The tunnel point defaults to the procedure object when there is no singleTarget.
			GlobalUpdater.enteringTunnel_transform = singleTarget != null ? singleTarget : procedureObj.transform;
			break;
		}
		case ScriptingEventType.unlockAchievement: {
			if (MySettings.targetPlatform == TargetPlatform.Win) {
				// Only on Windows; eventLabel is the achievement name.
				Steamworks.UnlockAchievement(eventLabel);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// For a delay of 2 s started at time 10 this returns false until Time.time reaches 12; before
	/// any Execute the start time is 0.
	/// </summary>
	public virtual bool Completed() {
		// Events other than delay are done as soon as they run; a delay is done once duration
		// seconds have passed.
		return eventType != ScriptingEventType.delay || executingStartTime + duration <= Time.time ? true : false;
	}
}
