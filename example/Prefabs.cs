// Plays the host's part for Unity: these builders stand in for the Unity prefabs under Resources/ (art is a blank placeholder).
using UnityEngine;

/// <summary>
/// Block prefabs (Prefabs/Block/...) and the lightning burst (Prefabs/FX/SetChum). A block is a root with
/// BlockController and BoxCollider2D, and a child "Renderer" with Animator, BlockRender and a sprite one 80-unit
/// cell wide. The animator events stand in for the clips' events.
/// </summary>
public static class Prefabs
{
	static readonly string[] colours = { "BlockCam", "BlockXanhLa", "BlockHong", "BlockDo", "BlockVang", "BlockTim", "BlockXDuong" };

	public static void RegisterAll()
	{
		foreach (string name in colours)
		{
			Block(name, a =>
			{
				a.AddEvent("State", 1, 0.4f, "Destroy");
				// The paint state shows each colour in turn; the tap takes the one showing.
				string[] setters = { "SetBlockCam", "SetBlockXanhLa", "SetBlockHong", "SetBlockDo", "SetBlockVang", "SetBlockTim", "SetBlockXDuong" };
				for (int i = 0; i < setters.Length; i++)
					a.AddEvent("State", 3, 0.2f * i, setters[i], 1.4f);
			});
		}
		Block("BlockDaXam", a => a.AddEvent("State", 1, 0.4f, "Destroy"));
		Block("BlockSau", a => a.AddEvent("State", 1, 0.4f, "Destroy"));
		Block("BlockKhoa", a => a.AddEvent("State", 1, 0.4f, "DestroyBlockKhoa"));
		foreach (string ice in new[] { "Bang", "BangDac" })
		{
			Block(ice, a =>
			{
				a.AddEvent("State", 1, 0.3f, "SwitchStateBang");
				a.AddEvent("State", 2, 0.3f, "DestroyBlockBang");
			});
		}
		for (int i = 1; i <= 4; i++)
			Block("Gift" + i, null);
		Block("Stone", null);

		Engine.RegisterPrefab(Constants.kStringLinkToPrefabSetChum, () =>
		{
			GameObject fx = new GameObject("SetChum");
			fx.AddComponent<HelperController>();
			Animator a = fx.AddComponent<Animator>();
			// The burst removes itself after its clip.
			a.AddEvent("invisible", true, 0.5f, "RemoveSelf");
			a.SetBool("invisible", true);
			return fx;
		});
	}

	static void Block(string name, System.Action<Animator> events)
	{
		Engine.RegisterPrefab("Prefabs/Block/" + name, () =>
		{
			GameObject root = new GameObject(name);
			root.AddComponent<BlockController>();
			root.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
			GameObject r = Scenes.Obj("Renderer", root);
			r.transform.localScale = new Vector3(80, 80, 1);
			Animator a = r.AddComponent<Animator>();
			r.AddComponent<BlockRender>();
			r.AddComponent<SpriteRenderer>();
			if (events != null)
				events(a);
			return root;
		});
	}
}
