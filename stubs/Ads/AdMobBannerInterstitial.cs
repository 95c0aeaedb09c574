// Stand-in for the AdMob banner/interstitial plugin: no ad service here, so it shows nothing.
public class AdMobBannerInterstitial
{
    // Would show the banner ad; does nothing.
    public void ShowBanner()
    {
    }
}
