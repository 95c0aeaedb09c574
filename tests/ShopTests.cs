/*
 * Opens the shop from the map with a seeded star count and drives ShopController through press
 * commands, reading its selected tab (iItem) and pack (iPack), the three pack labels and the
 * dialog panels. A buy goes pack, then PressedBuy to open the confirmation, then yes or no. Yes
 * either spends stars and adds items or, with too few stars, only shows a message.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The shop screen; prices and a refused buy.</summary>
	public class ShopTests : Play
	{
		void Shop(int stars)
		{
			Map("STARPURCHASE", stars);
			Run("press MapController PressedShop");
			Assert.Equal("ShopScene", Scene);
		}

		/// <summary>
		/// Looked up on each use, so it always reflects the shop now loaded.
		/// </summary>
		static ShopController Controller { get { return Object.FindObjectOfType<ShopController>(); } }

		/// <summary>
		/// Reads the three labels of one row: name plus 1, 2 and 3.
		/// </summary>
		static string[] Labels(string name)
		{
			return new[] { Text(name + "1"), Text(name + "2"), Text(name + "3") };
		}

		[Fact]
		public void TabsShowTheirPacksAndPacksSelect()
		{
			Shop(0);
			Assert.Equal(5, Controller.iItem);   // the bomb tab opens first outside a game
			Run("press ShopController PressedItemXeng");
			Assert.Equal(3, Controller.iItem);
			Assert.Equal("xeng3", Obj("imgPack2").GetComponent<UISprite>().spriteName);
			Run("press ShopController PressedPack2");
			Assert.Equal(2, Controller.iPack);
		}

		/// <summary>
		/// Each tab's three packs show their star cost and a "+n" size; the bomb tab, for example,
		/// sells +3, +7 and +12 for 4, 8 and 13 stars.
		/// </summary>
		[Theory]
		[InlineData("PressedItemMove", "3 6 10", "+3 +7 +12")]
		[InlineData("PressedItemBua", "3 6 12", "+5 +10 +24")]
		[InlineData("PressedItemXeng", "3 6 10", "+3 +6 +10")]
		[InlineData("PressedItemDoiMau", "3 6 12", "+5 +10 +22")]
		[InlineData("PressedItemBom", "4 8 13", "+3 +7 +12")]
		[InlineData("PressedItemDuc", "3 6 10", "+3 +6 +10")]
		public void PricesAndSizesComeFromIAPCost(string tab, string costs, string sizes)
		{
			Shop(0);
			Run("press ShopController " + tab);
			Assert.Equal(costs.Split(' '), Labels("lblCoinPack"));
			Assert.Equal(sizes.Split(' '), Labels("lblPack"));
		}

		[Fact]
		public void YesSpendsStarsAndAddsThePack()
		{
			// On the bomb tab, pack 1 costs 4 of the 10 stars, leaving 6, and adds 3 to NUMITEM4.
			Shop(10);
			Run("press ShopController PressedPack1");
			Run("press ShopController PressedBuy");
			Assert.True(Obj("panelDialog").activeSelf);
			Assert.True(Shown("confirmTable"));
			Run("press ShopController PressedItemBua");   // ignored while the dialog is open
			Assert.Equal(5, Controller.iItem);
			Run("press ShopController PressedYESInConfirm");
			Assert.Equal(6, Saved("STARPURCHASE"));
			Assert.Equal(3, Saved("NUMITEM4"));
			Assert.Equal("6", Text("lblStarTot"));
			Assert.Equal("Giao dịch thành công!", Text("lblText"));
			Run("press ShopController PressedOKInMess");
			Assert.False(Obj("panelDialog").activeSelf);
		}

		[Fact]
		public void TooFewStarsRefuseTheBuy()
		{
			// 3 stars are below pack 1's cost of 4, so neither stars nor items change.
			Shop(3);
			Run("press ShopController PressedPack1");
			Run("press ShopController PressedBuy");
			Run("press ShopController PressedYESInConfirm");
			Assert.Equal("Không đủ sao!", Text("lblText"));
			Assert.True(Shown("messTable"));
			Assert.Equal(3, Pref("STARPURCHASE"));
			Assert.Equal(0, Pref("NUMITEM4"));
			Assert.Equal("3", Text("lblStarTot"));
		}

		[Fact]
		public void NoClosesTheDialogWithoutBuying()
		{
			Shop(10);
			Run("press ShopController PressedPack1");
			Run("press ShopController PressedBuy");
			Run("press ShopController PressedNOInConfirm");
			Assert.False(Obj("panelDialog").activeSelf);
			Assert.Equal(10, Pref("STARPURCHASE"));
			// With the dialog closed, tabs respond again: Bua selects item 2.
			Run("press ShopController PressedItemBua");
			Assert.Equal(2, Controller.iItem);
		}

		[Theory]
		[InlineData("press ShopController PressedX")]
		[InlineData("key escape")]
		public void CloseShutsTheDialogElseLeavesForTheMap(string close)
		{
			Shop(10);
			Run("press ShopController PressedPack1");
			Run("press ShopController PressedBuy");
			// The first close shuts the open dialog and keeps the shop; the second leaves for the
			// map.
			Run(close);
			Assert.Equal("ShopScene", Scene);
			Assert.False(Obj("panelDialog").activeSelf);
			Run(close);
			Assert.Equal("MapScene", Scene);
		}

		[Fact]
		public void ScrollArrowsFollowTheScrollBar()
		{
			Shop(0);
			Assert.False(Obj("imgBack").activeSelf);
			Assert.True(Obj("imgNext").activeSelf);
			// imgBack hides at scroll 0, imgNext at 1, and both show in between, in either
			// direction.
			Run("scroll 0.5");
			Assert.True(Obj("imgBack").activeSelf && Obj("imgNext").activeSelf);
			Run("scroll 1");
			Assert.True(Obj("imgBack").activeSelf);
			Assert.False(Obj("imgNext").activeSelf);
			Run("scroll 0.5");
			Assert.True(Obj("imgBack").activeSelf && Obj("imgNext").activeSelf);
			Run("scroll 0");
			Assert.False(Obj("imgBack").activeSelf);
			Assert.True(Obj("imgNext").activeSelf);
		}
	}
}
