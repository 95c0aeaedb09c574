// Stand-in for Unity's Animator (UnityEngine): bool/int parameters, and animation events the host registers (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Animation clips are replaced by events: when a parameter takes a value, after a delay of animator time the
	/// named method is sent to the object's scripts (gameObject.SendMessage). Animator time is scaled time and
	/// stands still while the animator is disabled or its object inactive.
	/// </summary>
	public class Animator : Behaviour
	{
		sealed class AnimEvent
		{
			public string parameter;
			public bool isBool;
			public int value;
			public float delay;
			public string method;
			public float repeat;
		}

		sealed class Timer
		{
			public AnimEvent ev;
			public float left;
		}

		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly List<AnimEvent> events = new List<AnimEvent>();
		readonly List<Timer> timers = new List<Timer>();

		public void SetBool(string name, bool value)
		{
			bool old = GetBool(name);
			bools[name] = value;
			if (old != value)
				Changed(name, true, value ? 1 : 0);
		}

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public void SetInteger(string name, int value)
		{
			int old = GetInteger(name);
			ints[name] = value;
			if (old != value)
				Changed(name, false, value);
		}

		public int GetInteger(string name)
		{
			int v;
			return ints.TryGetValue(name, out v) ? v : 0;
		}

		/// <summary>Host-facing: when the int parameter becomes value, call method after delay seconds (then every repeat seconds while it holds).</summary>
		public void AddEvent(string parameter, int value, float delay, string method, float repeat = 0)
		{
			Add(parameter, false, value, delay, method, repeat);
		}

		/// <summary>Host-facing: as above for a bool parameter.</summary>
		public void AddEvent(string parameter, bool value, float delay, string method, float repeat = 0)
		{
			Add(parameter, true, value ? 1 : 0, delay, method, repeat);
		}

		void Add(string parameter, bool isBool, int value, float delay, string method, float repeat)
		{
			AnimEvent e = new AnimEvent();
			e.parameter = parameter;
			e.isBool = isBool;
			e.value = value;
			e.delay = delay;
			e.method = method;
			e.repeat = repeat;
			events.Add(e);
		}

		// The parameter now holds value: timers of its other values end, events for this value start.
		void Changed(string parameter, bool isBool, int value)
		{
			timers.RemoveAll(t => t.ev.parameter == parameter && t.ev.isBool == isBool);
			foreach (AnimEvent e in events)
			{
				if (e.parameter == parameter && e.isBool == isBool && e.value == value)
				{
					Timer t = new Timer();
					t.ev = e;
					t.left = e.delay;
					timers.Add(t);
				}
			}
		}

		bool Holds(AnimEvent e)
		{
			return e.isBool ? GetBool(e.parameter) == (e.value != 0) : GetInteger(e.parameter) == e.value;
		}

		/// <summary>Called by the Engine once a frame with the scaled frame time.</summary>
		internal void Advance(float dt)
		{
			if (!enabled || dt <= 0 || destroyed || !gameObject.activeInHierarchy)
				return;
			foreach (Timer t in timers.ToArray())
			{
				if (!timers.Contains(t))
					continue;
				t.left -= dt;
				if (t.left > 1e-6f)
					continue;
				if (!Holds(t.ev))
				{
					timers.Remove(t);
					continue;
				}
				if (t.ev.repeat > 0)
					t.left += t.ev.repeat;
				else
					timers.Remove(t);
				if (!gameObject.SendMessage(t.ev.method))
					Debug.LogError("AnimationEvent '" + t.ev.method + "' on '" + name + "' has no receiver!");
				if (destroyed || !gameObject.activeInHierarchy || !enabled)
					return;
			}
		}
	}
}
