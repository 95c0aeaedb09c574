/*
 * Plays the game scenes through the Play base class. Each test opens a level with Level,
 * optionally seeding saved values given as key and value pairs. It then feeds Run command strings
 * such as tap, press, drag, wait and key. Finally it checks the 9 by 9 Board of characters, label
 * texts, saved values and fields of Gm. On the board, '.' is an empty cell, '$' a gift and letters
 * are colours.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The game scenes.</summary>
	public class GameTests : Play
	{
		[Fact]
		public void LevelIsSetUpFromTheDatabaseWithShuffledColours()
		{
			Level(12);
			MapCreator creator = Object.FindObjectOfType<MapCreator>();
			// Skipping entry 0 and sorting leaves exactly 1 to 7, so the last seven entries of
			// rdMap are a permutation of the seven colours.
			Assert.Equal(Enumerable.Range(1, 7), creator.rdMap.Skip(1).OrderBy(c => c));
			Assert.Equal(PlayMode.kPlayClassicMode, creator.playMode);
			Assert.Equal(new[] { 190, 340, 530 }, Gm.lsPointStar);
			Assert.Equal("34", Text("lblMove"));
			Assert.Equal("2", Text("lblRow"));
			// The layout is the screen picture from the bottom row up; its last code is the top-right cell (row 0,
			// column 0) and the first 18 codes are the two hidden rows.
			string[] codes = DBManager.shareManager.lsLevel.First(l => l.LevelID == 12).Material.Split(',');
			char[,] board = Board;
			for (int r = 0; r < 9; r++)
			{
				for (int c = 0; c < 9; c++)
				{
					// For row 0 column 0 this reads the last code, and for row 8 column 8 the code
					// 80 places before it. The 18 hidden-row codes at the start are never read
					// here.
					int code = int.Parse(codes[codes.Length - 1 - (r * 9 + c)]);
					// Code 0 is expected as '$', code 1000 as '.', and any other code goes through
					// rdMap to a colour letter.
					char expected = code == 0 ? '$' : code == 1000 ? '.' : Host.Letter((BlockTypes)creator.rdMap[code]);
					Assert.Equal(expected, board[r, c]);
				}
			}
		}

		[Fact]
		public void TapClearsTheGroupScoresUsesAMoveAndShowsTheCombo()
		{
			Level(1);
			char[,] before = Board;
			// Level 1 has an eight-block group at row 8 column 4.
			int n = Group(before, 8, 4);
			Assert.Equal(8, n);
			TapFrame(8, 4);
			Assert.False(Anim(Obj("comboGreat"), "invisible"));
			Run("wait 2");
			// For n = 8 the score is 8 × 9 × 5 = 360.
			Assert.Equal(n * (n + 1) * 5, Gm.winScore);
			// Level 1 opens with 14 moves, as the replay test also shows, so one tap leaves 13.
			Assert.Equal("13", Text("lblMove"));
			char[,] after = Board;
			Assert.Equal(Count(before, IsColour) - n, Count(after, IsColour));
			Assert.True(Fallen(after));
		}

		[Fact]
		public void ItemsSelectDeselectSwitchAreSpentAndOpenTheShopWhenNoneAreLeft()
		{
			// One item 1 and one item 4 are seeded, so both can be picked and item 1 runs out
			// after a single use.
			Level(8, "NUMITEM1", 1, "NUMITEM4", 1);
			Run("press Item1 PressedItem1");
			Assert.Equal(TouchState.kStateTouchUseItem1, Gm.touchState);
			Assert.True(Shown("imgItem1"));
			// Picking another item moves the selection and its marker; pressing the picked item
			// again clears it.
			Run("press Item4 PressedItem4");
			Assert.Equal(TouchState.kStateTouchUseItem4, Gm.touchState);
			Assert.False(Shown("imgItem1"));
			Assert.True(Shown("imgItem4"));
			Run("press Item4 PressedItem4");
			Assert.Equal(TouchState.kStateTouchNormal, Gm.touchState);
			Assert.False(Shown("imgItem4"));

			Run("press Item1 PressedItem1");
			int blocks = Count(Board, ch => ch != '.');
			// Item 1 removes exactly one block, not its whole group.
			Run("tap 8 4");
			Assert.Equal(blocks - 1, Count(Board, ch => ch != '.'));
			Assert.Equal(0, Saved("NUMITEM1"));
			Assert.Equal("+", Text("lblItem1"));
			Assert.Equal(TouchState.kStateTouchNormal, Gm.touchState);

			// With none left, the press opens the shop on the item table and saves SHOPBUY 1,
			// whereas running out of moves saves 1000.
			Run("press Item1 PressedItem1");
			Assert.True(Obj("panelShop").activeSelf);
			Assert.True(Anim(Obj("itemTable"), "isActive"));
			Assert.Equal(1, Saved("SHOPBUY"));
			Run("press ButtonController PressedEndInShopDiag");
			Assert.False(Obj("panelShop").activeSelf);
			Assert.False(Gm.isSetting);
		}

		[Theory]
		[InlineData(2, 2, 8, 4, 3)]
		[InlineData(3, 4, 4, 4, 5)]
		[InlineData(5, 1, 8, 8, 5)]
		[InlineData(6, 3, 8, 8, 5)]
		[InlineData(7, 5, 4, 8, 5)]
		public void ItemTutorialTeachesTheItemAndGivesSome(int level, int item, int row, int col, int given)
		{
			// TUT_ set to 0 leaves the tutorial still to be shown. The data give the item, the
			// cell it is used on, and how many of that item are held afterwards.
			Level(level, "TUT_" + level, 0);
			Assert.True(Obj("pTutItem").activeSelf);
			Assert.Equal(GameState.kStateTUT, Gm.gameState);
			Run("press GameManager PressedX");
			Assert.True(Obj("hand").activeSelf);
			Run("press Item" + item + " PressedItem" + item);
			// tutState goes to 2 once the item is picked and to 3 once it has been used.
			Assert.Equal(2, Gm.tutState);
			Run("tap " + row + " " + col);
			if (item == 3)
				Run("tap 0 0");   // the paint stops changing colour
			Assert.Equal(3, Gm.tutState);
			Assert.Equal(given, Saved("NUMITEM" + item));
			Run("press GameManager PressedX");
			Assert.False(Obj("pTutItem").activeSelf);
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
			Assert.Equal(1, Saved("TUT_" + level));
		}

		[Theory]
		[InlineData(1, 8, 4)]
		[InlineData(26, 2, 4)]
		public void FirstLevelTutorialsCloseWithTheirButton(int level, int row, int col)
		{
			Level(level, "TUT_" + level, 0);
			Assert.True(Obj("pTUT").activeSelf);
			Assert.Equal("0", Text("lblRow"));   // no hidden row is counted while the tutorial holds play
			// TUT_ is already saved as 1 while the panel is still open.
			Assert.Equal(1, Saved("TUT_" + level));
			char[,] before = Board;
			Assert.True(Group(before, row, col) > 1);
			Run("tap " + row + " " + col);   // the open tutorial takes the tap
			Assert.Equal(before, Board);
			Run("press ButtonController PressedExitInTUT");
			Assert.False(Obj("pTUT").activeSelf);
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
			Assert.False(Gm.isSetting);
		}

		[Fact]
		public void IdleHintMakesAMatchableBlockGlow()
		{
			Level(1);
			// A tap at row 0 column 0 leaves no glowing block at once. After five idle seconds
			// exactly one glows, and it sits in a group of two or more.
			Run("tap 0 0");
			Assert.Empty(Glowing());
			Run("wait 5");
			BlockController glow = Assert.Single(Glowing());
			Assert.True(Group(Board, glow.row, glow.column) >= 2);
		}

		static BlockController[] Glowing()
		{
			return Blocks(b => b.state == BlockState.kStatePhatSang);
		}

		[Fact]
		public void LightningComesWithABigGroupAndStrikesTheDraggedColour()
		{
			Level(17);
			Assert.True(Group(Board, 3, 5) >= Constants.kNumBlockForLighting);
			Run("tap 3 5");
			Assert.True(Obj("pLighting").activeSelf);
			Assert.Equal(GameState.kStatePopupLighting, Gm.gameState);
			Assert.Equal(1, Saved("isLighting"));
			Run("press diagLighting PressedExitInDiagLighting");
			Assert.Equal(GameState.kStateSkillLighting, Gm.gameState);
			Assert.False(Anim(Obj("itmLighting"), "itmLightingOff"));
			char[,] b = Board;
			int r = 0, c = 0;
			// Walks the board row by row for the first colour letter that appears at least twice,
			// so the drag has more than one cell to strike.
			while (!"OGPRYVB".Contains(b[r, c]) || Count(b, ch => ch == b[r, c]) < 2)
				if (++c == 9) { c = 0; r++; }
			char colour = b[r, c];
			Run("drag " + r + " " + c);
			Assert.Equal(0, Count(Board, ch => ch == colour));
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
		}

		[Fact]
		public void AGiftReachingTheBottomIsCollectedAndTheLastEndsTheLevel()
		{
			Level(1);
			Assert.Equal(1, Gm.numGift);
			Run("tap 8 4");
			// After the first tap the gift is at row 6 column 4; the second tap and three more
			// frames take it off the board.
			Assert.Equal('$', Board[6, 4]);
			TapFrame(8, 4);
			Host.Frames(3);
			Assert.Equal(0, Gm.numGift);
			Assert.Equal(0, Count(Board, ch => ch == '$'));
			Assert.True(Gm.gameState == GameState.kStateAutoGame || Gm.gameState == GameState.kStateEndGame);
		}

		[Fact]
		public void TimeWaterRisesAndTimeOutLoses()
		{
			Level(36);
			float start = Obj("water").transform.position.y;
			Run("wait 60");
			Assert.Equal(start + 1, Obj("water").transform.position.y, 1);
			Assert.Equal(GameState.kStatePlaying, Gm.gameState);
			// By 121 seconds in total the time is up and the level is lost.
			Run("wait 61");
			Assert.Equal(GameState.kStateLosing, Gm.gameState);
			Assert.True(Obj("losePopup").activeSelf);
		}

		[Theory]
		[InlineData("PressedPlayOn")]
		[InlineData("PressedExitInDiagMove")]
		public void OutOfMovesOffersMoreMoves(string handler)
		{
			Level(1);
			Gm.movePerLevel = 1;
			// With one move left, this tap spends it and the shop opens on the move table.
			Run("tap 5 8");
			Assert.True(Obj("panelShop").activeSelf);
			Assert.True(Anim(Obj("moveTable"), "isActive"));
			Assert.Equal(1000, Saved("SHOPBUY"));
			Run("press ButtonController " + handler);
			Assert.False(Obj("panelShop").activeSelf);
			// Playing on opens the shop layer on item 1 and saves isPlaying 1; closing the offer
			// loses the level instead.
			if (handler == "PressedPlayOn")
			{
				Assert.True(Obj("shopLayer").activeSelf);
				Assert.Equal(1, Object.FindObjectOfType<ShopController>().iItem);
				Assert.Equal(1, Saved("isPlaying"));
			}
			else
			{
				Assert.Equal(GameState.kStateLosing, Gm.gameState);
				Assert.True(Obj("losePopup").activeSelf);
			}
		}

		[Fact]
		public void WinClearsTheRestScoresLeftMovesAndSavesProgress()
		{
			// NEWLEVEL 1 makes level 1 the newest, so winning it moves NEWLEVEL to 2.
			Level(1, "NEWLEVEL", 1);
			Run("tap 8 4");
			Run("tap 8 4");
			Run("wait 10");
			Assert.True(Obj("winPopup").activeSelf);
			Assert.Equal(0, Count(Board, ch => ch != '.'));
			Assert.Equal(0, Gm.movePerLevel);
			// Blocks cleared one by one score like taps (saved in TOTALMONEY); the fire blast adds 1000 a move.
			int blast = Gm.winScore - Pref("TOTALMONEY");
			Assert.True(blast > 0 && blast % 1000 == 0);
			Assert.Equal("" + Gm.winScore, Text("lblEndScore"));
			Assert.Equal("" + Gm.winScore, Text("lblHighScore"));
			Assert.Equal(Gm.winScore, Saved("HIGHSCORELEVEL_1"));
			Assert.Equal(3, Object.FindObjectOfType<EndgameController>().lsStar.Count(s => !Anim(s, "invisible")));
			Assert.Equal(3, Saved("LEVEL1_STAR"));
			Assert.Equal(3, Saved("STARPURCHASE"));
			Assert.Equal(3, Saved("TOTALSTAR"));
			Assert.Equal(1, Saved("LEVELCOMPLETED"));
			Assert.Equal(2, Saved("NEWLEVEL"));
		}

		[Theory]
		[InlineData("PressedReplay", "GameScene")]
		[InlineData("PressedHome", "MapScene")]
		public void LosePopupReplaysOrGoesToTheMap(string handler, string scene)
		{
			Level(1);
			Gm.movePerLevel = 1;
			Run("tap 5 8");
			Run("press ButtonController PressedExitInDiagMove");
			Assert.True(Obj("losePopup").activeSelf);
			Assert.False(Obj("winPopup").activeSelf);
			Run("press endPopup " + handler);
			Assert.Equal(scene, Scene);
			// Replay reloads level 1 with its 14 moves, not the single move set above.
			if (scene == "GameScene")
				Assert.Equal(14, Gm.movePerLevel);
		}

		[Fact]
		public void EscapeOrExitPausesAndResumeGoesOn()
		{
			Level(1);
			// Escape pauses by setting timeScale to 0 and shows the exit panel; a second escape
			// and Resume both undo it.
			Run("key escape");
			Assert.Equal(0, Time.timeScale);
			Assert.True(Obj("pExit").activeSelf);
			Run("key escape");
			Assert.Equal(1, Time.timeScale);
			Assert.False(Obj("pExit").activeSelf);
			Run("press ButtonController PressedExit");
			Assert.Equal(0, Time.timeScale);
			Run("press ButtonController PressedResume");
			Assert.Equal(1, Time.timeScale);
			Assert.False(Obj("pExit").activeSelf);
			Assert.False(Gm.isSetting);
		}

		[Theory]
		[InlineData("PressedQuit", "MapScene")]
		[InlineData("PressedReplay", "GameScene")]
		public void PausedGameQuitsOrReplays(string handler, string scene)
		{
			Level(1);
			Run("tap 5 8");
			Run("press ButtonController PressedExit");
			Run("press ButtonController " + handler);
			Assert.Equal(scene, Scene);
			// Leaving a paused game by either button puts timeScale back to 1, and a replay starts
			// with no score.
			Assert.Equal(1, Time.timeScale);
			if (scene == "GameScene")
				Assert.Equal(0, Gm.winScore);
		}

		[Theory]
		[InlineData("Item1", 1, 5, "NUMITEM1")]
		[InlineData(null, 2, 7, null)]
		public void InGameShopBuysIntoTheRunningGame(string item, int pack, int gain, string key)
		{
			// STARPURCHASE 20 is seeded for the purchase. The item row buys five of item 1 through
			// pack 1; the other row spends the last move and buys seven moves through pack 2.
			Level(5, "STARPURCHASE", 20);
			if (item == null)
			{
				Gm.movePerLevel = 1;
				Run("tap 0 8");
			}
			else
			{
				Run("press " + item + " Pressed" + item);
			}
			// The count is read after the opening step, so only the purchase is measured.
			int before = item == null ? Gm.movePerLevel : Gm.numItem1;
			Run("press ButtonController PressedPlayOn");
			Run("press ShopController PressedPack" + pack);
			Run("press ShopController PressedBuy");
			Run("press ShopController PressedYESInConfirm");
			Assert.Equal(before + gain, item == null ? Gm.movePerLevel : Gm.numItem1);
			if (key != null)
				Assert.Equal(gain, Saved(key));
			Run("press ShopController PressedOKInMess");
			Run("press ShopController PressedX");
			Assert.False(Obj("shopLayer").activeSelf);
			Assert.False(Gm.isSetting);
		}

		// isPlaying 1 is left by an earlier visit to the in-game shop.
		[Theory]
		[InlineData("PressedShop", "ShopScene", 2, 8)]
		[InlineData("PressedBackInShop", "HomeScene", 2, 8)]
		[InlineData("PressedPlay", "GameScene", 2, 8)]
		[InlineData("PressedPlay", "GameScene_TimeWater", 30, 0)]   // the loading screen picks the scene
		[InlineData("PressedStart", "MapScene", 2, 8)]
		public void ButtonHandlersLoadTheirScenes(string handler, string scene, int level, int row)
		{
			Level(level, "isPlaying", 1);
			Run("tap " + row + " 4");
			Assert.True(Gm.winScore > 0);
			Run("press ButtonController " + handler);
			Assert.Equal(scene, Scene);
			if (scene.StartsWith("GameScene"))
				Assert.Equal(0, Gm.winScore);
			if (scene == "ShopScene")
				Assert.Equal(0, Pref("isPlaying"));
		}

		[Fact]
		public void MusicButtonResetsTheIdleTimeUnlessAnItemIsSelected()
		{
			Level(2, "NUMITEM2", 1);
			Run("wait 3");
			Run("press ButtonController PlayMusicButton");
			// After three idle seconds the music button resets the idle time. With item 2 picked
			// it does not, and the idle time passes 3.
			Assert.True(Gm.timeIdle < 1);
			Run("press Item2 PressedItem2");
			Run("wait 3");
			Run("press ButtonController PlayMusicButton");
			Assert.True(Gm.timeIdle > 3);
		}
	}
}
