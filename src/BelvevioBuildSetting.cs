/*
 * Holds per-platform, per-language build settings as a Unity ScriptableObject, loaded once from
 * Resources through the lazy Instance property. The selected platform, language and payment
 * gateway ids pick which stored string the getters return. Platform 0 reads the Android fields, 1
 * the WP8 fields and 2 the iOS fields, while language 0 reads the Vi fields and 1 the En fields.
 * Any other id combination makes the getters return an empty string. AppInfo and AppInfos are
 * plain containers that group the same kinds of strings per platform and language.
 */
using System;

using UnityEngine;

/// <summary>
/// Plain data holder for one platform and language pair: title, package name, ad ids, keystore and
/// the like.
/// </summary>
public class AppInfo
{
    public string title;
    public string package_name;
    public string fb_id;
    public string google_analytic;
    public string keystore;
    public string keystoreName;
    public string banner;
	public string popup;
}


/// <summary>
/// Groups one AppInfo per platform and language, plus a single icon path shared by all of them.
/// </summary>
public class AppInfos
{
	public AppInfo androidVI;
	public AppInfo androidEN;
	public AppInfo wp8VI;
	public AppInfo wp8EN;
	public AppInfo iOSVI;
	public AppInfo iOSEN;
	public string icon;
}

public class BelvevioBuildSetting : ScriptableObject
{
	private const string belvevioBuildSettingsAssetName = "BelvevioBuildSettings";
	private const string belvevioBuildSettingsPath = "BelvevioBuild/Resources";
	private const string belvevioBuildTempPath = "BelvevioBuild/Temps";
	private const string belvevioBuildSettingsAssetExtension = ".asset";
	/// <summary>
	/// Cached singleton, filled on the first Instance access and returned unchanged after that.
	/// </summary>
	private static BelvevioBuildSetting instance;

	[SerializeField] private int _selectedPlatformID;
	[SerializeField] private int _selectedOrientationID;
	[SerializeField] private int _selectedLanguageID;
	[SerializeField] private int _selectedPaymentGatewayID;
	[SerializeField] public string AdcolonyAppId;
	[SerializeField] public string AdcolonyZoneId;

	[SerializeField] public string KeystoreEnFullPath;
	[SerializeField] public string KeystoreViFullPath;
	[SerializeField] public string KeystoreEnName;
	[SerializeField] public string KeystoreViName;

	[SerializeField] public string AppID;

	[SerializeField] public string AndroidViTitle;
	[SerializeField] public string AndroidViPackageName;
	[SerializeField] public string AndroidViFacebookID;
	[SerializeField] public string AndroidViGA;
	[SerializeField] public string AndroidViKeyStore;

	[SerializeField] public string AndroidEnTitle;
	[SerializeField] public string AndroidEnPackageName;
    [SerializeField] public string AndroidEnFacebookID;
	[SerializeField] public string AndroidEnGA;
	[SerializeField] public string AndroidEnKeyStore;

	[SerializeField] public string WP8ViTitle;
	[SerializeField] public string WP8ViFacebookID;
	[SerializeField] public string WP8ViGA;
	[SerializeField] public string WP8ViPackageName;

	[SerializeField] public string WP8EnTitle;
	[SerializeField] public string WP8EnFacebookID;
	[SerializeField] public string WP8EnGA;
	[SerializeField] public string WP8EnPackageName;

    [SerializeField] public string iOSViTitle;
	[SerializeField] public string iOSViPackageName;
    [SerializeField] public string iOSViFacebookID;
	[SerializeField] public string iOSViGA;

	[SerializeField] public string iOSEnTitle;
	[SerializeField] public string iOSEnPackageName;
    [SerializeField] public string iOSEnFacebookID;
	[SerializeField] public string iOSEnGA;

	[SerializeField] public string IconFilePath;
	[SerializeField] public string BundleVersion;
	public string BuildIconPath = "Assets/BelvevioBuild/Temps/icon.png";

	[SerializeField] public string BannerAndroidVi;
	[SerializeField] public string BannerAndroidEn;

	[SerializeField] public string BanneriOSVi;
	[SerializeField] public string BanneriOSEn;

	[SerializeField] public string BannerWp8Vi;
	[SerializeField] public string BannerWp8En;

	[SerializeField] public string PopupAndroidVi;
	[SerializeField] public string PopupAndroidEn;

	[SerializeField] public string PopupiOSVi;
	[SerializeField] public string PopupiOSEn;

	[SerializeField] public string PopupWp8Vi;
	[SerializeField] public string PopupWp8En;

	[SerializeField] public bool ShowBanner;
	[SerializeField] public bool ShowPopup;

	public string[] AvailablePaymentGateway = new string[0];

