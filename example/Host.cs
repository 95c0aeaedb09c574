// Plays the host's part for Unity: the player loop, typed input (taps, touches, keys, button presses) and the printed screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Registers the scenes and prefabs, loads HomeScene and plays the game one typed command at a time. After each
/// command it runs frames until the game settles and returns the screen as text.
/// </summary>
public class Host
{
	public const float FrameTime = 1f / 30;
	const int MinSettleFrames = 15;     // 0.5 s
	const int MaxSettleFrames = 450;    // 15 s
	const int StarsRestFrames = 45;     // 1.5 s: the win popup shows its stars one at a time

	bool quit;

	public Host(string prefsPath, int? seed)
	{
		Engine.Reset();
		PlayerPrefs.FilePath = prefsPath;
		if (seed.HasValue)
			UnityEngine.Random.InitState(seed.Value);
		Scenes.RegisterAll();
		Prefabs.RegisterAll();
		Engine.LoadScene("HomeScene");
		Settle();
	}

	/// <summary>True after the quit command or Application.Quit.</summary>
	public bool QuitRequested { get { return quit || Engine.QuitRequested; } }

	/// <summary>Runs one command and returns the screen, or a one-line message when the command cannot run.</summary>
	public string Run(string command)
	{
		string[] w = (command ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return "empty command; commands: press <object> <handler>, tap <row> <col>, drag <row> <col>, key escape, wait <seconds>, scroll <0..1>, quit";
		int errorsBefore = Engine.Errors.Count;
		string error;
		switch (w[0].ToLowerInvariant())
		{
			case "press": error = Press(w); break;
			case "tap": error = Tap(w); break;
			case "drag": error = Drag(w); break;
			case "key": error = Key(w); break;
			case "wait": error = Wait(w); break;
			case "scroll": error = Scroll(w); break;
			case "quit":
				quit = true;
				return "bye";
			default:
				return "unknown command '" + w[0] + "'; commands: press, tap, drag, key, wait, scroll, quit";
		}
		if (error != null)
			return error;
		string screen = Screen();
		if (Engine.Errors.Count > errorsBefore)
		{
			Exception e = Engine.Errors[errorsBefore];
			screen += "\n! " + (Engine.Errors.Count - errorsBefore) + " script error(s), first: " + e.GetType().Name + ": " + e.Message;
		}
		return screen;
	}

	/// <summary>Steps frames of 1/30 s for that much game time (no settling).</summary>
	public void Frames(float seconds)
	{
		int n = (int)Math.Round(seconds / FrameTime);
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
			Engine.Step(FrameTime);
	}

	/// <summary>The first object of that name in the scene, active or not.</summary>
	public static GameObject Find(string name)
	{
		return Engine.Objects.FirstOrDefault(g => g.name == name);
	}

	// ---- commands ----

	string Press(string[] w)
	{
		if (w.Length != 3)
			return "usage: press <object> <handler>";
		GameObject go = GameObject.Find(w[1]);
		if (go == null)
			return "no active object named '" + w[1] + "'";
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return w[1] + " is disabled";
		if (new[] { "Awake", "Start", "Update", "FixedUpdate" }.Contains(w[2]) || !go.SendMessage(w[2]))
			return w[1] + " has no handler '" + w[2] + "'";
		Settle();
		return null;
	}

	string Tap(string[] w)
	{
		int row, col;
		string error = Cell(w, out row, out col);
		if (error != null)
			return error;
		Input.SetMouseDown(CellScreenPoint(row, col));
		Engine.Step(FrameTime);
		Settle();
		return null;
	}

	string Drag(string[] w)
	{
		int row, col;
		string error = Cell(w, out row, out col);
		if (error != null)
			return error;
		Vector3 from = CellScreenPoint(BoardRows() / 2, 4);
		Vector3 to = CellScreenPoint(row, col);
		Touch(from, Vector3.zero, TouchPhase.Began);
		Touch(to, to - from, TouchPhase.Moved);
		Touch(to, Vector3.zero, TouchPhase.Ended);
		Settle();
		return null;
	}

	void Touch(Vector3 position, Vector3 delta, TouchPhase phase)
	{
		Touch t = new Touch();
		t.fingerId = 0;
		t.position = position;
		t.deltaPosition = delta;
		t.phase = phase;
		Input.SetTouches(t);
		Engine.Step(FrameTime);
	}

	/// <summary>Drags the scene's scroll bar to a value from 0 to 1, as a finger on NGUI's scroll bar would.</summary>
	string Scroll(string[] w)
	{
		float value;
		UIScrollBar bar = Object.FindObjectOfType<UIScrollBar>();
		if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0 || value > 1)
			return "usage: scroll <value from 0 to 1>";
		if (bar == null)
			return "no scroll bar on this screen";
		bar.value = value;
		Settle();
		return null;
	}

