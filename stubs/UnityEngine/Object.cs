// Stand-in for Unity's Object and ScriptableObject (UnityEngine): names, the null rule for destroyed objects, Destroy, Instantiate, FindObjectOfType.
using System;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;        // gone: compares equal to null from now on
		internal bool destroyPending;   // Destroy() called, goes at the end of the frame

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a);
			bool bNull = !Alive(b);
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other)
		{
			if (other == null)
				return !Alive(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Marks the object; it goes at the end of the frame (a GameObject with its children).</summary>
		public static void Destroy(Object obj)
		{
			if (!Alive(obj) || obj.destroyPending)
				return;
			obj.destroyPending = true;
			Engine.toDestroy.Add(obj);
		}

		/// <summary>Only prefabs (from Resources.Load) can be copied: the host's builder makes the fresh object.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject prefab = original as GameObject;
			if (prefab == null || prefab.prefabPath == null)
				throw new NotSupportedException("Instantiate: only prefabs from Resources.Load can be copied here (" + original.name + ")");
			return Engine.InstantiatePrefab(prefab.prefabPath, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.sceneObjects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components)
				{
					T t = c as T;
					if (t != null && !c.destroyed)
						return t;
				}
			}
			return null;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T t = (T)Activator.CreateInstance(typeof(T), true);
			t.name = typeof(T).Name;
			return t;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
