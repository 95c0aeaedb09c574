// Stand-in for Unity's AudioSource and AudioListener (UnityEngine): they play no sound.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public void Play()
		{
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
