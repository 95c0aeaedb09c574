using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Base of the tests that play through the host: each test has its own PlayerPrefs file (written before the
	/// first scene loads, deleted afterwards) and the fixed seed.
	/// </summary>
	public abstract class Play : IDisposable
	{
		public const int Seed = 1;
		protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "blocktests-" + Guid.NewGuid().ToString("N") + ".txt");
		protected Host Host;

		public void Dispose()
		{
			PlayerPrefs.FilePath = null;
			File.Delete(PrefsPath);
		}

		/// <summary>Saves the progress given as key, value pairs (int or float; a later pair wins) and opens HomeScene.</summary>
		protected void Home(params object[] prefs)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < prefs.Length; i += 2)
				sb.Append(prefs[i + 1] is float ? "f\t" : "i\t").Append(prefs[i]).Append('\t')
					.Append(Convert.ToString(prefs[i + 1], CultureInfo.InvariantCulture)).Append('\n');
			File.WriteAllText(PrefsPath, sb.ToString());
			Host = new Host(PrefsPath, Seed);
			Assert.Equal("HomeScene", Scene);
		}

		protected void Map(params object[] prefs)
		{
			Home(prefs);
			Run("press HomeController PressedStart");
			Assert.Equal("MapScene", Scene);
		}

		/// <summary>Opens level n through the map, with every level open and its tutorial seen unless prefs say otherwise.</summary>
		protected void Level(int n, params object[] prefs)
		{
			Map(new object[] { "NEWLEVEL", 50, "TUT_" + n, 1 }.Concat(prefs).ToArray());
			Run("press Level" + n + " PressedLevel");
			Assert.StartsWith("GameScene", Scene);
		}

		/// <summary>Runs a host command that must be accepted and raise no script error; returns the screen.</summary>
		protected string Run(string command)
		{
			string screen = Host.Run(command);
			Assert.StartsWith("== ", screen);
			Assert.DoesNotContain("script error", screen);
			return screen;
		}

		/// <summary>One frame with a touch at that cell: the frame in which the game handles the tap.</summary>
		protected static void TapFrame(int row, int col)
		{
			Input.SetMouseDown(Host.CellScreenPoint(row, col));
			Engine.Step(Host.FrameTime);
		}

		protected static string Scene { get { return Application.loadedLevelName; } }
		protected static GameManager Gm { get { return GameManager.shareManager; } }
		protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }
		protected static GameObject Obj(string name) { return Host.Find(name); }
		protected static string Text(string name) { return Obj(name).GetComponent<UILabel>().text; }
		protected static bool Shown(string name) { return Obj(name).transform.localScale.x != 0; }
		protected static bool Anim(GameObject go, string name) { return go.GetComponent<Animator>().GetBool(name); }
		protected static char[,] Board { get { return Host.BoardCells(); } }

		/// <summary>The blocks in play (active).</summary>
		protected static BlockController[] Blocks(Func<BlockController, bool> which)
		{
			return Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BlockController>())
				.Where(b => b != null && which(b)).ToArray();
		}

		/// <summary>The value written to the prefs file, or null when the key is not in it.</summary>
		protected int? Saved(string key)
		{
			string line = File.Exists(PrefsPath) ? File.ReadAllLines(PrefsPath).FirstOrDefault(l => l.StartsWith("i\t" + key + "\t")) : null;
			return line == null ? (int?)null : int.Parse(line.Split('\t')[2]);
		}

		protected static bool IsColour(char c) { return "OGPRYVB".IndexOf(c) >= 0; }

		protected static int Count(char[,] board, Func<char, bool> which)
		{
			return board.Cast<char>().Count(which);
		}

		/// <summary>A column's blocks from the bottom row up, empty cells left out.</summary>
		protected static string Stack(char[,] board, int col)
		{
			StringBuilder sb = new StringBuilder();
			for (int r = board.GetLength(0) - 1; r >= 0; r--)
				if (board[r, col] != '.')
					sb.Append(board[r, col]);
			return sb.ToString();
		}

		/// <summary>True when no column has an empty cell under a block: everything has fallen (time water, 5 rows:
		/// row 0 is the bottom).</summary>
		protected static bool Fallen(char[,] board)
		{
			int rows = board.GetLength(0), up = rows == Constants.kMaxRowIndexWaterMode + 1 ? 1 : -1;
			for (int c = 0; c < 9; c++)
				for (int r = 0; r < rows; r++)
					if (r + up >= 0 && r + up < rows && board[r, c] == '.' && board[r + up, c] != '.')
						return false;
			return true;
		}

		/// <summary>The size of the same-letter group connected to that cell.</summary>
		protected static int Group(char[,] board, int row, int col)
		{
			bool[,] seen = new bool[board.GetLength(0), 9];
			return Fill(board, seen, row, col, board[row, col]);
		}

		static int Fill(char[,] b, bool[,] seen, int r, int c, char letter)
		{
			if (r < 0 || r >= b.GetLength(0) || c < 0 || c > 8 || seen[r, c] || b[r, c] != letter)
				return 0;
			seen[r, c] = true;
			return 1 + Fill(b, seen, r + 1, c, letter) + Fill(b, seen, r - 1, c, letter) + Fill(b, seen, r, c + 1, letter) + Fill(b, seen, r, c - 1, letter);
		}
	}
}
