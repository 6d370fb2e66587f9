/*
 * Drives the four modes through taps, drags and frames, and checks what a ring does when the ball
 * meets it: a matching colour scores once per branch, an orb or a change-colour branch recolours
 * the ball, and any other colour ends the round. Start launches a scene with a fixed random seed,
 * so the ring colours and the outcomes asserted here repeat from run to run. It also keeps the
 * ball in a static field that Score, BallColour and Touched read. Some tests call
 * GameLogic.OnBallCollisonEnter directly, so they don't depend on movement or timing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeTests
{
    static GameObject ball;

    /// <summary>
    /// Seed 1 unless given; the tests that need an orb or a gate of black segments pass 2.
    /// </summary>
    static void Start(string scene, int seed = 1)
    {
        Play.Launch(scene, seed);
        ball = GameObject.FindWithTag(GameTags.Player);
    }

    static int Score => int.Parse(Play.Text("ScoreText"));
    /// <summary>
    /// Read afresh on each use, so a change of the ball's material shows at once; it is compared by
    /// reference.
    /// </summary>
    static Material BallColour => ball.GetComponent<MeshRenderer>().material;

    // What the ball touched as the round changed: the nearest segment or orb.
    static GameObject Touched()
    {
        // Box colliders are measured from Play.Centre, 2.75 along the segment's local -z from its
        // pivot, and other colliders from their position; the nearest one wins.
        return Object.FindObjectsOfType<Collider>().Where(c => c.gameObject != ball)
            .OrderBy(c => ((c is BoxCollider ? Play.Centre(c.transform) : c.transform.position) - ball.transform.position).magnitude).First().gameObject;
    }

    [Fact]
    public void UpMode_TapsLiftTheBallUntilItsFirstRingDecides()
    {
        Start("UpModeScene");
        Play.Do("tap");
        Assert.Equal(GameState.Playing, Play.State);
        Assert.False(Play.Visible("StartPanel"));
        Material colour = BallColour;
        float highest = ball.transform.position.y;
        // Up to 40 taps, each followed by up to 12 frames, so at most 480 frames; both loops stop
        // as soon as the round ends, a point is scored or the ball changes colour.
        for (int tap = 0; tap < 40 && Play.State == GameState.Playing && Score == 0 && BallColour == colour; tap++)
        {
            Play.Do("tap");
            for (int frame = 0; frame < 12 && Play.State == GameState.Playing && Score == 0 && BallColour == colour; frame++) Host.Frame();
            highest = System.Math.Max(highest, ball.transform.position.y);
        }

        Assert.True(highest > -1.2f, "the ball rose to the first ring");
        // With this seed the first ring meets the ball with another colour.
        Assert.Equal(GameState.GameOver, Play.State);
        Assert.NotEqual(colour, Touched().GetComponent<MeshRenderer>().material);
        Assert.False(ball.activeSelf);
        // The over panel is still absent 50 waits after game over and present 15 waits later.
        Play.Do("wait 50");
        Assert.False(Play.Visible("OverPanel"));
        Play.Do("wait 15");
        Assert.True(Play.Visible("OverPanel"));
    }

    [Fact]
    public void DownMode_TheBallFallsTheCameraFollowsAndTapsSlowTheFall()
    {
        Start("DownModeScene");
        var camera = GameObject.FindWithTag(GameTags.MainCamera).transform;
        Play.Do("tap", "wait 30");
        Assert.False(Play.Visible("StartPanel"));
        float before = ball.transform.position.y;
        Play.Do("wait 1");
        float falling = ball.transform.position.y - before;
        Play.Do("tap");
        // falling is the drop over one wait and is negative; after the tap the ball must be less
        // than twice that far below before, so with falling -0.3 it must be above before - 0.6.
        Assert.True(falling < 0 && ball.transform.position.y - before > 2 * falling, "a tap slows the fall");

        // Waits up to 600 frames for a point or for the round to end, then ties each outcome to
        // whether the nearest segment had the ball's colour.
        Play.WaitFor(() => Play.State != GameState.Playing || Score > 0);
        Assert.True(camera.position.y < 0, "the camera followed the ball down");
        var touched = Touched().GetComponent<MeshRenderer>().material;
        Assert.Equal(Score == 1, touched == BallColour);
        Assert.Equal(Score == 0, Play.State == GameState.GameOver);
    }

    [Fact]
    public void DashMode_DraggingBringsTheBallsColourUnderItToScoreAndTheChangeColourRingRecolours()
    {
        Start("DashModeScene");
        var first = Play.Ring(-6.9f);
        var match = Play.Segments(first).First(s => s.GetComponent<MeshRenderer>().material == BallColour);
        // The drag length comes from Play.DragTo and turns the ring until the matching segment
        // faces the ball.
        Play.Do("drag " + Play.DragTo(match) + " 10");
        Assert.Equal(GameState.Playing, Play.State);
        Play.WaitFor(() => Score > 0);
        float bounce = ball.transform.position.y;
        Play.Do("wait 5");
        Assert.True(ball.transform.position.y > bounce, "the ball bounced");
        Assert.Equal(0, first.childCount);
        Assert.Equal(1, Score);

        var changeRing = Play.Ring(-11.4f);
        string output = Play.Capture(() =>
        {
            // The second segment of the change-colour branch is brought under the ball; passing it
            // empties that ring and plays change_color, but the score must stay at 1.
            Play.Do("drag " + Play.DragTo(Play.Segments(changeRing, GameTags.ChangeColor)[1]) + " 10");
            Play.WaitFor(() => changeRing.childCount == 0);
        });
        Assert.Contains("[sound] change_color", output);
        Assert.Equal(GameState.Playing, Play.State);
        Assert.Equal(1, Score);
    }

    [Fact]
    public void FlyMode_TheBallClimbsAndDraggingRoundTheAxisMeetsItsColour()
    {
        Start("FlyModeScene");
        var camera = GameObject.FindWithTag(GameTags.MainCamera).transform;
        var gate = Play.Ring(9.42f);
        var match = Play.Segments(gate).First(s => s.GetComponent<MeshRenderer>().material == BallColour);
        Play.Do("drag " + Play.DragTo(match) + " 10");
        Play.WaitFor(() => Score > 0 || Play.State != GameState.Playing);

        Assert.Equal(1, Score);
        Assert.Equal(GameState.Playing, Play.State);
        Assert.True(ball.transform.position.y > 8);
        Assert.True(camera.position.y > 3, "the camera climbs with the ball");
    }

    [Fact]
    public void SameColourScoresOncePerBranch()
    {
        Start("UpModeScene");
        Play.Do("tap");
        var logic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        // The branch is the parent of the first segment on the -0.7 ring whose material matches
        // the ball.
        var branch = Play.Segments(Play.Ring(-0.7f)).First(s => s.GetComponent<MeshRenderer>().material == BallColour).parent;

        // The same segment twice and then its sibling must give a single point, with the branch
        // retagged ScoreAdded.
        logic.OnBallCollisonEnter(branch.GetChild(0).GetComponent<Collider>());
        logic.OnBallCollisonEnter(branch.GetChild(0).GetComponent<Collider>());
        logic.OnBallCollisonEnter(branch.GetChild(1).GetComponent<Collider>());

        Assert.Equal(1, Score);
        Assert.Equal(GameTags.ScoreAdded, branch.tag);
        Assert.Equal(GameState.Playing, Play.State);
    }

    [Fact]
    public void SpinningOrbChangesTheBallsColourOnce()
    {
        Start("UpModeScene", 2);
        Play.Do("tap");
        var orb = Object.FindObjectsOfType<RotateForever>().First().transform;
        var turn = orb.rotation;
        Play.Do("wait 2");
        Assert.NotEqual(turn.y, orb.rotation.y);

        string output = Play.Capture(() => GameObject.Find("GameLogic").GetComponent<GameLogic>().OnBallCollisonEnter(orb.GetComponent<Collider>()));
        Assert.Contains("[sound] change_color", output);
        Assert.False(orb.gameObject.activeSelf);
        Assert.Equal(GameState.Playing, Play.State);
    }

    [Fact]
    public void FlyModeGateFullOfBlackRecoloursThroughItsChangeColourBranchOnly()
    {
        Start("FlyModeScene", 2);
        Play.Do("tap");
        var gate = Object.FindObjectsOfType<ChangeColorBoardCreator>().First().transform;
        var logic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
        // With seed 2 the gate has 16 segments across its branches; after it recolours the ball, a
        // segment outside a change-colour branch ends the round.
        Assert.Equal(16, Play.Segments(gate).Length);

        string output = Play.Capture(() => logic.OnBallCollisonEnter(Play.Segments(gate, GameTags.ChangeColor)[0].GetComponent<Collider>()));
        Assert.Contains("[sound] change_color", output);
        Assert.Equal(GameState.Playing, Play.State);
        logic.OnBallCollisonEnter(Play.Segments(gate).First(s => s.parent.tag != GameTags.ChangeColor).GetComponent<Collider>());
        Assert.Equal(GameState.GameOver, Play.State);
    }

    [Fact]
    public void TouchThatStartsOverTheUiDoesNotStartTheRound()
    {
        foreach (var scene in new[] { "UpModeScene", "DownModeScene", "DashModeScene", "FlyModeScene" })
        {
            Start(scene);
            Play.Do("tap gui");
            Assert.Equal(GameState.WaitForStart, Play.State);
            Assert.True(Play.Visible("StartPanel"));
        }
    }

    [Theory]
    [InlineData("UpModeScene", 1)]
    [InlineData("DownModeScene", -1)]
    public void RingsAreAddedAheadOfTheCameraAndPooledBehindIt(string scene, int ahead)
    {
        Start(scene);
        Play.Do("tap");
        // With gravity off the ball stays put while the camera moves 15 ahead: up in Up mode and
        // down in Down mode, through the sign of ahead.
        ball.GetComponent<PlayerController>().useGravity = false;
        var camera = GameObject.FindWithTag(GameTags.MainCamera).transform;
        var rings = Object.FindObjectsOfType<BoardCreator>();
        camera.position = new Vector3(0, 15 * ahead, -11);
        Play.Do("wait 10");

        // Heights are measured from the camera and multiplied by ahead, so a positive distance
        // means ahead in both modes; no ring or orb may be more than 4.5 behind, one ring must be
        // at least 22.5 ahead, and one of the rings found before the move must now be over 10
        // ahead.
        var active = Object.FindObjectsOfType<BoardCreator>().Select(r => (r.transform.position.y - camera.position.y) * ahead).ToArray();
        Assert.All(active, distance => Assert.True(distance >= -4.5f));
        Assert.True(active.Max() >= 22.5f);
        Assert.Contains(rings, r => (r.transform.position.y - camera.position.y) * ahead > 10);
        Assert.All(Object.FindObjectsOfType<RotateForever>(), orb => Assert.True((orb.transform.position.y - camera.position.y) * ahead >= -4.5f));
    }

    [Fact]
    public void RingWithMoreColoursThanBranchesBuildsFiveBranchesOfDistinctColours()
    {
        Start("UpModeScene");
        var ring = Object.FindObjectsOfType<BoardCreator>().First();
        // The ring is emptied and a frame run before a sixth colour is added; init must still
        // build five branches, each with a different material.
        ring.RecycleBoards();
        Host.Frame();
        ring.allMaterials = ring.allMaterials.Append(new Material { name = "Orange" }).ToArray();
        ring.init(false);

        Assert.Equal(5, ring.transform.childCount);
        Assert.Equal(5, Play.Segments(ring.transform).Select(s => s.GetComponent<MeshRenderer>().material).Distinct().Count());
    }

    [Fact]
    public void BombedChangeColourBranchReturnsToItsOwnPool()
    {
        Start("DashModeScene");
        var ring = Object.FindObjectsOfType<ChangeColorBoardCreator>().First();
        ring.BombBoards();
        Play.Do("wait 70");
        // After the bombed branches have had 70 waits, initNoSpace rebuilds the ring, and every
        // segment outside a change-colour branch must be a clone of the plain Board prefab.
        ring.initNoSpace(false);

        Assert.All(Play.Segments(ring.transform).Where(s => !s.parent.CompareTag(GameTags.ChangeColor)), s => Assert.Equal("Board(Clone)", s.name));
    }
}
