// Stand-in for the engine (UnityEngine.Behaviour, MonoBehaviour, coroutines and yield instructions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled { get => on; set { if (on != value) { on = value; Lifecycle.Refresh(this); } } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);
		public Coroutine StartCoroutine(string methodName, object value = null) => Coroutine.Start(this, Messages.Call(this, methodName, value, false) as IEnumerator, methodName);
		public void StopCoroutine(string methodName) => Coroutine.Stop(this, c => c.method == methodName);
		public void StopAllCoroutines() => Coroutine.Stop(this, c => true);
		/// <summary>
		/// Invoke runs here as a coroutine of this behaviour, so StopAllCoroutines cancels a
		/// pending Invoke. In Unity, StopAllCoroutines leaves Invoke calls pending, and only
		/// CancelInvoke stops them.
		/// </summary>
		public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));
		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Messages.Call(this, methodName, null, false);
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		MonoBehaviour owner;
		internal string method;
		bool done;
		int wait; // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
		double wakeAt;
		int lastFrame = -1;
		Coroutine waitingFor;

		// Runs at once up to the first yield, as in the engine.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine { owner = owner, method = method, done = true };
			if (routine == null) return c;
			// An inactive object gets a warning here and an already finished Coroutine back, while
			// Unity logs this case as an error.
			if (!owner.gameObject.activeInHierarchy) { Debug.LogWarning("Coroutine couldn't be started because the game object is inactive"); return c; }
			c.done = false;
			c.stack.Push(routine);
			all.Add(c);
			c.Resume();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in all.ToArray()) if (ReferenceEquals(c.owner, owner) && which(c)) c.Finish();
		}

		void Resume()
		{
			lastFrame = Time.frameCount;
			waitingFor = null;
			while (!done)
			{
				if (stack.Count == 0) { Finish(); return; }
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { EngineHost.Report(ex); Finish(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				if (y is Coroutine other) { if (other.done) continue; wait = 3; waitingFor = other; return; }
				if (y is WaitForSeconds ws) { wait = 1; wakeAt = Time.timeD + ws.seconds - 1e-5; return; }
				wait = y is WaitForEndOfFrame ? 2 : 0;
				return;
			}
		}

		void Finish()
		{
			if (done) return;
			done = true;
			stack.Clear();
			all.Remove(this);
			foreach (Coroutine c in all.ToArray()) if (c.waitingFor == this && !c.done) c.Resume();
		}

		// Resumes the coroutines due: kind 0 after Update (null, WaitForSeconds), kind 2 at the frame's end.
		internal static void Pass(int kind)
		{
			foreach (Coroutine c in all.ToArray())
			{
				if (c.done) continue;
				if (!Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.Finish(); continue; }
				bool due = kind == 0 ? c.wait == 0 || c.wait == 1 && Time.timeD >= c.wakeAt : c.wait == kind;
				if (due && (kind == 2 || c.lastFrame != Time.frameCount)) c.Resume();
			}
		}
	}
}
