using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The rules the game jobs rest on: matches and score, falling, column shifts, the rising board, the
	/// items' reach, breaking neighbours, SauHai, play modes, stars and unlocking.</summary>
	public class RuleTests : Play
	{
		[Theory]
		[InlineData(8, 3, 6, "comboCool")]
		[InlineData(9, 4, 5, "comboGreat")]
		[InlineData(12, 2, 5, "comboEx")]
		public void GroupScoresNTimesNPlusOneTimesFiveWithItsCombo(int level, int row, int col, string combo)
		{
			Level(level);
			int n = Group(Board, row, col), moves = Gm.movePerLevel;
			TapFrame(row, col);
			foreach (string c in new[] { "comboCool", "comboGreat", "comboEx" })
				Assert.Equal(c != combo, Anim(Obj(c), "invisible"));
			Assert.Equal(n * (n + 1) * 5, Gm.winScore);
			Assert.Equal(moves - 1, Gm.movePerLevel);
		}

		[Fact]
		public void ALoneBlockIsNotClearedAndCostsNoMove()
		{
			Level(4);
			char[,] before = Board;
			Assert.Equal(1, Group(before, 2, 2));
			Run("tap 2 2");
			Assert.Equal(before, Board);
			Assert.Equal(20, Gm.movePerLevel);
			Assert.Equal(0, Gm.winScore);
		}

		[Fact]
		public void AnEmptiedColumnMakesTheColumnsBesideItShift()
		{
			Level(9, "NUMITEM5", 1);
			char[,] before = Board;
			Run("press Item5 PressedItem5");
			Run("tap 0 4");
			Run("wait 1");
			char[,] after = Board;
			Assert.Equal("", Stack(after, 0));
			for (int c = 1; c <= 4; c++)
				Assert.Equal(Stack(before, c - 1), Stack(after, c));
			for (int c = 5; c <= 8; c++)
				Assert.Equal(Stack(before, c), Stack(after, c));
			Assert.True(Fallen(after));
		}

		[Fact]
		public void AnEmptyTopRowMakesTheBoardRiseAndRevealAHiddenRow()
		{
			Level(10, "NUMITEM2", 1);
			Assert.Equal("1", Text("lblRow"));
			Run("press Item2 PressedItem2");
			TapFrame(8, 4);
			MapCreator creator = Object.FindObjectOfType<MapCreator>();
			for (int f = 0; f < 300 && creator.totalRow != creator.visibleRow; f++)
				Engine.Step(Host.FrameTime);
			// The frame of the rise: a block lifted off the bottom row is no longer on the ground, so it can fall.
			Assert.Empty(Blocks(b => b.isGround && b.row < 8));
			Run("wait 1");
			Assert.Equal("0", Text("lblRow"));
			Assert.Equal(creator.visibleRow, creator.totalRow);
			// The hidden row is the layout's first nine codes (the bottom row of the picture, left to right).
			string[] codes = DBManager.shareManager.lsLevel.First(l => l.LevelID == 10).Material.Split(',');
			for (int c = 0; c < 9; c++)
			{
				int code = int.Parse(codes[8 - c]);
				if (code != 0)
					Assert.Equal(Host.Letter((BlockTypes)creator.rdMap[code]), Board[8, c]);
			}
			Assert.True(Count(Board, ch => ch == '.') < 9);
		}

		[Theory]
		[InlineData(1, 5, 4, 5, 5, 4, 4)]   // hammer: the block
		[InlineData(2, 6, 4, 6, 6, 0, 8)]   // shovel: the row
		[InlineData(4, 6, 4, 5, 7, 3, 5)]   // bomb: 3x3 around the block
		[InlineData(5, 6, 4, 1, 8, 4, 4)]   // chisel: the column (row 0 is empty)
		public void EachItemReachesItsCells(int item, int row, int col, int r0, int r1, int c0, int c1)
		{
			Level(8, "NUMITEM" + item, 2);
			Run("press Item" + item + " PressedItem" + item);
			TapFrame(row, col);
			Host.Frames(0.3f);   // the hammer strikes 0.3 s after the tap, the others at once; all go at 0.4 s
			BlockState[] destroying = { BlockState.kStateDestroyByItem1, BlockState.kStateDestroyByItem2, BlockState.kStateDestroyByItem4, BlockState.kStateDestroyByItem5 };
			var hit = Blocks(b => destroying.Contains(b.state))
				.Select(b => b.row * 10 + b.column).OrderBy(x => x);
			var expected = from r in Enumerable.Range(r0, r1 - r0 + 1) from c in Enumerable.Range(c0, c1 - c0 + 1) select r * 10 + c;
			Assert.Equal(expected, hit);
			Assert.Equal(1, Saved("NUMITEM" + item));
		}

		[Fact]
		public void AShovelTapOnAnEmptyCellKeepsTheItemAndTheBoardPlayable()
		{
			Level(4, "NUMITEM2", 1);
			Run("press Item2 PressedItem2");
			Run("tap 0 4");
			Assert.Equal(TouchState.kStateTouchUseItem2, Gm.touchState);
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
			Run("tap 7 2");
			Assert.Equal(0, Saved("NUMITEM2"));
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
		}

		[Fact]
		public void PaintTurnsTheBlockIntoTheColourShowingAtTheNextTap()
		{
			Level(8, "NUMITEM3", 1);
			Run("press Item3 PressedItem3");
			Run("tap 8 4");
			BlockController painted = Blocks(b => b.state == BlockState.kStateEffectByItem3).Single();
			Assert.Equal(8, painted.row);
			Assert.Equal(0, Saved("NUMITEM3"));
			BlockTypes showing = painted.rTransform.GetComponent<BlockRender>().type;
			Run("tap 0 4");
			Assert.Equal(Host.Letter(showing), Board[8, 4]);
			Assert.Equal(TouchState.kStateTouchNormal, Gm.touchState);
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
		}

		[Theory]
		[InlineData(8, 2, 4, "y")]    // locked blocks turn into their colour
		[InlineData(9, 2, 2, "x")]    // a grey stone goes
		[InlineData(37, 2, 3, "#")]   // ice turns into its colour
		public void ClearedGroupsBreakLockedIceAndGreyNeighbours(int level, int row, int col, string kinds)
		{
			Level(level);
			int before = Count(Board, kinds.Contains);
			Run("tap " + row + " " + col);
			Run("wait 1");
			Assert.True(Count(Board, kinds.Contains) < before);
			Assert.True(Fallen(Board));
		}

		[Theory]
		[InlineData(8, 4, 5, 2, 5, 5)]    // a locked block over the cleared group
		[InlineData(37, 1, 1, 1, 0, 2)]   // ice over a frozen block that breaks beside the group
		public void ALockedOrIceBlockOverABlockBreakingInTheSameTapFallsIntoTheGap(int level, int row, int col, int lockRow, int lockCol, int landRow)
		{
			Level(level);
			Assert.False(IsColour(Board[lockRow, lockCol]));
			Run("tap " + row + " " + col);
			Run("wait 1");
			Assert.True(IsColour(Board[landRow, lockCol]));
			Assert.True(Fallen(Board));
		}

		[Fact]
		public void TimeWaterLayoutsKeepTheirIceAndFrozenCodes()
		{
			// Level 26 with its first three codes (the bottom row's cells 8, 7, 6) made ice, frozen and ice.
			string script = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources/Game.sql");
			string original = System.IO.File.ReadAllText(script);
			System.IO.File.WriteAllText(script, original.Replace("(26, 26, '1,6,6,", "(26, 26, '111,-4,116,"));
			try
			{
				Level(26);
			}
			finally
			{
				System.IO.File.WriteAllText(script, original);
			}
			Assert.Equal("#%#", "" + Board[0, 8] + Board[0, 7] + Board[0, 6]);
		}

		[Fact]
		public void NoColumnShiftCarriesAGiftBeingCollected()
		{
			Level(32);
			foreach (string cell in new[] { "1 7", "2 4", "0 4" })
				Run("tap " + cell);
			Run("tap 1 2");   // the last gift goes while the columns beside it shift over
			Run("wait 10");
			Assert.True(Fallen(Board));
			Assert.True(Object.FindObjectOfType<EndgameController>().winPopup.activeSelf);
		}

		[Fact]
		public void SauHaiWithAClearPathUpIsCollected()
		{
			Level(7, "NUMITEM5", 1);
			Assert.Equal('S', Board[6, 2]);
			Assert.Equal(3, Gm.numGift);
			Run("press Item5 PressedItem5");
			Run("tap 0 2");
			Assert.Equal(2, Gm.numGift);
			Assert.Equal(1, Count(Board, ch => ch == 'S'));
		}

		[Fact]
		public async Task WithoutAColourPairTheIdleHintShowsNothingAndPlayGoesOn()
		{
			Level(4);
			foreach (BlockController b in Gm.lsBlock)
				b.type = BlockTypes.kBlockTypeDaXam;   // grey pairs are moves, but no colour pair is left to hint
			Task frames = Task.Run(() => Host.Frames(6));
			Assert.Same(frames, await Task.WhenAny(frames, Task.Delay(30000)));   // else the idle hint never returned
			Assert.Empty(Blocks(b => b.state == BlockState.kStatePhatSang));
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
		}

		[Fact]
		public void AStrikeSpreadsPastAGoneNeighbourToTheLitBlockAfterIt()
		{
			Level(17);
			BlockController struck = Blocks(b => b.row == 0 && b.column == 1).Single();
			BlockController lit = Blocks(b => b.row == 0 && b.column == 2).Single();
			BlockController gone = Blocks(b => b.row == 0 && b.column == 8).Single();
			Assert.Equal(struck.type, lit.type);
			Object.Destroy(gone.gameObject);
			Engine.Step(Host.FrameTime);
			struck.lsNearblock = new List<BlockController> { gone, lit };
			lit.ChangeState(BlockState.kStateLighting);
			struck.ChangeState(BlockState.kStateDestroyNormal);
			Assert.Equal(BlockState.kStateDestroyNormal, lit.state);
		}

		[Fact]
		public void LightningSkipsThePopupAfterTheFirstTime()
		{
			Level(17, "isLighting", 1);
			Run("tap 3 5");
			Assert.False(Obj("pLighting").activeSelf);
			Assert.Equal(GameState.kStateSkillLighting, Gm.gameState);
		}

		[Theory]
		[InlineData(7, PlayMode.kPlaySauHaiMode, 29, 0, 9)]
		[InlineData(11, PlayMode.kPlayClassicMode, 30, 0, 9)]
		[InlineData(20, PlayMode.kPlaySauHaiMode, 24, 0, 9)]
		[InlineData(26, PlayMode.kPlayTimeWaterMode, 14, 180, 5)]
		[InlineData(36, PlayMode.kPlayTimeWaterMode, 18, 120, 5)]
		[InlineData(37, PlayMode.kPlayClassicMode, 26, 0, 9)]
		public void LevelsHaveTheirModeMovesTimeAndRows(int level, PlayMode mode, int moves, int time, int rows)
		{
			Level(level);
			Assert.Equal(mode, Gm.playMode);
			Assert.Equal(moves, Gm.movePerLevel);
			Assert.Equal(time, Gm.timeWater);
			Assert.Equal(rows, Object.FindObjectOfType<MapCreator>().visibleRow);
		}

		// Level 5 (stars at 170/310/480) with 3 stars on each of levels 1-4; its gate, level 6, needs 15 stars.
		[Theory]
		[InlineData(4, 5, 0, 100, 0, 0, 5, 0)]   // no star: none saved; completed, 12 stars keep the gate shut
		[InlineData(4, 5, 0, 320, 2, 2, 5, 0)]   // 2 stars saved and added; 14 stars keep the gate shut
		[InlineData(4, 5, 0, 480, 3, 3, 6, 1)]   // 15 stars open level 6 and set the unlock flag
		[InlineData(5, 6, 3, 200, 3, 0, 6, 0)]   // a replay with fewer stars saves and adds nothing
		[InlineData(5, 5, 2, 480, 3, 3, 6, 1)]   // a replay to 3 stars adds all 3 and opens the gate
		public void WinsSaveOnlyBetterStarsAndOpenTheGateWithEnoughStars(int completed, int newLevel, int had, int score,
			int star, int added, int nextLevel, int unlock)
		{
			Level(5, "LEVEL1_STAR", 3, "LEVEL2_STAR", 3, "LEVEL3_STAR", 3, "LEVEL4_STAR", 3, "LEVEL5_STAR", had,
				"LEVELCOMPLETED", completed, "NEWLEVEL", newLevel, "STARPURCHASE", 10);
			Gm.winScore = score;
			Gm.gameState = GameState.kStateWinning;
			Gm.ShowPopUp();
			Run("wait 4");
			int won = new[] { 170, 310, 480 }.Count(p => score >= p);
			Assert.Equal(won, Object.FindObjectOfType<EndgameController>().lsStar.Count(s => !Anim(s, "invisible")));
			Assert.Equal(star, Pref("LEVEL5_STAR"));
			Assert.Equal(10 + added, Pref("STARPURCHASE"));
			Assert.Equal(5, Pref("LEVELCOMPLETED"));
			Assert.Equal(nextLevel, Pref("NEWLEVEL"));
			Assert.Equal(unlock, Pref("unlock"));
			Assert.Equal(12 + star, Pref("TOTALSTAR"));
		}
	}
}
