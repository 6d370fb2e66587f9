/*
 * Runs one round of the dash mode: touches start play and spin the board container, and ball
 * collisions either recolour the ball, score on a matching board or end the round. Touch and
 * reward-video handlers are attached in OnEnable and detached in OnDisable, so they act only while
 * this component is enabled. The shared TheGame state goes WaitForStart, then Playing on the first
 * touch away from the GUI, then GameOver on a crash, and StuffManagerDash.resetGame returns it to
 * WaitForStart. A crash schedules showOverPanel one second later, which records a new best and
 * offers a restart or a reward-video continue.
 */
using DG.Tweening;
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLogicDash : GameLogic
{
    /// <summary>
    /// Ball colours to pick from at random; needs at least one entry, because setBallColor indexes
    /// it with Random.Range(0, materials.Length).
    /// </summary>
    public Material[] materials;
    public GameObject startPanel;
    public GameObject overPanel;
    public Text scoreText;
    public Text bestText;
    public GameObject videoBtGroups;
    public AudioClip crashSound;
    public AudioClip scoreSound;
    public AudioClip changeColorSound;
    public ParticleSystem particle;
    /// <summary>
    /// Rotated around its Y axis by horizontal finger drags while playing.
    /// </summary>
    public Transform boardContainer;
    public Transform canvasTransform;
    /// <summary>
    /// Kept at zero scale on the over panel until the countdown ends, or shown at once when no
    /// reward ad is available.
    /// </summary>
    public GameObject restartBt;
    public Text ShowStartTime;
    public ParticleSystem bestParticl;
    public AudioClip bestSound;

    private PlayerController ballController;
    private MeshRenderer ballRender;
    private StuffManagerDash stuffManager;
    /// <summary>
    /// Raised by one per scoring board; only restartGame sets it back to zero, so a reward-video
    /// continue keeps it.
    /// </summary>
    private int score;

    // 重复显示红点ui显示3秒后的动画
    private Sequence restartBtSequence;

    private void OnEnable()
    {
        // Lean Touch raises OnFingerSet on every frame a finger stays down, so OnFingerMove turns
        // the boards continuously during a drag.
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerSet += OnFingerMove;

        // A finished reward video resumes the round through continueGame instead of restarting it.
        CrossPlatform.Instance.OnRewardVideoCompleteEvent.AddListener(continueGame);
    }

    private void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerSet -= OnFingerMove;

        CrossPlatform.Instance.OnRewardVideoCompleteEvent.RemoveListener(continueGame);
    }

    void Start()
    {
        // Expects exactly one object tagged Player carrying a PlayerController, a MeshRenderer and
        // a TrailRenderer.
        ballController = GameObject.FindGameObjectWithTag(GameTags.Player).GetComponent<PlayerController>();
        ballRender = ballController.gameObject.GetComponent<MeshRenderer>();
        stuffManager = GetComponent<StuffManagerDash>();

        TheGame.Instance.CurrentState = GameState.WaitForStart;

        scoreText.text = score.ToString();

        // The ball needs a colour before play, because every board collision is judged against it.
        setBallColor();

        ADManager.showBannerAD(true);
    }

    private void setBallColor()
    {
        // The integer overload excludes the upper bound: with 4 materials the index is 0 to 3. The
        // new colour can repeat the old one.
        Material nextMaterial = materials[Random.Range(0, materials.Length)];
        ballRender.material = nextMaterial;
        Color c = nextMaterial.color;
        //加上0.5的透明度
        c.a = 0.5f;
        // The trail fades from the ball colour at half alpha at its head to fully transparent at
        // its tail.
        ballRender.gameObject.GetComponent<TrailRenderer>().startColor = c;
        c.a = 0;
        ballRender.gameObject.GetComponent<TrailRenderer>().endColor = c;
    }

    void OnFingerDown(LeanFinger finger)
    {
        // Touches that began on or are over a UI element are ignored, so pressing a button never
        // starts the round.
        if (!finger.StartedOverGui && !finger.IsOverGui)
        {
            if (TheGame.Instance.CurrentState == GameState.WaitForStart)
            {
                startPanel.SetActive(false);
                TheGame.Instance.CurrentState = GameState.Playing;
                ballController.gameStart();

                ADManager.HideBannerAd();
            }
        }
    }

    void OnFingerMove(LeanFinger finger)
    {
        if (!finger.StartedOverGui && !finger.IsOverGui)
        {
            if (TheGame.Instance.CurrentState == GameState.Playing)
            {
                // Horizontal drag becomes rotation at -0.5 degrees per pixel: a 20-pixel drag to
                // the right turns the container -10 degrees.
                boardContainer.Rotate(0, finger.ScreenDelta.x * -0.5f, 0);
            }
        }
    }

    void OnFingerTap(LeanFinger finger)
    {
        if (!finger.StartedOverGui && !finger.IsOverGui)
        {
            if (TheGame.Instance.CurrentState == GameState.WaitForStart)
            {
                startPanel.SetActive(false);
                TheGame.Instance.CurrentState = GameState.Playing;
                ballController.gameStart();

                ADManager.HideBannerAd();
            }
        }
    }

    /// <summary>
    /// The branch is chosen by the tag of the collider's parent and by colour. A ChangeColor parent
    /// recolours the ball. A same-coloured collider scores only if its parent is tagged AddScore,
    /// and does nothing otherwise. Any other colour ends the round. The colour test is an exact
    /// Color.Equals, so board colours must match the materials' colours exactly.
    /// </summary>
    public override void OnBallCollisonEnter(Collider other)
    {
        // The collider must have a parent, and for the recycle messages a grandparent as well.
        if (other.transform.parent.gameObject.CompareTag(GameTags.ChangeColor))
        {
            //改变颜色，弹跳，回收到对象池
            AudioManager.Instance.PlaySound(changeColorSound);
            setBallColor();

            Transform stuff = other.transform.parent.parent;
            // The grandparent is told to recycle the boards that share the hit board's colour,
            // then to blow up its boards.
            other.transform.parent.parent.gameObject.SendMessage("RecycleSameColorBoards", other.transform.parent.gameObject);
            stuff.SendMessage("BombBoards");
            //particle
            particle.transform.position = ballRender.transform.position;
            // Giving the burst the ball's material makes the particles match the ball's current
            // colour.
            particle.GetComponent<Renderer>().material = ballRender.material;
            particle.Play();
            ballController.Jump();
        }
        else if (ballRender.material.color.Equals(other.gameObject.GetComponent<MeshRenderer>().material.color))
        {
            //相同颜色，加分，弹跳
            if (other.transform.parent.gameObject.CompareTag(GameTags.AddScore))
            {
                AudioManager.Instance.PlaySound(scoreSound);
                score++;
                scoreText.text = score.ToString();

                Transform stuff = other.transform.parent.parent;
                other.transform.parent.parent.gameObject.SendMessage("RecycleSameColorBoards", other.transform.parent.gameObject);
                stuff.SendMessage("BombBoards");
                //particle
                particle.transform.position = ballRender.transform.position;
                particle.GetComponent<Renderer>().material = ballRender.material;
                particle.Play();
                ballController.Jump();
            }
        }
        else
        {
            //游戏结束，结束画面
            AudioManager.Instance.PlaySound(crashSound);
            // Setting GameOver first stops StuffManagerDash.Update from moving the camera or
            // spawning boards.
            TheGame.Instance.CurrentState = GameState.GameOver;
            particle.transform.position = ballRender.transform.position;
            particle.GetComponent<Renderer>().material = ballRender.material;
            // The ball is hidden while the burst plays where it was.
            ballRender.gameObject.SetActive(false);
            particle.Play();
            ballController.gameOver();
            // Invoke looks the method up by name, so renaming showOverPanel breaks this call. The
            // one-second delay lets the crash burst show before the panel.
            Invoke("showOverPanel", 1f);
        }
    }

    private void showOverPanel()
    {
        overPanel.SetActive(true);
        videoBtGroups.SetActive(false);
        // Killing a sequence left from an earlier round stops an old countdown from rescaling the
        // button or hiding the text later.
        if (restartBtSequence != null)
        {
            restartBtSequence.Kill();
        }
        restartBt.transform.localScale = Vector3.zero;
        ShowStartTime.text = "3";
        ShowStartTime.gameObject.SetActive(true);
        // With a reward ad available, the text reads 3, 2, 1 at one-second steps, is then hidden,
        // and the restart button grows to full size over 0.2 s, about 3.2 s in all.
        if (ADManager.HasRewardAD())
        {
            videoBtGroups.SetActive(true);
            //show reward ad
            restartBtSequence = DOTween.Sequence();
            restartBtSequence.AppendInterval(1);
            restartBtSequence.AppendCallback(() => ShowStartTime.text = "2");
            restartBtSequence.AppendInterval(1);
            restartBtSequence.AppendCallback(() => ShowStartTime.text = "1");
            restartBtSequence.AppendInterval(1);
            restartBtSequence.AppendCallback(() => ShowStartTime.gameObject.SetActive(false));
            restartBtSequence.Append(restartBt.transform.DOScale(1, 0.2f));
            //end ad
        }
        else
        {
            restartBt.transform.localScale = new Vector3(1, 1, 1);
            ShowStartTime.gameObject.SetActive(false);
        }
        ADManager.showBannerAD(true);

        // 检查并设置最高分
        int best_score = PlayerPrefs.GetInt(GameConstants.best_score_dashmode);

        // Both reads default to 0, so any score above 0 is a record on the first run, and a score
        // of 0 never is.
        int bestCount = PlayerPrefs.GetInt(GameConstants.best_count_dashmode, 0);
        // Strictly greater, so matching the best score is not a new record.
        if (score > best_score)
        {
            PlayerPrefs.SetInt(GameConstants.best_score_dashmode, score);
            CrossPlatform.Instance.PostScore(score, "LEADERBOARD_ID_DASH_MODE");
            //accumulate best_count
            bestCount += 1;
            PlayerPrefs.SetInt(GameConstants.best_count_dashmode, bestCount);
            // The first record leaves bestCount at 1 with no dialog; the dialog is tried from the
            // second record on.
            if (bestCount > 1)
            {
                //try to show rate
                RequestRateLogic.showRateDialog(canvasTransform);
            }
            //EFFECT
            AudioManager.Instance.PlaySound(bestSound);
            bestParticl.Play();
        }
        // Shown after the update, so a record made in this round shows as the best.
        bestText.text = PlayerPrefs.GetInt(GameConstants.best_score_dashmode).ToString();
    }

    /// <summary>
    /// Full restart: score zeroed, ball shown with a fresh colour, boards rebuilt, and the start
    /// panel back up, so the next touch begins play.
    /// </summary>
    public void restartGame()
    {
        AudioManager.Instance.PlayClickSound();
        score = 0;
        scoreText.text = score.ToString();
        ballRender.gameObject.SetActive(true);
        setBallColor();
        // resetGame moves the player and camera back, rebuilds the boards and sets WaitForStart.
        stuffManager.resetGame();
        startPanel.SetActive(true);
        overPanel.SetActive(false);
        //显示广告
        ADManager.ShowScreenAD(false);
    }

    /// <summary>
    /// Resume after a reward video: the score and ball colour stay, while the boards, positions and
    /// state are reset.
    /// </summary>
    private void continueGame()
    {
        ballRender.gameObject.SetActive(true);
        stuffManager.resetGame();
        startPanel.SetActive(true);
        overPanel.SetActive(false);
    }

    //watch video,continue game
    public void watchVideoContinue()
    {
        AudioManager.Instance.PlayClickSound();
        // Nothing resumes here; continueGame runs only when the reward-video-complete event fires.
        ADManager.ShowRewardAD();
    }

    //排行榜
    public void showLeaderboard()
    {
        AudioManager.Instance.PlayClickSound();
        // Same leaderboard ID that showOverPanel posts records to.
        CrossPlatform.Instance.ShowLeaderboard("LEADERBOARD_ID_DASH_MODE");
    }

    //首页
    public void toHome()
    {
        AudioManager.Instance.PlayClickSound();
        // Loads by name, so the scene must be in the build under this name.
        SceneManager.LoadScene("HomeScene");
    }

    //分享游戏
    public void shareGame()
    {
        AudioManager.Instance.PlayClickSound();
        // The share text comes from the localisation key ShareMessage.
        CrossPlatform.Instance.ShareGame(Lean.Localization.LeanLocalization.GetTranslationText("ShareMessage"),
            "https://play.google.com/store/apps/details?id=com.example.colorballjump", PlatformConstants.share_thumbimg);
    }
    //评价游戏
    public void rateGame()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.RateGame("com.example.colorballjump");
    }

}
