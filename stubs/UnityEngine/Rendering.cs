// Stand-in for Unity's Renderer, SpriteRenderer, Sprite, Camera, Physics, BoxCollider2D and LayerMask (UnityEngine): nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
		/// <summary>World box: centred on the transform's position, the lossy scale, no depth.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 0));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	/// <summary>An orthographic camera looking along +z; its own rotation is ignored.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 1;
		public float aspect = 720f / 1280f;
		public int pixelWidth = 720;
		public int pixelHeight = 1280;

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 c = transform.position;
			return new Vector3(
				c.x + (screen.x / pixelWidth - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (screen.y / pixelHeight - 0.5f) * 2 * orthographicSize,
				c.z + screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 c = transform.position;
			return new Vector3(
				((world.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * pixelWidth,
				((world.y - c.y) / (2 * orthographicSize) + 0.5f) * pixelHeight,
				world.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)), Vector3.forward);
		}
	}

	/// <summary>There are no 3D colliders here, so nothing is ever hit.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 center;
		public Vector2 size = new Vector2(1, 1);
	}

	/// <summary>Layer names come from a fixed table: Default 0, UI 5, FX 8, Bot 9.</summary>
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "UI", "FX", "Bot" };
		static readonly int[] numbers = { 0, 5, 8, 9 };

		public int value;

		public static implicit operator LayerMask(int value)
		{
			LayerMask m = new LayerMask();
			m.value = value;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			int i = System.Array.IndexOf(names, layerName);
			return i < 0 ? -1 : numbers[i];
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
