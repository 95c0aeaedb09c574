// Stand-in for Unity's AudioSource and AudioListener (UnityEngine): no sound, plays are only counted.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		/// <summary>Host-facing: how many times Play() was called.</summary>
		public int playCount;

		public void Play()
		{
			playCount++;
		}

		public void Stop()
		{
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1;
	}
}
