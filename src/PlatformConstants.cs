/// <summary>
/// Build-wide identifiers handed to the platform layer. They cover ad unit and app ids for the
/// banner, full-screen and reward ads, and the package id passed to RateGame. They also hold one
/// leaderboard id per play mode, mirroring the per-mode best-score keys, and the share thumbnail
/// file name with the link strings used for sharing and for opening a web view.
/// </summary>
public static class PlatformConstants {
    public const string admob_banner_id = "YOUR_ADMOB_BANNER_ID";
    public const string admob_screen_id = "YOUR_ADMOB_SCREEN_ID";
    public const string admob_reward_id = "YOUR_ADMOB_REWARD_ID";
    public const string chart_boost_appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
    public const string chart_boost_appid = "YOUR_CHARTBOOST_APP_ID";
    public const string vungle_appid = "YOUR_VUNGLE_APP_ID";
    public const string vungle_placementid_reward = "YOUR_VUNGLE_REWARD_PLACEMENT_ID";
    public const string vungle_placementid_screen = "YOUR_VUNGLE_SCREEN_PLACEMENT_ID";
    public const string app_id = "com.ixrenex.game.color.ball.jump";
    public const string leaderboard_id_downmode = "YOUR_LEADERBOARD_ID_DOWNMODE";
    public const string leaderboard_id_upmode = "YOUR_LEADERBOARD_ID_UPMODE";
    public const string leaderboard_id_dashmode = "YOUR_LEADERBOARD_ID_DASHMODE";
    public const string leaderboard_id_flymode = "YOUR_LEADERBOARD_ID_FLYMODE";
    public const string share_thumbimg = "share_thumbimg.jpg";
    public const string share_url = "https://play.google.com/store/apps/details?id=com.ixrenex.game.color.ball.jump";
    public const string my_web_view_url = "http://wwww.baidu.com";
}
