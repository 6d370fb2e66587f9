/// <summary>
/// The ad calls of the scenes, passed to the platform.
/// </summary>
public static class ADManager
{
    public static void showBannerAD(bool isBottom)
    {
        CrossPlatform.Instance.PlatformUtils.ShowBannerAD(isBottom);
    }

    public static void HideBannerAd()
    {
        CrossPlatform.Instance.PlatformUtils.HideBannerAD();
    }

    /// <summary>
    /// The interstitial is shown each time it is asked for; the platform decides whether one is
    /// ready.
    /// </summary>
    public static void ShowScreenAD(bool isForce)
    {
        CrossPlatform.Instance.PlatformUtils.ShowScreenAD();
    }

    public static bool HasRewardAD()
    {
        return CrossPlatform.Instance.PlatformUtils.HasRewardAD();
    }

    public static void ShowRewardAD()
    {
        CrossPlatform.Instance.PlatformUtils.ShowRewardAD();
    }
}
