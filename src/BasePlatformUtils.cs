/// <summary>
/// What the game asks of the platform it runs on; iOSPlatformUtils passes each call to the native
/// plug-in.
/// </summary>
public abstract class BasePlatformUtils
{
    /// <summary>
    /// Every member is abstract, so a concrete platform class must override all of them, including
    /// ones it has nothing to do for.
    /// </summary>
    public abstract void ShowAlertDialog(string msg, string btText);

    public abstract void InitBannerAD(string adid);

    public abstract void ShowBannerAD(bool isBottom);

    public abstract void HideBannerAD();

    public abstract void LoadGoogleScreenAD(string adid);

    public abstract void LoadAdmobRewardAD(string adid);

    public abstract void ShowScreenAD();

    /// <summary>
    /// IsNetworkAvailable and HasRewardAD are the only calls that return a value. The rest return
    /// void, so what follows from calls such as BuyItem, LoadAdmobRewardAD or LoginGameCenter can't
    /// come back as the result of the call.
    /// </summary>
    public abstract bool IsNetworkAvailable();

    public abstract void LoadCBScreenAD(string adid, string appsign);

    public abstract void LoadVGScreenAD(string adid, string rewardPlacementid, string screenPlacementid);

    public abstract void ShowRewardAD();

    public abstract bool HasRewardAD();

    public abstract void RateGame(string appid);

    public abstract void LoginGameCenter();

    public abstract void PostScore(int score, string leaderboardId);

    public abstract void ShowLeaderboard(string leaderboardId);

    public abstract void BuyItem(string itemId);

    public abstract void RestoreItems();

    public abstract void GetAllPurchasableItems(string items);

    public abstract void ShareGame(string msg, string url, string img);

    public abstract void ShowWebView(string url);

    public abstract void GameSartupFinished();
}
