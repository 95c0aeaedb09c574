/*
 * Checks BelvevioBuildSetting without a scene. It covers the default object handed out when no
 * asset exists, and how the package name, language code and banner and popup ad ids follow from
 * the selected platform, language and payment gateway. The constructor clears the cached static
 * instance through reflection. xUnit builds a fresh class object for every test, so each test
 * starts as a new app would.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>BelvevioBuildSetting, a plain class; and its branches.</summary>
	public class BuildSettingTests
	{
		public BuildSettingTests()
		{
			// Forget the cached instance, as in a fresh app.
			typeof(BelvevioBuildSetting).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		/// <summary>
		/// Gives every package and ad field its own value, so the expected string names the branch
		/// taken. With no gateways given, the list is empty and gateway id 0 points past its end.
		/// </summary>
		static BelvevioBuildSetting Make(int platform, int language, params string[] gateways)
		{
			BelvevioBuildSetting s = ScriptableObject.CreateInstance<BelvevioBuildSetting>();
			s.SelectedPlatformID = platform;
			s.SelectedLanguageID = language;
			s.AvailablePaymentGateway = gateways;
			s.AndroidViPackageName = "vn.android";
			s.AndroidEnPackageName = "en.android";
			s.WP8ViPackageName = "vn.wp8";
			s.WP8EnPackageName = "en.wp8";
			s.iOSViPackageName = "vn.ios";
			s.iOSEnPackageName = "en.ios";
			s.BannerAndroidVi = "banner-android-vi";
			s.BannerWp8En = "banner-wp8-en";
			s.BanneriOSVi = "banner-ios-vi";
			s.PopupAndroidEn = "popup-android-en";
			s.PopupWp8Vi = "popup-wp8-vi";
			s.PopupiOSEn = "popup-ios-en";
			return s;
		}

		[Fact]
		public void InstanceIsAKeptDefaultWhenThereIsNoAsset()
		{
			// With the cache cleared, the getter has to build a default, and the second read must
			// return that same object.
			BelvevioBuildSetting s = BelvevioBuildSetting.Instance;
			Assert.NotNull(s);
			Assert.Same(s, BelvevioBuildSetting.Instance);
			Assert.Equal("0", s.AppID);
			Assert.Equal(1, s.SelectedOrientationID);
			Assert.Equal(0, s.SelectedPlatformID);
			Assert.Equal("vi", s.GetLangCode());
			Assert.Empty(s.AvailablePaymentGateway);
		}

		[Theory]
		[InlineData(0, 0, "none", "vn.android")]
		[InlineData(0, 0, "gw", "gw.vn.android")]
		[InlineData(0, 1, null, "en.android")]
		[InlineData(0, 2, null, "")]
		[InlineData(1, 0, "none", "vn.wp8")]
		[InlineData(1, 0, "gw", "wp8.gw.vn.wp8")]
		[InlineData(1, 1, null, "en.wp8")]
		[InlineData(1, 2, null, "")]
		[InlineData(2, 0, null, "vn.ios")]
		[InlineData(2, 1, null, "en.ios")]
		[InlineData(2, 2, null, "")]
		[InlineData(3, 0, null, "")]
		public void PackageNameByPlatformLanguageAndGateway(int platform, int language, string gateway, string expected)
		{
			// Only Android and WP8 in Vietnamese read the gateway. The iOS and English rows pass
			// an empty list and still get a name. "gw" on WP8 gives "wp8.gw.vn.wp8".
			BelvevioBuildSetting s = gateway == null ? Make(platform, language) : Make(platform, language, gateway);
			Assert.Equal(expected, s.GetAppPackageName());
		}

		[Fact]
		public void GatewayNameNeedsAnEntryAtTheSelectedId()
		{
			BelvevioBuildSetting s = Make(0, 0);
			Assert.Throws<IndexOutOfRangeException>(() => s.PaymentGatewayName);
			Assert.Throws<IndexOutOfRangeException>(() => s.GetAppPackageName());
			s.AvailablePaymentGateway = new[] { "a", "b" };
			s.SelectedPaymentGatewayID = 1;
			Assert.Equal("b.vn.android", s.GetAppPackageName());
		}

		[Theory]
		[InlineData(0, "vi")]
		[InlineData(7, "en")]   // any other id, where the package and ad getters give ""
		public void LanguageCode(int language, string code)
		{
			Assert.Equal(code, Make(0, language).GetLangCode());
		}

		[Theory]
		[InlineData(0, 0, "banner-android-vi", "")]
		[InlineData(0, 1, "", "popup-android-en")]
		[InlineData(1, 0, "", "popup-wp8-vi")]
		[InlineData(1, 1, "banner-wp8-en", "")]
		[InlineData(2, 0, "banner-ios-vi", "")]
		[InlineData(2, 1, "", "popup-ios-en")]
		[InlineData(2, 5, "", "")]
		[InlineData(4, 0, "", "")]
		public void AdIdsFollowThePlatformAndLanguage(int platform, int language, string banner, string popup)
		{
			// Another settings object's platform is not read.
			BelvevioBuildSetting.Instance.SelectedPlatformID = 3 - platform % 3;
			// 3 - platform % 3 always picks another platform: 0 gives 3, 1 gives 2, 2 gives 1 and
			// 4 gives 2.
			BelvevioBuildSetting s = Make(platform, language);
			// ?? "" lets a missing id and an empty one pass alike.
			Assert.Equal(banner, s.GetBannerAdId() ?? "");
			Assert.Equal(popup, s.GetPopupAdId() ?? "");
		}
	}
}
