/*
 * Implements the BasePlatformUtils calls on iOS by forwarding each one unchanged to a native
 * function with the same name plus a trailing underscore. The externs use "__Internal", Unity's
 * iOS convention for native code linked statically into the app binary. These calls therefore
 * resolve only in an iOS player build, and fail when called in the editor or on other platforms.
 * Strings cross as marshalled C strings, and two externs return a bool back to managed code.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class iOSPlatformUtils : BasePlatformUtils {

    //-------------------dll 接口声明<iOS调用从这里开始>-------------------  
    [DllImport("__Internal")]
    static private extern void ShowAlertDialog_(string msg, string bttext); // 显示提示框

    /// <summary>
    /// Every extern binds by its exact C# name to a native symbol, so renaming one here needs the
    /// same rename on the native side.
    /// </summary>
    [DllImport("__Internal")]
    static private extern void InitBannerAD_(string adid);

    // 显示横幅广告
    // isBottom： true 底部 false 顶部
    [DllImport("__Internal")]
    static private extern void ShowBannerAD_(bool isBottom);

    [DllImport("__Internal")]
    static private extern void HideBannerAD_();

    [DllImport("__Internal")]
    static private extern void LoadGoogleScreenAD_(string adid);

    [DllImport("__Internal")]
    static private extern void LoadAdmobRewardAD_(string adid);

    [DllImport("__Internal")]
    static private extern void ShowScreenAD_();

    [DllImport("__Internal")]
    static private extern bool isNetworkAvailable_();

    [DllImport("__Internal")]
    static private extern void LoadCBScreenAD_(string adid, string appsign);

    /// <summary>
    /// Takes the app id plus separate reward and full-screen placement ids, one call configuring
    /// both placements.
    /// </summary>
    [DllImport("__Internal")]
    static private extern void LoadVGScreenAD_(string adid, string rewardPlacementid, string screenPlacementid);

    [DllImport("__Internal")]
    static private extern void ShowRewardAD_();

    [DllImport("__Internal")]
    static private extern bool HasRewardAD_();

    [DllImport("__Internal")]
    static private extern void RateGame_(string appid);

    [DllImport("__Internal")]
    static private extern void LoginGameCenter_();

    [DllImport("__Internal")]
    static private extern void PostScore_(int score, string leaderboardId);

    [DllImport("__Internal")]
    static private extern void ShowLeaderboard_(string leaderboardId);

    [DllImport("__Internal")]
    static private extern void BuyItem_(string itemId);

    [DllImport("__Internal")]
    static private extern void RestoreItems_();

    /// <summary>
    /// Takes all item ids as a single string, so callers must flatten their list into one value
    /// before calling.
    /// </summary>
    [DllImport("__Internal")]
    static private extern void GetAllPurchasableItems_(string items);

    [DllImport("__Internal")]
    static private extern void ShareGame_(string msg, string url, string img);

    [DllImport("__Internal")]
    static private extern void ShowWebView_(string url);

    [DllImport("__Internal")]
    static private extern void GameSartupFinished_();

    //---------------------------------<iOS调用从这里结束>------------------------------  

    public iOSPlatformUtils()
    {

    }

    /// <summary>
    /// Each override below only passes its arguments to the matching extern, with no checks or
    /// platform guard, so callers must be running on iOS.
    /// </summary>
    public override void ShowAlertDialog(string msg, string btText)
    {
        ShowAlertDialog_(msg, btText);
    }

    public override void InitBannerAD(string adid)
    {
        InitBannerAD_(adid);
    }

    public override void ShowBannerAD(bool isBottom)
    {
        ShowBannerAD_(isBottom);
    }

    public override void HideBannerAD()
    {
        HideBannerAD_();
    }

    public override void LoadGoogleScreenAD(string adid)
    {
        LoadGoogleScreenAD_(adid);
    }

    public override void LoadAdmobRewardAD(string adid)
    {
        LoadAdmobRewardAD_(adid);
    }

    public override void ShowScreenAD()
    {
        ShowScreenAD_();
    }

    /// <summary>
    /// Nothing is cached here or in HasRewardAD, so each call asks native code afresh.
    /// </summary>
    public override bool IsNetworkAvailable()
    {
        return isNetworkAvailable_();
    }

    public override void LoadCBScreenAD(string adid, string appsign)
    {
        LoadCBScreenAD_(adid, appsign);
    }

    public override void LoadVGScreenAD(string adid, string rewardPlacementid, string screenPlacementid)
    {
        LoadVGScreenAD_(adid, rewardPlacementid, screenPlacementid);
    }

    public override void ShowRewardAD()
    {
        ShowRewardAD_();
    }

    public override bool HasRewardAD()
    {
        return HasRewardAD_();
    }

    public override void RateGame(string appid)
    {
        RateGame_(appid);
    }

    public override void LoginGameCenter()
    {
        LoginGameCenter_();
    }

    /// <summary>
    /// The score goes across as a 32-bit int together with the leaderboard id, such as one of the
    /// per-mode ids in PlatformConstants.
    /// </summary>
    public override void PostScore(int score, string leaderboardId)
    {
        PostScore_(score, leaderboardId);
    }

    public override void ShowLeaderboard(string leaderboardId)
    {
        ShowLeaderboard_(leaderboardId);
    }

    public override void BuyItem(string itemId)
    {
        BuyItem_(itemId);
    }

    public override void RestoreItems()
    {
        RestoreItems_();
    }

    public override void GetAllPurchasableItems(string items)
    {
        GetAllPurchasableItems_(items);
    }

    public override void ShareGame(string msg, string url, string img)
    {
        ShareGame_(msg, url, img);
    }

    public override void ShowWebView(string url)
    {
        ShowWebView_(url);
    }

    public override void GameSartupFinished()
    {
        GameSartupFinished_();
    }
}
