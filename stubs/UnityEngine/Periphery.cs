// Stand-in for the engine (UnityEngine): the calls the frame loop makes into the physics,
// rendering, audio, GUI and input parts of the stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Periphery
	{
		// Overlapping collider pairs of the last step (trigger and collision).
		static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();
		static HashSet<AudioSource> sources = new HashSet<AudioSource>();
		internal static Vector2 guiDownPos = new Vector2(-1e9f, -1e9f); // GUI position of the last mouse down

		// One physics step: moves bodies, holds and breaks joints, sends trigger / collision messages.
		public static void Simulate(float dt)
		{
			if (dt <= 0f) return;
			var bodies = (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody));
			var predicted = new Dictionary<Rigidbody, Vector3>();
			foreach (var rb in bodies)
			{
				if (rb.isKinematic) { rb.accel = rb.deltaV = rb.angAccel = rb.deltaW = Vector3.zero; continue; }
				var v = rb.velocity + rb.accel * dt + rb.deltaV;
				if (rb.useGravity) v += Physics.gravity * dt;
				v *= Mathf.Clamp01(1f - rb.drag * dt);
				var w = rb.angularVelocity + rb.angAccel * dt + rb.deltaW;
				w *= Mathf.Clamp01(1f - rb.angularDrag * dt);
				if (rb.freezeRotation) w = Vector3.zero;
				rb.velocity = v; rb.angularVelocity = w;
				rb.accel = rb.deltaV = rb.angAccel = rb.deltaW = Vector3.zero;
				var t = rb.transform;
				t.position += v * dt;
				if (w.sqrMagnitude > 0f) t.rotation = Quaternion.Euler(w * (dt * Mathf.Rad2Deg)) * t.rotation;
				predicted[rb] = t.position;
			}
			SolveJoints(dt);
			var events = Collide();
			// Corrections by joints and contacts change the velocity as well (not moves made by the messages).
			foreach (var kv in predicted)
				if (kv.Key != null) kv.Key.velocity += (kv.Key.transform.position - kv.Value) / dt;
			foreach (var ev in events) if (ev.go != null) Messages.Send(ev.go, ev.msg, ev.arg);
		}

		// Distance constraints between a joint's body and its connected body, at the length they had
		// when connected. The pull is the force that correction needs: mass * correction / dt^2.
		static void SolveJoints(float dt)
		{
			var joints = new List<(Joint j, Rigidbody a, Rigidbody b)>();
			foreach (Joint j in Object.FindObjectsOfType(typeof(Joint)))
			{
				var a = (Rigidbody)j.GetComponent(typeof(Rigidbody));
				var b = j.connectedBody;
				if (j.broken || a == null || b == null || a == b) continue;
				float d = (b.transform.position - a.transform.position).magnitude;
				if (j.restLength < 0f) { j.restLength = d; continue; }
				joints.Add((j, a, b));
			}
			var pull = new float[joints.Count];
			for (int it = 0; it < 4; it++)
				for (int k = 0; k < joints.Count; k++)
				{
					var (j, a, b) = joints[k];
					float wa = a.InvMass, wb = b.InvMass;
					if (wa + wb <= 0f) continue;
					var delta = b.transform.position - a.transform.position;
					float d = delta.magnitude, err = d - j.restLength;
					if (d < 1e-6f || Mathf.Abs(err) < 1e-6f) continue;
					var dir = delta / d;
					float corr = err / (wa + wb);
					if (wa > 0f) a.transform.position += dir * (corr * wa);
					if (wb > 0f) b.transform.position -= dir * (corr * wb);
					pull[k] += Mathf.Abs(corr) / (dt * dt);
				}
			for (int k = 0; k < joints.Count; k++)
			{
				var j = joints[k].j;
				if (pull[k] <= j.breakForce) continue;
				j.broken = true;
				Messages.Send(j.gameObject, "OnJointBreak", pull[k]);
				Object.Destroy(j);
			}
		}

		// Overlaps of enabled colliders on active objects where at least one has a rigidbody (as in the
		// engine): triggers get OnTriggerEnter / Stay / Exit, solid pairs OnCollisionEnter and a push apart.
		static List<(GameObject go, string msg, object arg)> Collide()
		{
			var cols = new List<(Collider c, Rigidbody rb, Shape s, Vector3 min, Vector3 max)>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled) continue;
				var s = c.GetShape(); var e = s.Extent();
				cols.Add((c, c.attachedRigidbody, s, s.c - e, s.c + e));
			}
			cols.Sort((p, q) => p.min.x.CompareTo(q.min.x));
			var now = new HashSet<(Collider, Collider)>();
			var events = new List<(GameObject go, string msg, object arg)>();
			for (int i = 0; i < cols.Count; i++)
				for (int k = i + 1; k < cols.Count && cols[k].min.x <= cols[i].max.x; k++)
				{
					var A = cols[i]; var B = cols[k];
					if (A.rb == null && B.rb == null || A.rb == B.rb) continue;
					if (A.max.y < B.min.y || B.max.y < A.min.y || A.max.z < B.min.z || B.max.z < A.min.z) continue;
					Vector3 n; float depth;
					if (!A.s.Overlap(B.s, out n, out depth)) continue;
					var key = A.c.GetInstanceID() < B.c.GetInstanceID() ? (A.c, B.c) : (B.c, A.c);
					now.Add(key);
					bool old = pairs.Contains(key);
					if (A.c.isTrigger || B.c.isTrigger)
					{
						AddBoth(events, old ? "OnTriggerStay" : "OnTriggerEnter", A.c, A.rb, B.c, B.rb, false);
						continue;
					}
					if (!old) AddBoth(events, "OnCollisionEnter", A.c, A.rb, B.c, B.rb, true);
					float wa = A.rb == null ? 0f : A.rb.InvMass, wb = B.rb == null ? 0f : B.rb.InvMass;
					if (wa + wb <= 0f) continue;
					if (wa > 0f) A.rb.transform.position -= n * (depth * wa / (wa + wb));
					if (wb > 0f) B.rb.transform.position += n * (depth * wb / (wa + wb));
				}
			foreach (var key in pairs)
			{
				var (a, b) = key;
				if (now.Contains(key) || a == null || b == null || !a.enabled || !b.enabled) continue;
				if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !(a.isTrigger || b.isTrigger)) continue;
				AddBoth(events, "OnTriggerExit", a, a.attachedRigidbody, b, b.attachedRigidbody, false);
			}
			pairs = now;
			return events;
		}

		// The message goes to each collider's object, and to its rigidbody's object when that differs.
		static void AddBoth(List<(GameObject, string, object)> events, string msg, Collider a, Rigidbody ra, Collider b, Rigidbody rb, bool collision)
		{
			object argA = b, argB = a;
			if (collision)
			{
				var rel = (ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity);
				argA = new Collision { collider = b, relativeVelocity = rel };
				argB = new Collision { collider = a, relativeVelocity = -rel };
			}
			events.Add((a.gameObject, msg, argA));
			if (ra != null && ra.gameObject != a.gameObject) events.Add((ra.gameObject, msg, argA));
			events.Add((b.gameObject, msg, argB));
			if (rb != null && rb.gameObject != b.gameObject) events.Add((rb.gameObject, msg, argB));
		}

		// After Update / LateUpdate: renderer visibility (OnBecameVisible / Invisible), audio time.
		public static void AfterUpdate(float scaledDt)
		{
			var cam = Camera.main;
			var changed = new List<Renderer>();
			foreach (Renderer r in Object.FindObjectsOfType(typeof(Renderer)))
			{
				bool vis = false;
				if (r.enabled && cam != null) { Vector3 min, max; r.GetExtent(out min, out max); vis = cam.Sees(min, max); }
				if (vis != r.visible) { r.visible = vis; changed.Add(r); }
			}
			foreach (var r in changed) if (r != null) Messages.Send(r.gameObject, r.visible ? "OnBecameVisible" : "OnBecameInvisible", null);
			// Sources with playOnAwake start when first seen active and enabled (again after being off).
			var live = new HashSet<AudioSource>();
			foreach (AudioSource a in Object.FindObjectsOfType(typeof(AudioSource)))
			{
				if (!a.enabled) continue;
				live.Add(a);
				if (!a.awakePlayed) { a.awakePlayed = true; if (a.playOnAwake && a.clip != null && !a.isPlaying) { a.Play(); continue; } }
				a.Advance(scaledDt);
			}
			foreach (var a in sources) if (!live.Contains(a)) a.awakePlayed = false;
			sources = live;
		}

		// Runs the frame's GUI: sets Event.current for each input event of the frame (from the host's
		// input state against the last frame's) and calls sendOnGUI, then once more for Repaint.
		public static void RunGUI(Action sendOnGUI)
		{
			var events = new List<Event>();
			Vector2 gp = new Vector2(Input.mouse.x, Screen.height - Input.mouse.y);
			Vector3 md = Input.mouse - Input.prevMouse;
			bool anyHeld = Input.prevButtons[0] || Input.prevButtons[1] || Input.prevButtons[2];
			if (md != Vector3.zero) events.Add(new Event(anyHeld ? EventType.MouseDrag : EventType.MouseMove) { delta = new Vector2(md.x, -md.y) });
			for (int b = 0; b < 3; b++)
			{
				if (Input.buttons[b] != Input.prevButtons[b])
				{
					var e = new Event(Input.buttons[b] ? EventType.MouseDown : EventType.MouseUp) { button = b, clickCount = 1 };
					if (EngineHost.DoubleClick) { e.clickCount = 2; EngineHost.DoubleClick = false; }
					events.Add(e);
				}
			}
			float scroll = Input.GetAxis("Mouse ScrollWheel");
			if (scroll != 0f) events.Add(new Event(EventType.ScrollWheel) { delta = new Vector2(0f, -scroll * 3f) });
			foreach (var k in Input.keys) if (!Input.prevKeys.Contains(k)) events.Add(new Event(EventType.KeyDown) { keyCode = k });
			foreach (var k in Input.prevKeys) if (!Input.keys.Contains(k)) events.Add(new Event(EventType.KeyUp) { keyCode = k });
			events.Add(new Event(EventType.Repaint));
			foreach (var e in events)
			{
				e.mousePosition = gp;
				if (e.type == EventType.MouseDown && e.button == 0) guiDownPos = gp;
				if (e.type == EventType.Repaint) { EngineHost.GuiDraws.Clear(); EngineHost.GuiLabels.Clear(); EngineHost.GuiButtons.Clear(); }
				GUI.color = Color.white; GUI.enabled = true;
				Event.current = e;
				sendOnGUI();
			}
		}

		// At the very end of the frame: clears the one-frame input flags.
		public static void EndFrame() { Input.EndFrame(); }

		// EngineHost.Reset: forget all input, GUI output, gizmos, audio listener volume.
		public static void Reset()
		{
			Input.Reset();
			pairs.Clear(); sources.Clear();
			guiDownPos = new Vector2(-1e9f, -1e9f);
			EngineHost.GuiDraws.Clear(); EngineHost.GuiLabels.Clear(); EngineHost.GuiButtons.Clear(); EngineHost.Gizmos.Clear();
			EngineHost.DoubleClick = false;
			Event.current = null;
			GUI.color = Color.white; GUI.depth = 0; GUI.enabled = true; Gizmos.color = Color.white;
			AudioListener.volume = 1f; AudioListener.pause = false;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Screen.w = 1024; Screen.h = 768;
			Screen.showCursor = true; Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Cursor.texture = null;
		}
	}
}
