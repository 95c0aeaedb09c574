// Stand-in for Unity's GameObject (UnityEngine): components, active state, tags and layers, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal string prefabPath;   // set only on the not-in-scene prefab objects that Resources.Load gives
		bool active = true;
		Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = (Transform)AddComponent(typeof(Transform));
			Engine.sceneObjects.Add(this);
		}

		internal GameObject(string name, string prefabPath)
		{
			this.name = name;
			this.prefabPath = prefabPath;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
		}

		public Transform transform { get { return ownTransform; } }

		public GameObject gameObject { get { return this; } }

		public Camera camera { get { return GetComponent<Camera>(); } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || prefabPath != null)
					return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Turning an object on awakens its never-awakened scripts (and its active children's) at once;
		/// turning it off stops their coroutines.</summary>
		public void SetActive(bool value)
		{
			active = value;
			if (!value)
				Engine.StopUnder(ownTransform);
			else if (Engine.depth == 0 && activeInHierarchy)
				Engine.AwakeUnder(ownTransform);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
					return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>Used by the iTween stand-in.</summary>
		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Outside a scene or prefab builder, a script added to an active object is awakened at once.</summary>
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			// As Unity's serializer does, public list and array fields start empty rather than null.
			foreach (System.Reflection.FieldInfo f in type.GetFields())
			{
				if (f.GetValue(c) != null || f.IsStatic)
					continue;
				if (f.FieldType.IsArray)
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.serial = Engine.nextSerial++;
				Engine.behaviours.Add(mb);
				if (Engine.depth == 0 && activeInHierarchy)
					Engine.Awake(mb);
			}
			Animator an = c as Animator;
			if (an != null)
				Engine.animators.Add(an);
			return c;
		}

		/// <summary>Calls the parameterless method of that name (public or private) on every script of the object.
		/// Returns false if none has it.</summary>
		public bool SendMessage(string methodName)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (Engine.Call(mb, methodName))
					found = true;
			}
			return found;
		}

		/// <summary>First active object with that name, in creation order.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (!go.destroyed && go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
					found.Add(go);
			}
			return found.ToArray();
		}
	}
}
