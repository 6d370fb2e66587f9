/*
 * Runs one round of the down mode: a tap away from the GUI starts play, and ball collisions either
 * recolour the ball, score once on a matching board or end the round. Only a tap handler and the
 * reward-video handler are attached, in OnEnable, and both are detached in OnDisable. The shared
 * TheGame state goes WaitForStart, Playing, then GameOver, and StuffManagerDown.resetGame sets
 * WaitForStart again. A crash shows the over panel one second later; restartGame zeroes the score,
 * while continueGame, fired by a finished reward video, keeps it.
 */
using DG.Tweening;
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLogicDown : GameLogic
{
    /// <summary>
    /// Colours for the ball, chosen at random; must not be empty, since setBallColor indexes into
    /// it.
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
    public Transform canvasTransform;
    public GameObject restartBt;
    public Text ShowStartTime;
    public ParticleSystem bestParticl;
    public AudioClip bestSound;

    private PlayerController ballController;
    private MeshRenderer ballRender;
    private StuffManagerDown stuffManager;
    /// <summary>
    /// Counts scoring boards; cleared only by restartGame.
    /// </summary>
    private int score;
    // 重复显示红点ui显示3秒后的动画
    private Sequence restartBtSequence;

    private void OnEnable()
    {
        // Only taps are handled; no drag input is used in this mode.
        LeanTouch.OnFingerTap += OnFingerTap;

        // continueGame is the resume path after a rewarded video.
        CrossPlatform.Instance.OnRewardVideoCompleteEvent.AddListener(continueGame);
    }

    private void OnDisable()
    {
        LeanTouch.OnFingerTap -= OnFingerTap;

        CrossPlatform.Instance.OnRewardVideoCompleteEvent.RemoveListener(continueGame);
    }

    void Start()
    {
        // Needs one object tagged Player carrying a PlayerController, MeshRenderer and
        // TrailRenderer.
        ballController = GameObject.FindGameObjectWithTag(GameTags.Player).GetComponent<PlayerController>();
        ballRender = ballController.gameObject.GetComponent<MeshRenderer>();
        stuffManager = GetComponent<StuffManagerDown>();
        TheGame.Instance.CurrentState = GameState.WaitForStart;
        scoreText.text = score.ToString();

        setBallColor();
        ADManager.showBannerAD(true);
    }

    private void setBallColor()
    {
        // Upper bound is exclusive: 3 materials give index 0, 1 or 2, possibly the same colour as
        // before.
        Material nextMaterial = materials[Random.Range(0, materials.Length)];
        ballRender.material = nextMaterial;
        Color c = nextMaterial.color;
        //加上0.5的透明度
        c.a = 0.5f;
        // Trail runs from the ball colour at alpha 0.5 down to alpha 0.
        ballRender.gameObject.GetComponent<TrailRenderer>().startColor = c;
        c.a = 0;
        ballRender.gameObject.GetComponent<TrailRenderer>().endColor = c;
    }


    void OnFingerTap(LeanFinger finger)
    {
        // Taps on the UI are skipped so buttons don't also start the round.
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
    /// Here the ChangeColor tag is checked on the collider's own object, not its parent. A matching
    /// colour scores only under an AddScore parent. Anything else ends the round; this mode has no
    /// jump or particle on scoring.
    /// </summary>
    public override void OnBallCollisonEnter(Collider other)
    {
        if (other.gameObject.CompareTag(GameTags.ChangeColor))
        {
            //改变颜色，弹跳，回收到对象池
            AudioManager.Instance.PlaySound(changeColorSound);
            setBallColor();
            // The manager drops the object from its tracking list, pools it and deactivates it, so
            // the ball cannot hit it again.
            stuffManager.recycleChangeColor(other.gameObject);
        }
        else if (ballRender.material.color.Equals(other.gameObject.GetComponent<MeshRenderer>().material.color))
        {
            //相同颜色，加分，弹跳
            if (other.transform.parent.gameObject.CompareTag(GameTags.AddScore))
            {
                AudioManager.Instance.PlaySound(scoreSound);
                score++;
                scoreText.text = score.ToString();
                // Retagging the parent makes the AddScore check fail on later contacts, so each
                // board scores at most once.
                other.transform.parent.gameObject.tag = GameTags.ScoreAdded;
            }
        }
        else
        {
            //游戏结束，结束画面
            AudioManager.Instance.PlaySound(crashSound);
            // GameOver halts camera following and board spawning in StuffManagerDown.Update.
            TheGame.Instance.CurrentState = GameState.GameOver;
            particle.transform.position = ballRender.transform.position;
            particle.GetComponent<Renderer>().material = ballRender.material;
            ballRender.gameObject.SetActive(false);
            particle.Play();
            ballController.gameOver();
            // Called by name after one second, so the burst plays before the panel appears.
            Invoke("showOverPanel", 1f);
        }
    }

    private void showOverPanel()
    {
        overPanel.SetActive(true);
        videoBtGroups.SetActive(false);
        if (restartBtSequence != null)
        {
            // Stops any earlier countdown that could still change the button or text.
            restartBtSequence.Kill();
        }
        restartBt.transform.localScale = Vector3.zero;
        ShowStartTime.text = "3";
        ShowStartTime.gameObject.SetActive(true);
        // With a reward ad, a 3-2-1 countdown at one-second steps precedes a 0.2 s grow of the
        // restart button; without one, the button appears at once.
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
        int best_score = PlayerPrefs.GetInt(GameConstants.best_score_downmode);

        // Defaults of 0 mean a first positive score sets the record, and 0 never does.
        int bestCount = PlayerPrefs.GetInt(GameConstants.best_count_downmode, 0);
        if (score > best_score)
        {
            PlayerPrefs.SetInt(GameConstants.best_score_downmode, score);
            CrossPlatform.Instance.PostScore(score, "LEADERBOARD_ID_DOWN_MODE");
            //accumulate best_count
            bestCount += 1;
            PlayerPrefs.SetInt(GameConstants.best_count_downmode, bestCount);
            // bestCount reaches 2 on the second record, which is the first time the rate dialog is
            // tried.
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
        bestText.text = PlayerPrefs.GetInt(GameConstants.best_score_downmode).ToString();
    }

    /// <summary>
    /// Zeroes the score and recolours the ball, then rebuilds the boards and waits for a tap.
    /// </summary>
    public void restartGame()
    {
        AudioManager.Instance.PlayClickSound();
        score = 0;
        scoreText.text = score.ToString();
        ballRender.gameObject.SetActive(true);
        setBallColor();
        stuffManager.resetGame();
        startPanel.SetActive(true);
        overPanel.SetActive(false);
        ADManager.ShowScreenAD(false);
    }

    /// <summary>
    /// Keeps the score and colour; only the boards, positions and state are reset.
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
        // Continuing waits for the reward-video event, which calls continueGame.
        ADManager.ShowRewardAD();
    }

    //排行榜
    public void showLeaderboard()
    {
        AudioManager.Instance.PlayClickSound();
        // Matches the ID used when posting records.
        CrossPlatform.Instance.ShowLeaderboard("LEADERBOARD_ID_DOWN_MODE");
    }

    //首页
    public void toHome()
    {
        AudioManager.Instance.PlayClickSound();
        // The scene must be in the build with this exact name.
        SceneManager.LoadScene("HomeScene");
    }

    //分享游戏
    public void shareGame()
    {
        AudioManager.Instance.PlayClickSound();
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
