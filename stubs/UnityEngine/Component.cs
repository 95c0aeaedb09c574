// Stand-in for Unity's Component, Behaviour, MonoBehaviour, Coroutine and WaitForSeconds (UnityEngine).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	/// <summary>Scripts. Awake, Start, Update and FixedUpdate are found by name (public or private) and called by the Engine.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal int serial;      // creation order
		internal bool awoken;
		internal bool started;

		/// <summary>Runs the routine at once up to its first yield; the Engine resumes it after each frame's Updates.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			Engine.Resume(c);
			return c;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal double resumeAt;   // scaled time for WaitForSeconds
		internal int yieldFrame;    // frame of the last yield: never resumed again in the same frame

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
