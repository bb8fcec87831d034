// Stand-in for the ad service, which is not rebuilt: it shows no ad, says that an interstitial was asked
// for and counts them.
using System;

public class GoogleMobileAdsManager
{
    public static GoogleMobileAdsManager Instance = new GoogleMobileAdsManager();

    public int interstitials;

    public void ShowInterstitial()
    {
        interstitials++;
        Console.WriteLine("Ad service stand-in: an interstitial was asked for; no ad is shown.");
    }
}
