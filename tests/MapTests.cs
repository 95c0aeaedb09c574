/*
 * Loads the map through Play.Map with seeded prefs, then inspects each level button, found by the
 * name "Level" plus its number, through child paths such as star/star1, khoa, lblLevel and the
 * star labels. Cloud visibility is read from CloudController.lsCloud and animator flags through
 * Anim. Other tests press levels or MapController handlers and follow the scene through the
 * loading screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The map and the loading screen.</summary>
	public class MapTests : Play
	{
		static Transform Button(int level, string child)
		{
			return Obj("Level" + level).transform.FindChild(child);
		}

		static string StarSprite(int level, int star)
		{
			return Button(level, "star/star" + star).GetComponent<SpriteRenderer>().sprite.name;
		}

		[Fact]
		public void ShowsMoneyStarsOverCompletedLevelsAndTheSavedScroll()
		{
			// Only completed levels count toward lblStar: LEVELCOMPLETED is 2, so 3 + 2 = 5 and
			// level 3's stars are left out.
			Map("STARPURCHASE", 7, "LEVELCOMPLETED", 2, "LEVEL1_STAR", 3, "LEVEL2_STAR", 2, "LEVEL3_STAR", 3,
				"ScroolX", 0.25f, "ScroolY", -0.5f);
			Assert.Equal("7", Text("gMoney"));
			Assert.Equal("5", Text("lblStar"));
			Vector3 p = Obj("scrollView").transform.position;
			Assert.Equal(0.25f, p.x, 4);
			Assert.Equal(-0.5f, p.y, 4);
		}

		[Fact]
		public void LevelButtonsShowLockCurrentStarsGatesAndAJustOpenedGate()
		{
			// NEWLEVEL 11 is the current level, 1 to 10 are completed, and unlock 1 marks level
			// 11's gate as just opened.
			Map("NEWLEVEL", 11, "LEVELCOMPLETED", 10, "LEVEL1_STAR", 3, "LEVEL2_STAR", 1, "TOTALSTAR", 25, "unlock", 1);
			Assert.Equal(new[] { "starFull1", "starFull2", "starFull3" }, new[] { StarSprite(1, 1), StarSprite(1, 2), StarSprite(1, 3) });
			Assert.Equal(new[] { "starFull1", "starEmpty2", "starEmpty3" }, new[] { StarSprite(2, 1), StarSprite(2, 2), StarSprite(2, 3) });
			// A completed level's star animator holds State 1; the current level's holds 0.
			Assert.Equal(1, Button(2, "star").GetComponent<Animator>().GetInteger("State"));
			Assert.Equal("2", Button(2, "lblLevel").GetComponent<UILabel>().text);
			Assert.False(Button(2, "khoa").gameObject.activeSelf);

			// Level 11, a gate just opened: current, its lock and cloud play the opening.
			Assert.Equal(0, Button(11, "star").GetComponent<Animator>().GetInteger("State"));
			Assert.True(Button(11, "khoa").gameObject.activeSelf);
			Assert.False(Anim(Button(11, "khoa").gameObject, "isLocked"));
			Vector3 cur = Obj("imgCurrLevel").transform.localPosition, b11 = Obj("Level11").transform.localPosition;
			// The current-level marker sits 100 units above level 11's button.
			Assert.Equal(b11.y + 100, cur.y);
			List<Transform> clouds = Object.FindObjectOfType<CloudController>().lsCloud;
			// The clouds before the opened gate are hidden, the gate's own cloud is still active
			// but playing its opening, and the next one stays locked.
			Assert.False(clouds[0].gameObject.activeSelf);
			Assert.False(Anim(clouds[1].gameObject, "isLocked"));
			Assert.True(clouds[2].gameObject.activeSelf && Anim(clouds[2].gameObject, "isLocked"));

			// Locked levels: no number, the lock; gates show the star total over their requirement.
			Assert.Equal(0, Button(12, "lblLevel").localScale.x);
			Assert.True(Anim(Button(12, "khoa").gameObject, "isLocked"));
			Assert.False(Button(12, "lblStarReq").gameObject.activeSelf);
			// Gate level 16 shows the 25 stars saved in TOTALSTAR over its need of 44.
			Assert.Equal("/ 44", Button(16, "lblStarReq").GetComponent<UILabel>().text);
			Assert.Equal("25", Button(16, "lblStarTotal").GetComponent<UILabel>().text);
			Assert.True(Button(16, "lblStarTotal").gameObject.activeSelf);
		}

		[Fact]
		public void LevelButtonSpritesFollowTheirMode()
		{
			// With every level open, each button's normal sprite follows its level's play mode,
			// and cloud1 is off.
			Map("NEWLEVEL", 50);
			var expected = new Dictionary<int, string> {
				{ 6, "nutchoithuong" }, { 7, "nutbatsau" }, { 18, "nutchoithuong" }, { 22, "nutbatsau" }, { 30, "nutngapnuoc" },
				{ 36, "nutngapnuoc" }, { 40, "nutphabang" }, { 48, "nutchoithuong" } };
			foreach (var e in expected)
				Assert.Equal(e.Value, Obj("Level" + e.Key).GetComponent<UIButton>().normalSprite);
			Assert.False(Obj("cloud1").activeSelf);
		}

		/// <summary>
		/// One fewer cloud is hidden when unlock is set: 11 with unlock 0 hides 2, with unlock 1
		/// hides 1, leaving the just-opened gate's cloud to its animation; 50 hides 10 or 9.
		/// </summary>
		[Theory]
		[InlineData(11, 0, 2)]
		[InlineData(11, 1, 1)]
		[InlineData(46, 0, 9)]
		[InlineData(50, 1, 9)]
		[InlineData(50, 0, 10)]
		public void CloudsGoUpToTheNewestGateLeavingAJustOpenedOneToItsAnimation(int newLevel, int unlock, int hidden)
		{
			Map("NEWLEVEL", newLevel, "LEVELCOMPLETED", newLevel - 1, "unlock", unlock);
			Assert.Equal(hidden, Object.FindObjectOfType<CloudController>().lsCloud.Count(c => !c.gameObject.activeSelf));
		}

		[Fact]
		public void PressingAnOpenLevelSavesItAndTheScrollThenLoadsAfterADelay()
		{
			// Pressing level 2 saves LEVELPLAY 2, clears unlock and keeps the float scroll, which
			// is read from PlayerPrefs because Saved parses only int lines.
			Map("NEWLEVEL", 3, "LEVELCOMPLETED", 2, "unlock", 1, "ScroolX", 0.25f);
			Obj("Level2").SendMessage("PressedLevel");
			Assert.Equal(2, Saved("LEVELPLAY"));
			Assert.Equal(0, Saved("unlock"));
			Assert.Equal(0.25f, PlayerPrefs.GetFloat("ScroolX"), 4);
			// The load waits between 1.4 s and 1.6 s.
			Host.Frames(1.4f);
			Assert.Equal("MapScene", Scene);
			Host.Frames(0.2f);
			Assert.Equal("LoadingScene", Scene);
		}

		[Theory]
		[InlineData(3, "Chưa mở khóa cấp độ này")]
		[InlineData(6, "Chưa đủ số sao để mở khóa cấp độ này")]
		public void LockedLevelGivesAMessageThatCloseDismisses(int level, string message)
		{
			// Level 3 lies past NEWLEVEL 2 and gets the first message; level 6 is a gate and gets
			// the second.
			Map("NEWLEVEL", 2, "LEVELCOMPLETED", 1);
			Run("press Level" + level + " PressedLevel");
			Assert.Equal(message, Text("lblMsg"));
			Assert.True(Obj("pMessege").activeSelf);
			// While the message is up, even an open level does not load.
			Run("press Level1 PressedLevel");
			Assert.Equal("MapScene", Scene);
			Run("press MapController CloseMessege");
			Assert.False(Obj("pMessege").activeSelf);
			Assert.False(Object.FindObjectOfType<MapController>().isPressedLevel);
		}

		[Fact]
		public void ShopButtonOpensTheShopOutsideAGame()
		{
			// Entering the shop from the map resets isPlaying to 0, and item6 stays hidden.
			Map("isPlaying", 1);
			Run("press MapController PressedShop");
			Assert.Equal("ShopScene", Scene);
			Assert.Equal(0, Saved("isPlaying"));
			Assert.False(Obj("item6").activeSelf);
		}

		[Fact]
		public void FreeMoneyShowsTheWallAndPaysNothing()
		{
			Map("STARPURCHASE", 2);
			// Pref reads PlayerPrefs, so the unchanged 2 shows that no money was added.
			Run("press MapController PressedFreeMoney");
			Assert.Equal("MapScene", Scene);
			Assert.Equal(2, Pref("STARPURCHASE"));
		}

		[Fact]
		public void BackKeyGoesHome()
		{
			Map();
			Run("key escape");
			Assert.Equal("HomeScene", Scene);
		}

		/// <summary>
		/// Levels 26 to 36 load the time-water scene, 37 the frozen one, and 25 and 46 the plain
		/// one.
		/// </summary>
		[Theory]
		[InlineData(25, "GameScene")]
		[InlineData(26, "GameScene_TimeWater")]
		[InlineData(36, "GameScene_TimeWater")]
		[InlineData(37, "GameScene_Frozen")]
		[InlineData(46, "GameScene")]
		public void LoadingPicksTheGameSceneAndTheBarFollows(int level, string scene)
		{
			Map("NEWLEVEL", 50);
			Obj("Level" + level).SendMessage("PressedLevel");
			List<float> bar = new List<float>();
			// Steps one frame at a time, up to 90 frames, sampling the bar only while the loading
			// scene is up; it must pass some partial value and never go back.
			for (int f = 0; f < 90 && !Scene.StartsWith("GameScene"); f++)
			{
				Host.Frames(Host.FrameTime);
				if (Scene == "LoadingScene")
					bar.Add(Obj("loadingBar").GetComponent<UISlider>().value);
			}
			Assert.Equal(scene, Scene);
			Assert.Contains(bar, v => v > 0 && v < 1);
			for (int i = 1; i < bar.Count; i++)
				Assert.True(bar[i] >= bar[i - 1]);
		}
	}
}
