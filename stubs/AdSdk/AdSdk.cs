// Stand-in for the publisher's ad SDKs. No ads are shown and none have been removed by a purchase:
// IsNoAds is false, and the loader runs its callback straight away.
using System;
using System.Collections.Generic;

public enum AdSdkType { NONE, OPPO, VIVO }

public class SochoSdk
{
    public static bool IsNoAds = false;
    public static readonly SochoSdk Instance = new SochoSdk();
    public static readonly List<string> calls = new List<string>();

    public AdSdkType CurrentSdkType = AdSdkType.NONE;

    public static void JumpLeisureSubject()
    {
        calls.Add("JumpLeisureSubject");
    }

    public void ShowYinSiContents()
    {
        calls.Add("ShowYinSiContents");
    }
}

public class CytarenSdk
{
    public static readonly CytarenSdk Instance = new CytarenSdk();

    public int bannersShown;

    public void ShowBannerTop()
    {
        bannersShown++;
    }
}

public class LoadingForAd
{
    public static readonly LoadingForAd instant = new LoadingForAd();

    public void Show(bool showAd, Action onDone)
    {
        if (onDone != null) onDone();
    }
}
