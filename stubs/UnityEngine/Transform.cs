// Stand-in for Unity's Transform (UnityEngine): the parent chain, local and world position, scale and z rotation, child lookup.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// World position = parent.position + parent.rotation * (parent.lossyScale ⊙ localPosition); rotations are about z only.
	/// </summary>
	public sealed class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;

		internal Transform()
		{
		}

		/// <summary>As in Unity, changing the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (ReferenceEquals(value, parentTransform))
					return;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				if (!ReferenceEquals(parentTransform, null))
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (!ReferenceEquals(value, null))
				{
					value.children.Add(this);
					Vector3 s = value.lossyScale;
					localScale = new Vector3(Div(worldScale.x, s.x, worldScale.x), Div(worldScale.y, s.y, worldScale.y), Div(worldScale.z, s.z, worldScale.z));
				}
				else
				{
					localScale = worldScale;
				}
				position = worldPosition;
				rotation = worldRotation;
				if (Engine.depth == 0 && gameObject.activeInHierarchy)
					Engine.AwakeUnder(this);
			}
		}

		public Vector3 position
		{
			get
			{
				if (ReferenceEquals(parentTransform, null))
					return localPosition;
				return parentTransform.position + parentTransform.rotation * Mul(parentTransform.lossyScale, localPosition);
			}
			set
			{
				if (ReferenceEquals(parentTransform, null))
					localPosition = value;
				else
					localPosition = ParentInverse(value - parentTransform.position, localPosition);
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				if (ReferenceEquals(parentTransform, null))
					return localScale;
				return Mul(parentTransform.lossyScale, localScale);
			}
		}

		public Quaternion rotation
		{
			get
			{
				if (ReferenceEquals(parentTransform, null))
					return localRotation;
				return parentTransform.rotation * localRotation;
			}
			set
			{
				float parentAngle = ReferenceEquals(parentTransform, null) ? 0 : parentTransform.rotation.angle;
				localRotation = Quaternion.Euler(0, 0, value.angle - parentAngle);
			}
		}

		/// <summary>z in [0, 360), as Unity reports it.</summary>
		public Vector3 localEulerAngles
		{
			get { return new Vector3(0, 0, Quaternion.Normalize(localRotation.angle)); }
			set { localRotation = Quaternion.Euler(0, 0, value.z); }
		}

		/// <summary>Turns about the z axis through point (the axis' z sign gives the direction).</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			float a = axis.z < 0 ? -angle : angle;
			Vector3 offset = position - point;
			if (offset.x != 0 || offset.y != 0)
				position = point + Quaternion.Euler(0, 0, a) * offset;
			localRotation = Quaternion.Euler(0, 0, localRotation.angle + a);
		}

		public void Translate(float x, float y, float z)
		{
			Translate(x, y, z, Space.Self);
		}

		/// <summary>Moves by (x, y, z) world units: along the world axes, or along this object's turned axes for Space.Self.</summary>
		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Vector3 delta = new Vector3(x, y, z);
			if (relativeTo == Space.Self)
				delta = rotation * delta;
			if (ReferenceEquals(parentTransform, null))
				localPosition = localPosition + delta;
			else
				localPosition = localPosition + ParentInverse(delta, new Vector3(0, 0, 0));
		}

		/// <summary>Direct child by name, or a path "a/b"; inactive children are found too.</summary>
		public Transform FindChild(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (!child.destroyed && child.gameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform GetChild(int index) { return children[index]; }

		public int childCount { get { return children.Count; } }

		// A world-space offset expressed in the parent's local units; a zero parent scale keeps the fallback value.
		Vector3 ParentInverse(Vector3 worldOffset, Vector3 fallback)
		{
			Vector3 d = Quaternion.Euler(0, 0, -parentTransform.rotation.angle) * worldOffset;
			Vector3 s = parentTransform.lossyScale;
			return new Vector3(Div(d.x, s.x, fallback.x), Div(d.y, s.y, fallback.y), Div(d.z, s.z, fallback.z));
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static float Div(float a, float b, float fallback) { return b == 0 ? fallback : a / b; }
	}
}
