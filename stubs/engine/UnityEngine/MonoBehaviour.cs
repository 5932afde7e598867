// Stand-in for the Unity engine's MonoBehaviour, Invoke and coroutines, run by the simulated clock of EngineHost.Frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public void Invoke(string method, float time) => InvokeRepeating(method, time, -1f);
		public void InvokeRepeating(string method, float time, float rate) =>
			Engine.invokes.Add(new Engine.Inv { mb = this, name = method, at = Engine.now + time, rate = rate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.mb == this && (i.dead = true));
		public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.mb == this && i.name == method && (i.dead = true));

		/// <summary>Runs at once up to its first yield, as in Unity; refused on an inactive object.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string method) =>
			Engine.StartCoroutine(this, Engine.FindMethod(GetType(), method, 0)?.Invoke(this, null) as IEnumerator, method);
		public Coroutine StartCoroutine(string method, object value) =>
			Engine.StartCoroutine(this, Engine.FindMethod(GetType(), method, 1)?.Invoke(this, new[] { value }) as IEnumerator, method);
		/// <summary>Stops the coroutines that were started by this name.</summary>
		public void StopCoroutine(string method) => Engine.coroutines.ForEach(c => c.done |= c.mb == this && c.name == method);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mb;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new();
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	/// <summary>progress rises over a few frames; then the level loads and isDone turns true.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal int level;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}
