// Stand-in for Unity's UnityEngine.UI namespace: MapCreator names it with a using directive but calls nothing in it.
namespace UnityEngine.UI
{
	/// <summary>Only here so that the namespace exists.</summary>
	public static class Placeholder
	{
	}
}
