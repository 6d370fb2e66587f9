/*
 * Plays one round of a mode to its end and checks what follows: the best score kept in PlayerPrefs
 * and posted through the native plug-in, the countdown and the growing restart button, the rate
 * dialog, continuing by reward video, restarting with an interstitial, and the over panel's
 * buttons. PlayRound leaves out the ball's movement and feeds collisions straight to GameLogic. It
 * then keeps the ball in a static field for the asserts. Play.Launch clears PlayerPrefs, so a best
 * starts at zero unless a test sets one after launching.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AfterRoundTests
{
    /// <summary>
    /// Set by each PlayRound call and read by the asserts after it; being static, it holds the
    /// previous test's ball until PlayRound runs again.
    /// </summary>
    static GameObject ball;

    // A round of the mode: its ball passes points rings through its own colour, then meets another.
    static void PlayRound(int points)
    {
        Play.Do("tap");
        ball = GameObject.FindWithTag(GameTags.Player);
        // The ball's material at the start of the round is the colour to match; segments are
        // compared to it by reference, and First throws if a ring has no segment of that material.
        var colour = ball.GetComponent<MeshRenderer>().material;
        var logic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        // The first points rings in FindObjectsOfType order are passed and the losing hit goes to
        // the last ring, so points must stay below the ring count for that ring to be one not yet
        // passed.
        var rings = Object.FindObjectsOfType<BoardCreator>().Select(r => r.transform).ToArray();
        foreach (var ring in rings.Take(points))
        {
            logic.OnBallCollisonEnter(Play.Segments(ring).First(s => s.GetComponent<MeshRenderer>().material == colour).GetComponent<Collider>());
        }
        logic.OnBallCollisonEnter(Play.Segments(rings.Last()).First(s => s.GetComponent<MeshRenderer>().material != colour).GetComponent<Collider>());
        Assert.Equal(GameState.GameOver, Play.State);
    }

    [Theory]
    [InlineData("UpModeScene", GameConstants.best_score_upmode, "YOUR_UP_LEADERBOARD_ID")]
    [InlineData("DownModeScene", GameConstants.best_score_downmode, "LEADERBOARD_ID_DOWN_MODE")]
    [InlineData("DashModeScene", GameConstants.best_score_dashmode, "LEADERBOARD_ID_DASH_MODE")]
    [InlineData("FlyModeScene", GameConstants.best_score_flymode, "YOUR_FLY_LEADERBOARD_ID")]
    public void GameOver_ShowsSavesAndPostsTheNewBestThenCountsDownToRestart(string scene, string bestKey, string leaderboard)
    {
        Play.Launch(scene);
        string output = Play.Capture(() =>
        {
            PlayRound(2);
            // In Up mode the over panel is still absent 50 waits after game over and present 15
            // later, so 61 lands after it has appeared.
            Play.Do("wait 61");
        });

        Assert.True(Play.Visible("OverPanel"));
        Assert.Equal("2", Play.Text("BestText"));
        Assert.Equal(2, PlayerPrefs.GetInt(bestKey));
        // Capture also collects the plug-in's printed lines, so the post shows as text carrying
        // the score and the leaderboard id given in the InlineData.
        Assert.Contains("[ios] PostScore 2 " + leaderboard, output);
        Assert.True(Play.Visible("VideoButtons"));
        Assert.Equal("3", Play.Text("CountdownText"));
        // The restart button starts at scale 0 while the countdown shows 3; 62 waits later it
        // reads 2, and after 135 more the countdown is gone and the button has reached scale 1,
        // compared to three decimals.
        Assert.Equal(0, Play.Find("RestartButton").transform.localScale.x);
        Play.Do("wait 62");
        Assert.Equal("2", Play.Text("CountdownText"));
        Play.Do("wait 135");
        Assert.False(Play.Visible("CountdownText"));
        Assert.Equal(1, Play.Find("RestartButton").transform.localScale.x, 3);
    }

    [Fact]
    public void GameOver_WithoutANewBestKeepsTheOldOne()
    {
        Play.Launch("UpModeScene");
        // Set after Launch, because Launch deletes every pref; against a stored 5, a round worth 1
        // is no new best, so nothing is posted.
        PlayerPrefs.SetInt(GameConstants.best_score_upmode, 5);
        string output = Play.Capture(() =>
        {
            PlayRound(1);
            Play.Do("wait 61");
        });

        Assert.Equal("5", Play.Text("BestText"));
        Assert.Equal(5, PlayerPrefs.GetInt(GameConstants.best_score_upmode));
        Assert.DoesNotContain("PostScore", output);
    }

    [Fact]
    public void RateDialog_ComesOnlyFromTheSecondNewBest()
    {
        Play.Launch("DownModeScene");
        PlayRound(1);
        Play.Do("wait 61");
        Assert.False(Play.Visible("RequesRatePanel"));
        // A restart and two waits bring the scene back to its start; the second round's 2 points
        // then beat the first round's 1, giving a second new best.
        Play.Do("click GameLogic restartGame", "wait 2");
        PlayRound(2);
        Play.Do("wait 61");
        Assert.True(Play.Visible("RequesRatePanel"));
    }

    [Fact]
    public void Continue_TheRewardVideoKeepsTheScore()
    {
        Play.Launch("DashModeScene");
        PlayRound(1);
        Play.Do("wait 61", "click GameLogic watchVideoContinue");

        Assert.Equal(GameState.WaitForStart, Play.State);
        Assert.True(Play.Visible("StartPanel"));
        Assert.False(Play.Visible("OverPanel"));
        Assert.Equal("1", Play.Text("ScoreText"));
        Assert.True(ball.activeSelf);
        // Continuing puts the ball back, active, at height -3.8, and the score of 1 is kept.
        Assert.Equal(-3.8f, ball.transform.position.y, 3);
    }

    [Fact]
    public void Restart_ClearsTheScoreAndShowsAnInterstitial()
    {
        Play.Launch("FlyModeScene");
        PlayRound(1);
        string output = Play.Capture(() => Play.Do("wait 61", "click GameLogic restartGame"));

        Assert.Equal(GameState.WaitForStart, Play.State);
        Assert.Equal("0", Play.Text("ScoreText"));
        Assert.True(Play.Visible("StartPanel"));
        Assert.True(ball.activeSelf);
        Assert.Contains("[ios] ShowScreenAD", output);
    }

    [Fact]
    public void OverPanelButtons_ReachTheLeaderboardShareRateAndHome()
    {
        Play.Launch("UpModeScene");
        PlayRound(3);
        string output = Play.Capture(() => Play.Do("wait 61", "click GameLogic showLeaderboard", "click GameLogic shareGame", "click GameLogic rateGame"));

        Assert.Matches(@"\[ios\] ShowLeaderboard YOUR_UP_LEADERBOARD_ID best [3-9]", output);
        Assert.Contains("[ios] ShareGame \"Can you pass more rings than me?\" https://play.google.com/store/apps/details?id=com.example.bouncegame share_thumbimg.jpg", output);
        Assert.Contains("[ios] RateGame com.example.bouncegame", output);
        Play.Do("click GameLogic toHome", "click HomeSceneUI OpenGameModePanel");
        Assert.Equal("HomeScene", Host.ActiveScene);
        // Back on the home scene, the mode panel shows the 3 points just scored as Up mode's best.
        Assert.Equal("3", Play.Text("UpModeButtonBest"));
    }
}