	public static BelvevioBuildSetting Instance
	{
		get
		{
			if (BelvevioBuildSetting.instance == null)
			{
				// Resources.Load searches every Resources folder for an asset with this name; the
				// "as" cast yields null if the asset is missing or is of another type.
				BelvevioBuildSetting belvevioBuildSetting = instance = (Resources.Load(BelvevioBuildSetting.belvevioBuildSettingsAssetName) as BelvevioBuildSetting);
				if (belvevioBuildSetting == null)
				{
					// Fallback when no asset is found: an in-memory instance with AppID "0" and
					// orientation 1. It is cached in instance but not saved as an asset.
					instance = ScriptableObject.CreateInstance<BelvevioBuildSetting>();
					instance.AppID = "0";
					instance._selectedOrientationID = 1;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Platform 0 or 1 with language 0 prefixes the payment gateway name unless it is "none". For
	/// example, gateway "x" and package "com.a" give "x.com.a" on Android and "wp8.x.com.a" on WP8.
	/// The En and iOS branches ignore the gateway.
	/// </summary>
	public string GetAppPackageName()
	{
		switch (_selectedPlatformID)
		{
		case 0:
			switch (SelectedLanguageID)
			{
			case 0:
				{
					// The comparison is case-sensitive, so only the exact "none" skips the prefix;
					// a null gateway entry would throw here.
					if(PaymentGatewayName.Equals("none")){
                         return AndroidViPackageName;
					}
					else{
						return PaymentGatewayName+"."+AndroidViPackageName;
					}
				}
			case 1:
				return AndroidEnPackageName;
			default:
				return string.Empty;
			}
		case 1:
			switch (SelectedLanguageID)
			{
			case 0:
				{
                    		if(PaymentGatewayName.Equals("none")){
						return WP8ViPackageName;
					}
					else{
						return "wp8."+PaymentGatewayName+"."+WP8ViPackageName;
					}
					}
			case 1:
				return WP8EnPackageName;
			default:
				return string.Empty;
			}
		case 2:
			switch (SelectedLanguageID)
			{
			case 0:
				return iOSViPackageName;
			case 1:
				return iOSEnPackageName;
			default:
				return string.Empty;
			}
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Every language id other than 0 maps to "en", unlike the getters, which return empty for
	/// unknown ids.
	/// </summary>
	public string GetLangCode()
	{
		if (SelectedLanguageID == 0)
			return "vi";
		else
			return "en";
	}

	/// <summary>
	/// Uses the same platform and language table as GetBannerAdId, but reads the Popup fields.
	/// </summary>
	public string GetPopupAdId()
	{
		switch (SelectedPlatformID)
		{
		case 0:
			switch (SelectedLanguageID)
			{
			case 0:
				return PopupAndroidVi;
			case 1:
				return PopupAndroidEn;
			default:
				return string.Empty;
			}
		case 1:
			switch (SelectedLanguageID)
			{
			case 0:
				return PopupWp8Vi;
			case 1:
				return PopupWp8En;
			default:
				return string.Empty;
			}
		case 2:
			switch (SelectedLanguageID)
			{
			case 0:
				return PopupiOSVi;
			case 1:
				return PopupiOSEn;
			default:
				return string.Empty;
			}
		default:
			return string.Empty;
		}
	}

	public string GetBannerAdId()
	{
		switch (SelectedPlatformID)
		{
		case 0:
			switch (SelectedLanguageID)
			{
			case 0:
				return BannerAndroidVi;
			case 1:
				return BannerAndroidEn;
			default:
				return string.Empty;
			}
		case 1:
			switch (SelectedLanguageID)
			{
			case 0:
				return BannerWp8Vi;
			case 1:
				return BannerWp8En;
			default:
				return string.Empty;
			}
		case 2:
			switch (SelectedLanguageID)
			{
			case 0:
				return BanneriOSVi;
			case 1:
				return BanneriOSEn;
			default:
				return string.Empty;
			}
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Every Selected*ID setter calls this method, but its body is empty, so the setters only store
	/// the value.
	/// </summary>
	private static void DirtyEditor()
	{
	}

	public int SelectedPlatformID
	{
		get
		{
			return _selectedPlatformID;
		}
		set
		{
			_selectedPlatformID = value;
			DirtyEditor();
		}
	}

	public int SelectedOrientationID
	{
		get
		{
			return _selectedOrientationID;
		}
		set
		{
			_selectedOrientationID = value;
			DirtyEditor();
		}
	}

	public int SelectedLanguageID
	{
		get
		{
			return _selectedLanguageID;
		}
		set
		{
			_selectedLanguageID = value;
			DirtyEditor();
		}
	}

	public int SelectedPaymentGatewayID
	{
		get
		{
			return _selectedPaymentGatewayID;
		}
		set
		{
			_selectedPaymentGatewayID = value;
			DirtyEditor();
		}
	}

	/// <summary>
	/// Has no bounds check, so any id outside AvailablePaymentGateway throws. With the default
	/// empty array even id 0 throws, which means the array must be filled before GetAppPackageName
	/// takes a language-0 Android or WP8 branch.
	/// </summary>
	public string PaymentGatewayName
	{
		get{
			return AvailablePaymentGateway[_selectedPaymentGatewayID];
		}
	}

}
