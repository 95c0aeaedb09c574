/*
 * Drives the home screen through the Play base. Each test seeds the prefs file with Home(...),
 * sends press or key commands to HomeController handlers through Run, then checks dialog
 * visibility (a nonzero x scale), the prefs file, the audio listener or the loaded scene. Saved
 * reads the file itself, so a null shows a key not yet written.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The home screen.</summary>
	public class HomeTests : Play
	{
		[Fact]
		public void SettingsOpenAndCloseAndExitSavesThem()
		{
			Home();
			// PressedSetting toggles the dialog: open, close, then open again for the exit check.
			Run("press HomeController PressedSetting");
			Assert.True(Shown("diagSetting"));
			Run("press HomeController PressedSetting");
			Assert.False(Shown("diagSetting"));
			Run("press HomeController PressedSetting");
			// The dialog is open, but nothing has reached the prefs file yet.
			Assert.Null(Saved("MUSIC"));
			Run("press HomeController PressedExit");
			Assert.False(Shown("diagSetting"));
			// With nothing changed, exit writes MUSIC and LANGUAGE as 0.
			Assert.Equal(0, Saved("MUSIC"));
			Assert.Equal(0, Saved("LANGUAGE"));
			Assert.False(Object.FindObjectOfType<HomeController>().isShowSetting);
		}

		[Fact]
		public void MusicToggleMutesAndTheSavedValueAppliesAtStart()
		{
			// A seeded MUSIC of 1 starts muted: no imgV, the listener paused, volume 0.
			Home("MUSIC", 1);
			Assert.False(Shown("imgV"));
			Assert.True(AudioListener.pause);
			Assert.Equal(0, AudioListener.volume);
			Run("press HomeController PressedSetting");
			Run("press HomeController PressedMusic");
			Assert.True(Shown("imgV"));
			Assert.False(AudioListener.pause);
			Assert.Equal(1, AudioListener.volume);
			// This 1 is still the seeded line, since the music press has not rewritten the file;
			// exit then writes 0, the unmuted state.
			Assert.Equal(1, Saved("MUSIC"));
			Run("press HomeController PressedExit");
			Assert.Equal(0, Saved("MUSIC"));
		}

		[Fact]
		public void LanguageButtonsSetTheStateThatExitSaves()
		{
			Home();
			HomeController home = Object.FindObjectOfType<HomeController>();
			Run("press HomeController PressedSetting");
			Run("press HomeController PressedLanguageVN");
			// VN sets state 1 and ENG state 2, held in memory until exit.
			Assert.Equal(1, home.languageState);
			Run("press HomeController PressedLanguageENG");
			Assert.Equal(2, home.languageState);
			Assert.Null(Saved("LANGUAGE"));
			Run("press HomeController PressedExit");
			Assert.Equal(2, Saved("LANGUAGE"));
		}

		[Fact]
		public void StartLoadsTheMapButNotWhileSettingsAreOpen()
		{
			Home();
			Run("press HomeController PressedSetting");
			// Start is ignored while the settings dialog is open.
			Run("press HomeController PressedStart");
			Assert.Equal("HomeScene", Scene);
			Run("press HomeController PressedSetting");
			Run("press HomeController PressedStart");
			Assert.Equal("MapScene", Scene);
		}

		[Theory]
		[InlineData("PressedReset")]
		[InlineData("PressedABC")]
		public void ResetDeletesAllProgress(string handler)
		{
			// Both handlers must empty the prefs file, whatever was seeded.
			Home("NEWLEVEL", 7, "LEVEL1_STAR", 3, "STARPURCHASE", 9);
			Run("press HomeController " + handler);
			Assert.Equal("", System.IO.File.ReadAllText(PrefsPath));
			Assert.Equal(0, Pref("NEWLEVEL"));
		}

		[Fact]
		public void HackOpensEveryLevelAndGivesFiftyOfEachItem()
		{
			Home();
			// HACK writes NEWLEVEL 50 and 50 of each NUMITEM1 to NUMITEM5; the map then shows
			// level 50 without its khoa child.
			Run("press HomeController PressedHACK");
			Assert.Equal(50, Saved("NEWLEVEL"));
			for (int n = 1; n <= 5; n++)
				Assert.Equal(50, Saved("NUMITEM" + n));
			Run("press HomeController PressedStart");
			Assert.False(Obj("Level50").transform.FindChild("khoa").gameObject.activeSelf);
		}

		[Fact]
		public void BackKeyClosesSettingsElseQuits()
		{
			Home();
			Run("press HomeController PressedSetting");
			Run("key escape");
			Assert.False(Shown("diagSetting"));
			Assert.False(Host.QuitRequested);
			// Host.Run is called directly, skipping the screen checks that Run adds.
			Host.Run("key escape");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void OfferWallRewardAddsToTheMoney()
		{
			Home("STARPURCHASE", 4);
			// The reward of 6 is added to the seeded 4 and written at once, so the map shows 10.
			AppWallManager.OnReward(6);
			Assert.Equal(10, Saved("STARPURCHASE"));
			Run("press HomeController PressedStart");
			Assert.Equal("10", Text("gMoney"));
		}
	}
}
