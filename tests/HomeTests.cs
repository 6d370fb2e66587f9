/*
 * Checks the home scene and what lasts between launches: global objects made only once across
 * scene loads, the ad and Game Center set-up, the spinning rings, the sound setting, the mode
 * panel and each mode's best, when the rate panel asks, the home buttons and the screenshot key.
 * Most tests run in-process after Play.Launch. The sound and rate tests instead delete the
 * PlayerPrefs file and start the program as separate processes with Play.RunProgram, so that file
 * is the only state carried from one run to the next.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
    [Fact]
    public void Launch_MakesTheGlobalObjectsOnceAndStartsAdsAndGameCenter()
    {
        string output = Play.Capture(() =>
        {
            Play.Launch();
            // Loading a mode and coming back would leave a second copy of any global object the
            // scene makes again, which the Single asserts below rule out.
            Play.Do("load UpModeScene", "load HomeScene");
        });

        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        Assert.Single(Object.FindObjectsOfType<CrossPlatform>());
        Assert.Single(Object.FindObjectsOfType<LeanLocalization>());
        // Counting regex matches, rather than using Contains, checks that each set-up call was
        // printed exactly once over both loads.
        Assert.Single(Regex.Matches(output, @"\[ios\] InitBannerAD YOUR_ADMOB_BANNER_ID"));
        Assert.Single(Regex.Matches(output, @"\[ios\] LoadAdmobRewardAD YOUR_ADMOB_REWARD_ID"));
        Assert.Single(Regex.Matches(output, @"\[ios\] LoginGameCenter"));
    }

    [Fact]
    public void HomeScreen_ShowsFourSpinningRingsTheBannerAndTheSoundIcon()
    {
        string output = Play.Capture(() => Play.Launch());

        var rings = Object.FindObjectsOfType<BoardCreator>();
        // Four rings 4.5 apart from -6.9 downwards; the comparison relies on FindObjectsOfType
        // returning them in that order.
        Assert.Equal(new[] { -6.9f, -11.4f, -15.9f, -20.4f }, rings.Select(r => r.transform.position.y));
        Assert.All(rings, r => Assert.Equal(5, r.transform.childCount));
        float before = rings[0].transform.eulerAngles.y;
        Play.Do("wait 10");
        // With precision 1 both angles are rounded to one decimal place, so a turn too small to
        // change that rounding would fail.
        Assert.NotEqual(before, rings[0].transform.eulerAngles.y, 1);
        Assert.Contains("[ios] ShowBannerAD bottom", output);
        Assert.Equal("sound_on", Play.Find("SoundButton").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SoundButton_TurnsSoundOffForGoodUntilPressedAgain()
    {
        // File.Delete does nothing when the file is absent; removing it makes the first run start
        // from no saved settings.
        File.Delete(PlayerPrefs.FilePath);
        string first = Play.RunProgram("click HomeSceneUI setSound", "show");
        string second = Play.RunProgram("show", "click HomeSceneUI OpenGameModePanel", "click HomeSceneUI setSound", "show");

        // Each show prints a block that begins with the scene name, so piece 0 is whatever came
        // before the first show, piece 1 the first show and piece 2 the second.
        string[] shows = second.Split("scene HomeScene");

        Assert.Contains("SoundButton [sound_off]", first);
        Assert.Contains("SoundButton [sound_off]", shows[1]);
        Assert.Contains("SoundButton [sound_on]", shows[2]);
        // The second run starts with sound still off from the first run, and no sound line may be
        // printed anywhere in it.
        Assert.DoesNotContain("[sound]", second);
    }

    [Fact]
    public void ModePanel_ShowsEachModesBestAndLoadsTheChosenMode()
    {
        Play.Launch();
        // Set after Launch, which clears every pref; a mode never played shows 0.
        PlayerPrefs.SetInt(GameConstants.best_score_dashmode, 7);
        Play.Do("click HomeSceneUI OpenGameModePanel");
        Assert.Equal("7", Play.Text("DashModeButtonBest"));
        Assert.Equal("0", Play.Text("FlyModeButtonBest"));
        Play.Do("click HomeSceneUI CloseGameModePanel");
        Assert.False(Play.Visible("ModePanel"));

        foreach (var mode in new[] { "Up", "Down", "Dash", "Fly" })
        {
            Play.Do("load HomeScene", "click HomeSceneUI OpenGameModePanel", "click HomeSceneUI " + mode + "Mode");
            Assert.Equal(mode + "ModeScene", Host.ActiveScene);
        }
    }

    [Fact]
    public void RatePanel_ComesOnTheThirdLaunchAndRatingEndsTheAsking()
    {
        // Counting from a deleted prefs file, the third launch is the first to ask; after like and
        // then rate, the panel must not return, which is checked over six more launches.
        File.Delete(PlayerPrefs.FilePath);
        Assert.DoesNotContain("RequesRatePanel", Play.RunProgram("show"));
        Assert.DoesNotContain("RequesRatePanel", Play.RunProgram("show"));
        string third = Play.RunProgram("show", "click RequesRatePanel like", "show", "click RequesRatePanel rate", "show");
        string[] shows = third.Split("scene HomeScene");

        Assert.Matches(@"RequesRatePanel\(Clone\)\s+LikePanel\s", shows[1]);
        Assert.Matches(@"RequesRatePanel\(Clone\)\s+RatePanel\s", shows[2]);
        Assert.Contains("[ios] RateGame com.ixrenex.game.color.ball.jump", third);
        Assert.DoesNotContain("RequesRatePanel", shows[3]);
        for (int launch = 0; launch < 6; launch++) Assert.DoesNotContain("RequesRatePanel", Play.RunProgram("show"));
    }

    [Fact]
    public void RatePanel_DeclinedComesBackAfterSixThenNineMoreHomeScreens()
    {
        Play.Launch();
        var shown = new System.Collections.Generic.List<int>();
        for (int visit = 1; visit <= 18; visit++)
        {
            if (Play.Visible("RequesRatePanel"))
            {
                shown.Add(visit);
                // Visit 3 is answered dontLike and later ones noThanks; the expected 3, 9, 18
                // means the panel returns 6 home screens after the first refusal (3 + 6) and 9
                // after the second (9 + 9).
                Play.Do(visit == 3 ? "click RequesRatePanel dontLike" : "click RequesRatePanel noThanks");
                Assert.False(Play.Visible("RequesRatePanel"));
            }
            Play.Do("load HomeScene");
        }
        Assert.Equal(new[] { 3, 9, 18 }, shown);
    }

    [Fact]
    public void HomeButtons_ReachTheLeaderboardShareAndRate()
    {
        Play.Launch();
        string output = Play.Capture(() => Play.Do("click HomeSceneUI showLeaderboard", "click HomeSceneUI shareGame", "click HomeSceneUI rateGame"));

        Assert.Matches(@"\[ios\] ShowLeaderboard YOUR_LEADERBOARD_ID best \d+", output);
        Assert.Contains("[ios] ShareGame \"Can you pass more rings than me?\" https://play.google.com/store/apps/details?id=com.example.colorballjump share_thumbimg.jpg", output);
        Assert.Contains("[ios] RateGame com.example.colorballjump", output);
    }

    [Fact]
    public void ScreenshotKey_SavesNumberedScreenshots()
    {
        Play.Launch();
        string output = Play.Capture(() => Play.Do("key S", "wait 1", "key S"));

        var numbers = Regex.Matches(output, @"\[screenshot\] /Users/devuser/Desktop/screenshot(\d+)\.png").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Equal(2, numbers.Length);
        // Two presses one wait apart must give consecutive file numbers, whatever number the first
        // one gets.
        Assert.Equal(numbers[0] + 1, numbers[1]);
    }
}