	string Key(string[] w)
	{
		if (w.Length != 2 || w[1].ToLowerInvariant() != "escape")
			return "usage: key escape";
		Input.SetKeyDown(KeyCode.Escape);
		Engine.Step(FrameTime);
		Settle();
		return null;
	}

	string Wait(string[] w)
	{
		float seconds;
		if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds <= 0 || seconds > 3600)
			return "usage: wait <seconds> (0 < seconds <= 3600)";
		Frames(seconds);
		return null;
	}

	string Cell(string[] w, out int row, out int col)
	{
		row = col = -1;
		if (w.Length != 3 || !int.TryParse(w[1], out row) || !int.TryParse(w[2], out col))
			return "usage: " + w[0] + " <row> <col>";
		if (Object.FindObjectOfType<MapCreator>() == null)
			return "no board in this scene";
		if (row < 0 || row >= BoardRows() || col < 0 || col > 8)
			return "cell " + row + " " + col + " is off the board (rows 0.." + (BoardRows() - 1) + ", columns 0..8)";
		return null;
	}

	// ---- board geometry ----

	static bool TimeWater()
	{
		MapCreator creator = Object.FindObjectOfType<MapCreator>();
		return creator != null && creator.playMode == PlayMode.kPlayTimeWaterMode;
	}

	static int BoardRows()
	{
		return TimeWater() ? Constants.kMaxRowIndexWaterMode + 1 : Constants.kMaxRowIndexOtherMode + 1;
	}

	/// <summary>Screen point of a board cell's centre: row 0 is the top row (time water: the bottom row), column 0
	/// the rightmost column, 80 units a cell from firstBlock under pBlock.</summary>
	public static Vector3 CellScreenPoint(int row, int col)
	{
		MapCreator creator = Object.FindObjectOfType<MapCreator>();
		Vector3 fb = creator.firstBlock.transform.localPosition;
		Vector3 local = TimeWater() ? new Vector3(fb.x + 80 * (8 - col), fb.y + 80 * row, 0) : new Vector3(fb.x - 80 * col, fb.y - 80 * row, 0);
		Transform pBlock = creator.firstBlock.transform.parent;
		Vector3 s = pBlock.lossyScale;
		Vector3 world = pBlock.position + pBlock.rotation * new Vector3(local.x * s.x, local.y * s.y, 0);
		return GameObject.Find("Camera").GetComponent<Camera>().WorldToScreenPoint(world);
	}

	// ---- settling ----

	/// <summary>Runs at least 0.5 s of frames, then until nothing moves, no scene load is under way, the popups
	/// are quiet and an open win popup has shown no new star for 1.5 s; at most 15 s.</summary>
	void Settle()
	{
		string scene = Application.loadedLevelName;
		int stars = WinStars();
		int sinceChange = 0;
		for (int f = 0; f < MaxSettleFrames && !Engine.QuitRequested; f++)
		{
			Engine.Step(FrameTime);
			if (Application.loadedLevelName != scene || WinStars() != stars)
			{
				scene = Application.loadedLevelName;
				stars = WinStars();
				sinceChange = 0;
			}
			else
			{
				sinceChange++;
			}
			if (f + 1 >= MinSettleFrames && sinceChange >= (stars < 0 ? MinSettleFrames : StarsRestFrames) && Quiet())
				return;
		}
	}

	static bool Quiet()
	{
		string scene = Application.loadedLevelName;
		if (scene == "LoadingScene")
			return false;
		MapController map = Object.FindObjectOfType<MapController>();
		if (map != null && map.isPressedLevel && !map.pMessege.gameObject.activeSelf)
			return false;   // a level was picked: the scene changes after 1.5 s
		GameManager gm = Object.FindObjectOfType<GameManager>();
		if (gm == null || Time.timeScale == 0)
			return true;
		GameState s = gm.gameState;
		if (s == GameState.kStateLoading || s == GameState.kStateEndGame || s == GameState.kStateAutoGame || gm.CheckMoving())
			return false;
		if (s == GameState.kStateUsingItem && gm.touchState != TouchState.kStateTouchUseItem3)
			return false;
		foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy))
		{
			BlockController b = go.GetComponent<BlockController>();
			if (b != null && b.state != BlockState.kStateLoading && (b.isMoving || b.isRotate || Destroying(b.state)))
				return false;
			Animator a = go.GetComponent<Animator>();
			if (a != null && go.GetComponent<HelperController>() != null && !a.GetBool("invisible"))
				return false;   // an effect is playing
			if (a != null && go.GetComponent<ItemRenderer>() != null && !a.GetBool("invi"))
				return false;   // an item is playing
		}
		return true;
	}

	static bool Destroying(BlockState s)
	{
		return s == BlockState.kStateDestroyNormal || s == BlockState.kStateFrozenColorDestroy || s == BlockState.kStateGiftDestroy
			|| s == BlockState.kStateDestroyByItem1 || s == BlockState.kStateDestroyByItem2 || s == BlockState.kStateDestroyByItem4
			|| s == BlockState.kStateDestroyByItem5;
	}

	static int StarsShown(EndgameController end)
	{
		return end.lsStar.Count(s => !s.GetComponent<Animator>().GetBool("invisible"));
	}

	/// <summary>The stars shown on the open win popup, or -1 when no win popup is open.</summary>
	static int WinStars()
	{
		EndgameController end = Object.FindObjectOfType<EndgameController>();
		return end == null || !end.winPopup.activeSelf ? -1 : StarsShown(end);
	}

	// ---- the screen ----

	/// <summary>The scene name, the visible labels, the open panels and popups, and in a game its state and board.</summary>
	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		string scene = Application.loadedLevelName;
		sb.Append("== ").Append(scene).Append(" ==\n");
		Wrap(sb, Engine.Objects.Where(g => Visible(g) && !OnLevelButton(g)).Select(g => g.GetComponent<UILabel>())
			.Where(l => l != null && !string.IsNullOrEmpty(l.text)).Select(l => l.name + ": " + l.text));
		if (scene == "MapScene")
			MapLines(sb);
		if (scene == "LoadingScene")
			sb.Append("loading: ").Append((int)Math.Round(Find("loadingBar").GetComponent<UISlider>().value * 100)).Append("%\n");
		List<string> open = OpenPanels();
		if (open.Count > 0)
			sb.Append("open: ").Append(string.Join(", ", open)).Append('\n');
		GameManager gm = Object.FindObjectOfType<GameManager>();
		if (gm != null)
			GameLines(sb, gm);
		return sb.ToString().TrimEnd('\n');
	}

	/// <summary>Active, and not hidden by a zero x-scale on itself or a parent (NGUI's way of hiding here).</summary>
	static bool Visible(GameObject go)
	{
		if (!go.activeInHierarchy)
			return false;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.localScale.x == 0)
				return false;
		}
		return true;
	}

	static bool OnLevelButton(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.GetComponent<LevelController>() != null)
				return true;
		}
		return false;
	}

	static void Wrap(StringBuilder sb, IEnumerable<string> parts)
	{
		int width = 0;
		foreach (string p in parts)
		{
			string part = p.Replace('\n', ' ');
			if (width > 0 && width + part.Length + 3 > 100)
			{
				sb.Append('\n');
				width = 0;
			}
			if (width > 0)
			{
				sb.Append(" | ");
				width += 3;
			}
			sb.Append(part);
			width += part.Length;
		}
		if (width > 0)
			sb.Append('\n');
	}

	/// <summary>One token per level button: the stars of a completed level (*), cur (the level to play), or lock
	/// (a gate shows the star total over its requirement); then the mode of the button's sprite.</summary>
	static void MapLines(StringBuilder sb)
	{
		List<string> tokens = new List<string>();
		foreach (LevelController lc in Engine.Objects.Select(g => g.GetComponent<LevelController>()).Where(c => c != null))
		{
			Transform t = lc.transform;
			GameObject khoa = t.FindChild("khoa").gameObject;
			string token;
			if (khoa.activeSelf && khoa.GetComponent<Animator>().GetBool("isLocked"))
			{
				GameObject req = t.FindChild("lblStarReq").gameObject;
				token = "lock" + (req.activeSelf ? "(" + t.FindChild("lblStarTotal").GetComponent<UILabel>().text + req.GetComponent<UILabel>().text.Replace(" ", "") + ")" : "");
			}
			else if (t.FindChild("star").GetComponent<Animator>().GetInteger("State") == 0)
			{
				token = khoa.activeSelf ? "cur,opening" : "cur";
			}
			else
			{
				int stars = 0;
				for (int i = 1; i <= 3; i++)
				{
					Sprite sp = t.FindChild("star/star" + i).GetComponent<SpriteRenderer>().sprite;
					if (sp != null && sp.name.StartsWith("starFull"))
						stars++;
				}
				token = new string('*', stars) + new string('-', 3 - stars);
			}
			string sprite = lc.GetComponent<UIButton>().normalSprite;
			if (sprite == "nutbatsau")
				token += "(sau)";
			else if (sprite == "nutngapnuoc")
				token += "(water)";
			else if (sprite == "nutphabang")
				token += "(frozen)";
			tokens.Add(lc.level + ":" + token);
		}
		for (int i = 0; i < tokens.Count; i += 10)
			sb.Append("levels ").Append(string.Join(" ", tokens.Skip(i).Take(10))).Append('\n');
		CloudController cc = Object.FindObjectOfType<CloudController>();
		sb.Append("clouds left: ").Append(cc.lsCloud.Count(t => t.gameObject.activeSelf && t.GetComponent<Animator>().GetBool("isLocked"))).Append('\n');
	}

	static List<string> OpenPanels()
	{
		List<string> open = new List<string>();
		GameObject go = GameObject.Find("diagSetting");
		HomeController home = Object.FindObjectOfType<HomeController>();
		if (go != null && Visible(go))
			open.Add("diagSetting (settings" + (home.languageState == 1 ? ", language VN" : home.languageState == 2 ? ", language ENG" : "") + ")");
		go = GameObject.Find("imgV");
		if (go != null && go.transform.localScale.x == 0)
			open.Add("music off");
		foreach (string name in new[] { "pMessege", "pExit", "pTUT", "pTutItem", "hand", "pLighting" })
		{
			if (GameObject.Find(name) != null)
				open.Add(name == "pExit" ? "pExit (paused)" : name);
		}
		go = GameObject.Find("panelShop");
		if (go != null)
			open.Add("panelShop (" + (Find("moveTable").GetComponent<Animator>().GetBool("isActive") ? "more moves" : "items") + ")");
		go = GameObject.Find("itmLighting");
		if (go != null && !go.GetComponent<Animator>().GetBool("itmLightingOff"))
			open.Add("itmLighting (lightning skill)");
		for (int n = 1; n <= 5; n++)
		{
			go = GameObject.Find("imgItem" + n);
			if (go != null && go.transform.localScale.x != 0)
				open.Add("Item" + n + " selected");
		}
		if (GameObject.Find("shopLayer") != null)
			open.Add("shopLayer");
		ShopController shop = Object.FindObjectOfType<ShopController>();
		if (shop != null)
		{
			string[] tabs = { "none", "moves", "hammer", "shovel", "paint", "bomb", "chisel" };
			string tab = shop.iItem >= 0 && shop.iItem < tabs.Length ? tabs[shop.iItem] : "" + shop.iItem;
			open.Add("tab " + tab + (shop.iPack > 0 ? " pack " + shop.iPack : ""));
			if (shop.panelDialog.activeSelf)
				open.Add("panelDialog (" + (shop.confirmTable.transform.localScale.x != 0 ? "confirm" : shop.messTable.transform.localScale.x != 0 ? "message" : "empty") + ")");
			foreach (GameObject arrow in new[] { shop.imgBack, shop.imgNext })
			{
				if (arrow.activeSelf)
					open.Add(arrow.name);
			}
		}
		EndgameController end = Object.FindObjectOfType<EndgameController>();
		if (end != null)
			open.Add("endPopup " + (end.winPopup.activeSelf ? "win, stars " + StarsShown(end) : end.losePopup.activeSelf ? "lose" : ""));
		return open;
	}

	static void GameLines(StringBuilder sb, GameManager gm)
	{
		MapCreator creator = Object.FindObjectOfType<MapCreator>();
		bool water = TimeWater();
		sb.Append("mode ").Append(creator.playMode.ToString().Replace("kPlay", "").Replace("Mode", ""))
			.Append(" | state ").Append(gm.gameState.ToString().Replace("kState", ""))
			.Append(" | touch ").Append(gm.touchState.ToString().Replace("kStateTouch", ""))
			.Append(" | gifts left ").Append(gm.numGift);
		if (gm.lsPointStar != null && gm.lsPointStar.Count > 0)
			sb.Append(" | stars at ").Append(string.Join("/", gm.lsPointStar));
		List<string> glow = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BlockController>())
			.Where(b => b != null && b.state == BlockState.kStatePhatSang).Select(b => b.row + "," + b.column).ToList();
		if (glow.Count > 0)
			sb.Append(" | glowing ").Append(glow.Count > 3 ? glow.Count + " blocks" : string.Join(" ", glow));
		if (water)
			sb.Append(" | water ").Append((int)Math.Round((Find("water").transform.position.y + 1) * 50)).Append('%')
				.Append(" | time ").Append(gm.timePlay.ToString("0.0", CultureInfo.InvariantCulture)).Append(" of ").Append(gm.timeWater).Append(" s");
		if (Time.timeScale == 0)
			sb.Append(" | paused");
		sb.Append('\n');

		char[,] cells = BoardCells();
		int rows = cells.GetLength(0);
		sb.Append("    ");
		for (int c = 8; c >= 0; c--)
			sb.Append(' ').Append(c);
		sb.Append('\n');
		for (int i = 0; i < rows; i++)
		{
			int r = water ? rows - 1 - i : i;   // top of the screen first
			sb.Append(r.ToString().PadLeft(3)).Append(' ');
			for (int c = 8; c >= 0; c--)
				sb.Append(' ').Append(cells[r, c]);
			sb.Append('\n');
		}
	}

	/// <summary>The visible board by BlockController row and column: [row, column] letters, '.' for empty.</summary>
	public static char[,] BoardCells()
	{
		int rows = BoardRows();
		char[,] cells = new char[rows, 9];
		for (int r = 0; r < rows; r++)
			for (int c = 0; c < 9; c++)
				cells[r, c] = '.';
		GameManager gm = Object.FindObjectOfType<GameManager>();
		List<BlockController> blocks = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BlockController>())
			.Where(b => b != null && b.state != BlockState.kStateLoading && b.type != BlockTypes.kBlockTypeNone).ToList();
		// Blocks of the game's list win a shared cell (an ice block over its colour waiting below).
		foreach (BlockController b in blocks.OrderBy(b => gm != null && gm.lsBlock != null && gm.lsBlock.Contains(b) ? 1 : 0))
		{
			if (b.row >= 0 && b.row < rows && b.column >= 0 && b.column <= 8)
				cells[b.row, b.column] = Letter(b.type);
		}
		return cells;
	}

	/// <summary>O G P R Y V B colours (lowercase: locked), # ice, % frozen, $ gift, x grey stone, @ black stone, S SauHai.</summary>
	public static char Letter(BlockTypes type)
	{
		const string colours = "OGPRYVB";
		int t = (int)type;
		if (t >= 1 && t <= 7)
			return colours[t - 1];
		if (t >= 11 && t <= 17)
			return char.ToLowerInvariant(colours[t - 11]);
		if (t >= 111 && t <= 117)
			return '#';
		switch (type)
		{
			case BlockTypes.kBlockTypeFrozen: return '%';
			case BlockTypes.kBlockTypeGift: return '$';
			case BlockTypes.kBlockTypeDaXam: return 'x';
			case BlockTypes.kBlockTypeDaDen: return '@';
			case BlockTypes.kBlockTypeSauHai: return 'S';
			default: return '?';
		}
	}
}
