// Stand-in for Unity's player loop and scene manager (UnityEngine): the host-facing Engine that builds scenes and prefabs and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Host-facing. Frame order of Step: Start for new scripts, FixedUpdate at fixed steps of scaled time, Update,
	/// coroutines and animator events, then end of frame (destroyed objects go, input is cleared, a pending scene
	/// load is carried out). While a scene or prefab builder runs, Awake waits until the builder returns.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Animator> animators = new List<Animator>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> prefabObjects = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Exception> errors = new List<Exception>();

		internal static int depth;          // > 0 while a builder runs
		internal static int nextSerial;
		internal static string loadedScene = "";
		internal static string pendingLoad;
		internal static AsyncOperation pendingAsync;
		internal static bool quit;
		static double scaledTime;
		static double fixedAccumulator;
		static int frame;

		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		/// <summary>path is the Resources path, e.g. "Prefabs/Block/BlockCam"; build makes a fresh copy and returns its root.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

		public static bool QuitRequested { get { return quit; } }

		/// <summary>Live objects of the scene in creation order, active or not.</summary>
		public static IEnumerable<GameObject> Objects { get { return sceneObjects.ToArray(); } }

		/// <summary>Exceptions thrown by the scripts' messages and coroutines; as in Unity they are logged and the frame goes on.</summary>
		public static IReadOnlyList<Exception> Errors { get { return errors; } }

		public static void Reset()
		{
			DestroyAll();
			sceneBuilders.Clear();
			prefabBuilders.Clear();
			prefabObjects.Clear();
			errors.Clear();
			loadedScene = "";
			Time.timeScale = 1;
			Time.deltaTime = 0;
			AudioListener.pause = false;
			AudioListener.volume = 1;
			Input.Reset();
			quit = false;
			depth = 0;
			scaledTime = 0;
			fixedAccumulator = 0;
			frame = 0;
		}

		/// <summary>Destroys the current scene's objects, runs the builder, then awakens every active script in creation order.</summary>
		public static bool LoadScene(string name)
		{
			Action build;
			if (name == null || !sceneBuilders.TryGetValue(name, out build))
				return false;
			DestroyAll();
			loadedScene = name;
			int start = nextSerial;
			depth++;
			try
			{
				build();
			}
			finally
			{
				depth--;
			}
			if (depth == 0)
				AwakeFrom(start);
			return true;
		}

		public static void Step(float deltaTime)
		{
			frame++;
			float scaled = deltaTime * Time.timeScale;
			Time.deltaTime = scaled;
			scaledTime += scaled;

			// Start, for scripts that have none yet (again while Starts make new ones)
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy)
						continue;
					mb.started = true;
					any = true;
					Call(mb, "Start");
				}
			}

			fixedAccumulator += scaled;
			while (Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-7)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (Runs(mb))
						Call(mb, "FixedUpdate");
				}
			}
			Time.deltaTime = scaled;

			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Runs(mb))
					Call(mb, "Update");
			}

			for (int i = 0; i < coroutines.Count; i++)
			{
				Coroutine c = coroutines[i];
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
					c.done = true;
				if (c.done || c.yieldFrame == frame || scaledTime + 1e-5 < c.resumeAt)
					continue;
				Resume(c);
			}
			coroutines.RemoveAll(c => c.done);

			foreach (Animator a in animators.ToArray())
				a.Advance(scaled);

			EndOfFrame();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void EndOfFrame()
		{
			foreach (Object o in toDestroy.ToArray())
				DestroyNow(o);
			toDestroy.Clear();
			sceneObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			animators.RemoveAll(a => a.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			Input.Clear();

			if (pendingLoad != null)
			{
				LoadScene(pendingLoad);
			}
			else if (pendingAsync != null)
			{
				AsyncOperation op = pendingAsync;
				op.frames++;
				if (op.frames <= 3)
				{
					op.progress = op.frames == 1 ? 0.3f : op.frames == 2 ? 0.6f : 0.9f;
				}
				else
				{
					LoadScene(op.sceneName);
					op.progress = 1;
					op.isDone = true;
				}
			}
		}

		// A GameObject goes with its children; a Transform cannot be destroyed on its own.
		static void DestroyNow(Object o)
		{
			if (o.destroyed || o is Transform)
				return;
			if (o is GameObject go)
			{
				Transform parent = go.transform.parent;
				if (!ReferenceEquals(parent, null))
					parent.children.Remove(go.transform);
				DestroyTree(go);
			}
			else
			{
				o.destroyed = true;
				if (o is Component c)
					c.gameObject.components.Remove(c);
			}
		}

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children)
				DestroyTree(child.gameObject);
		}

		static void DestroyAll()
		{
			foreach (GameObject go in sceneObjects)
				DestroyTree(go);
			foreach (Object o in toDestroy)
				o.destroyed = true;
			sceneObjects.Clear();
			behaviours.Clear();
			animators.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			pendingLoad = null;
			pendingAsync = null;
		}

		internal static GameObject InstantiatePrefab(string path, Vector3 position, Quaternion rotation)
		{
			int start = nextSerial;
			GameObject go;
			depth++;
			try
			{
				go = prefabBuilders[path]();
			}
			finally
			{
				depth--;
			}
			go.transform.position = position;
			go.transform.rotation = rotation;
			if (depth == 0)
				AwakeFrom(start);
			return go;
		}

		static void AwakeFrom(int serial)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.serial >= serial)
					Awake(mb);
			}
		}

		internal static void AwakeUnder(Transform root)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.awoken && IsUnder(mb.transform, root))
					Awake(mb);
			}
		}

		/// <summary>An object turned off loses its coroutines (and its children's), as in Unity.</summary>
		internal static void StopUnder(Transform root)
		{
			foreach (Coroutine c in coroutines)
			{
				if (IsUnder(c.owner.transform, root))
					c.done = true;
			}
		}

		static bool IsUnder(Transform t, Transform root)
		{
			for (; !ReferenceEquals(t, null); t = t.parent)
			{
				if (ReferenceEquals(t, root))
					return true;
			}
			return false;
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy)
				return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		/// <summary>Calls the parameterless method of that name (public or private) if the script has one;
		/// a returned IEnumerator runs as a coroutine. Exceptions are logged and kept in Errors.</summary>
		internal static bool Call(MonoBehaviour mb, string methodName)
		{
			MethodInfo m = FindMethod(mb.GetType(), methodName);
			if (m == null)
				return false;
			try
			{
				IEnumerator routine = m.Invoke(mb, null) as IEnumerator;
				if (routine != null)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
			return true;
		}

		static MethodInfo FindMethod(Type type, string methodName)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, methodName), out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, Type.EmptyTypes, null);
				if (found != null)
					break;
			}
			methods[(type, methodName)] = found;
			return found;
		}

		internal static void Resume(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				return;
			}
			c.yieldFrame = frame;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = wait != null ? scaledTime + wait.seconds : 0;
		}

		static void Report(Exception e)
		{
			errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
