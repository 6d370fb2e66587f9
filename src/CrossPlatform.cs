using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The game's door to the platform: starts the ads and Game Center, and receives the native side's
/// messages, which reach this object by its name CrossPlatform.
/// </summary>
public class CrossPlatform : MonoBehaviour
{
    public static CrossPlatform Instance { get; private set; }

    public UnityEvent OnRewardVideoCompleteEvent = new UnityEvent();

    public BasePlatformUtils PlatformUtils { get; private set; }

    void Awake()
    {
        Instance = this;
        // iOS is the only platform that this project has a native plug-in for.
        PlatformUtils = new iOSPlatformUtils();
        PlatformUtils.InitBannerAD(PlatformConstants.admob_banner_id);
        PlatformUtils.LoadGoogleScreenAD(PlatformConstants.admob_screen_id);
        PlatformUtils.LoadAdmobRewardAD(PlatformConstants.admob_reward_id);
        PlatformUtils.LoginGameCenter();
    }

    public void RateGame(string appid)
    {
        PlatformUtils.RateGame(appid);
    }

    public void ShowLeaderboard(string leaderboardId)
    {
        PlatformUtils.ShowLeaderboard(leaderboardId);
    }

    public void ShareGame(string msg, string url, string img)
    {
        PlatformUtils.ShareGame(msg, url, img);
    }

    public void PostScore(int score, string leaderboardId)
    {
        PlatformUtils.PostScore(score, leaderboardId);
    }

    /// <summary>
    /// Sent by the native side once a reward video has been watched to the end.
    /// </summary>
    public void OnRewardVideoComplete(string msg)
    {
        OnRewardVideoCompleteEvent.Invoke();
    }
}
