// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (UnityEngine): the host sets the input of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Input holds for one Engine.Step and is cleared at its end (mousePosition stays where it was).</summary>
	public static class Input
	{
		static bool mouseDown;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }

		/// <summary>Host-facing: a click (Fire1) at that screen position in the next frame.</summary>
		public static void SetMouseDown(Vector3 screenPosition)
		{
			mouseDown = true;
			mousePosition = screenPosition;
		}

		/// <summary>Host-facing: a key press in the next frame.</summary>
		public static void SetKeyDown(KeyCode key)
		{
			keysDown.Add(key);
		}

		/// <summary>Host-facing: the touches of the next frame.</summary>
		public static void SetTouches(params Touch[] current)
		{
			touches = (Touch[])current.Clone();
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Fire1" && mouseDown;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		internal static void Clear()
		{
			mouseDown = false;
			keysDown.Clear();
			touches = new Touch[0];
		}

		internal static void Reset()
		{
			Clear();
			mousePosition = new Vector3(0, 0, 0);
		}
	}
}
