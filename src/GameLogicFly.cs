/*
 * Runs a round of the flying mode. A touch starts the ball, each hit the ball reports is judged,
 * and the round ends when the ball meets a board of another colour. The ball's colour is drawn
 * from materials and changes at change-colour boards, and a matching hit on an AddScore board
 * scores once. On a crash, the ball bursts and the over panel appears a second later, offering a
 * reward-video continue, a restart, the best score and the leaderboard. restartGame and
 * continueGame both rebuild the layout through StuffManagerFly.resetGame, but only restartGame
 * clears the score.
 */
using DG.Tweening;
using Lean.Touch;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
 * 1. 游戏开始，上升，游戏流程控制
 * 2. 碰撞控制（球和挡板颜色是否相等）
 */
public class GameLogicFly : GameLogic
{
    //各种写死的东西
    public Material[] materials;
    public GameObject startPanel;
    public GameObject overPanel;
    public Text scoreText;
    public Text bestText;

    //视频广告按钮的模块组
    public GameObject videoBtGroups;
    public AudioClip crashSound;
    public AudioClip scoreSound;
    public AudioClip changeColorSound;

    //球碰撞到板以后会出现的小粒子
    public ParticleSystem particle;
    public Transform canvasTransform;
    public GameObject restartBt;
    public Text ShowStartTime;
    public ParticleSystem bestParticl;
    public AudioClip bestSound;

    private FlyModeBallController ballController;
    //球的外观
    private MeshRenderer ballRender;
    //障碍物管理者
    private StuffManagerFly stuffManager;

    //分数
    private int score;
    /// <summary>
    /// Holds the restart button's countdown so that a later over panel can kill one still running;
    /// otherwise its callbacks would overwrite the new countdown text.
    /// </summary>
    Sequence restartBtSequence;

    /// <summary>
    /// continueGame is tied to the reward-video event, so it runs only when a video completes;
    /// removing it in OnDisable stops callbacks into a disabled object.
    /// </summary>
    private void OnEnable() {
        LeanTouch.OnFingerDown += OnFingerDown;
        CrossPlatform.Instance.OnRewardVideoCompleteEvent.AddListener(continueGame);
    }

    private void OnDisable() {
        LeanTouch.OnFingerDown -= OnFingerDown;
        CrossPlatform.Instance.OnRewardVideoCompleteEvent.RemoveListener(continueGame);
    }

    // Use this for initialization
    void Start () {
        ballController = GameObject.FindGameObjectWithTag(GameTags.Player).GetComponent<FlyModeBallController>();
        ballRender = ballController.gameObject.GetComponent<MeshRenderer>();
        stuffManager = GetComponent<StuffManagerFly>();
        //显示开始界面
        TheGame.Instance.CurrentState = GameState.WaitForStart;
        //显示分数
        scoreText.text = score.ToString();

        setBallColor();
        ADManager.showBannerAD(true);
    }

    /// <summary>
    /// Picks any material, possibly the current one again, so materials needs at least one entry.
    /// The trail goes from half to zero opacity of the ball's colour, so it fades out behind the
    /// ball.
    /// </summary>
    void setBallColor() {
        //设置球的颜色
        Material material = materials[Random.Range(0, materials.Length)];
        ballRender.material = material;
        Color trailColor = material.color;
        //设置球的拖影，不然有个很丑的黑线
        trailColor.a = 0.5f;
        ballRender.gameObject.GetComponent<TrailRenderer>().startColor = trailColor;
        trailColor.a = 0;
        ballRender.gameObject.GetComponent<TrailRenderer>().endColor = trailColor;
    }

    /// <summary>
    /// Starts on a press, not a tap. A finger that started over the UI or is over it is ignored, so
    /// pressing a panel button does not also start a round.
    /// </summary>
    void OnFingerDown(LeanFinger finger) {
        //现在是准备开始状态，那么就开始游戏
        if (!finger.StartedOverGui&&!finger.IsOverGui) {
            if (TheGame.Instance.CurrentState == GameState.WaitForStart) {
                startPanel.SetActive(false);
                TheGame.Instance.CurrentState = GameState.Playing;
                ballController.gameStart();

                ADManager.HideBannerAd();
            }
        }
    }

    public override void OnBallCollisonEnter(Collider other) {
        // The tag is read from the parent of the hit collider, which is the object StuffManagerFly
        // tags ChangeColor when it creates the board.
        if (other.transform.parent.gameObject.CompareTag(GameTags.ChangeColor)) {
            AudioManager.Instance.PlaySound(changeColorSound);
            setBallColor();
        } else {
            //球碰撞到门板
            //1. 判断球和挡板的颜色
            if (ballRender.material.color.Equals(other.gameObject.GetComponent<MeshRenderer>().material.color)) {
                //分数+1
                if (other.transform.parent.gameObject.CompareTag(GameTags.AddScore)) {
                    // Colours must match exactly through Color.Equals. A matching hit whose parent
                    // lacks AddScore neither scores nor crashes. Swapping the tag afterwards keeps
                    // later hits on the same board from scoring again.
                    AudioManager.Instance.PlaySound(scoreSound);
                    score++;
                    scoreText.text = score.ToString();
                    //改变分数碰撞器的标记
                    other.transform.parent.gameObject.tag = GameTags.ScoreAdded;
                }
            } else {
                //游戏结束
                //1. 小球爆炸（粒子效果就行）
                AudioManager.Instance.PlaySound(crashSound);
                //游戏状态改为游戏结束

                TheGame.Instance.CurrentState = GameState.GameOver;
                // The state is already GameOver, so the ball controller forwards no more hits. The
                // burst is moved onto the ball and given its material, so the explosion shows the
                // ball's colour, and then the ball is hidden.
                particle.transform.position = ballRender.transform.position;
                particle.GetComponent<Renderer>().material = ballRender.material;
                ballRender.gameObject.SetActive(false);
                // Invoke calls showOverPanel by name one second later, so renaming that method
                // would break the panel without a compile error.
                particle.Play();
                //2. 结束面板
                Invoke("showOverPanel", 1);
            }
        }
        
    }

    /// <summary>
    /// With a reward video available, the restart button starts at zero scale while a 3, 2, 1
    /// countdown ticks once a second. The button then grows over 0.2 s, about 3.2 s in all, which
    /// leaves time to choose the video; without a video it appears at once.
    /// </summary>
    void showOverPanel() {
        overPanel.SetActive(true);
        videoBtGroups.SetActive(false);
        if (restartBtSequence != null)
        {
            restartBtSequence.Kill();
        }
        restartBt.transform.localScale = Vector3.zero;
        ShowStartTime.text = "3";
        ShowStartTime.gameObject.SetActive(true);
        if (ADManager.HasRewardAD())
        {
            //如果有视频广告，就显示
            videoBtGroups.SetActive(true);
            //显示电池按钮
            restartBtSequence = DOTween.Sequence();
            restartBtSequence.AppendInterval(1);
            restartBtSequence.AppendCallback(() => {
                ShowStartTime.text = "2";
            });
            restartBtSequence.AppendInterval(1);
            restartBtSequence.AppendCallback(() => {
                ShowStartTime.text = "1";
            });
            restartBtSequence.AppendInterval(1);
            restartBtSequence.AppendCallback(() =>{
                ShowStartTime.gameObject.SetActive(false);
            });
            restartBtSequence.Append(restartBt.transform.DOScale(1, 0.2f));
        }
        else
        {
            //没视频广告，直接显示电池按钮
            restartBt.transform.localScale = new Vector3(1,1,1);
            ShowStartTime.gameObject.SetActive(false);
        }

        //刷新最高分
        ADManager.showBannerAD(true);
        //获取当前最高分
        int bestscore = PlayerPrefs.GetInt(GameConstants.best_score_flymode);
        //获取登顶次数
        int bestCount = PlayerPrefs.GetInt(GameConstants.best_count_flymode, 0);
        // GetInt returns 0 for a missing key, so the first round with any score sets a record.
        // bestCount counts records, and the rate dialog opens from the second record on, for
        // example when bestCount goes from 1 to 2.
        if (score > bestscore)
        {
            PlayerPrefs.SetInt(GameConstants.best_score_flymode, score);
            //将最高分传送到IOS或安卓的排行榜
            CrossPlatform.Instance.PostScore(score, "YOUR_FLY_LEADERBOARD_ID");
            bestCount++;
            PlayerPrefs.SetInt(GameConstants.best_count_flymode, bestCount);
            if (bestCount > 1)
            {
                RequestRateLogic.showRateDialog(canvasTransform);
            }
            AudioManager.Instance.PlaySound(bestSound);
            bestParticl.Play();
        }
        // Shown after the update, so a record made in this round shows as the best.
        bestText.text = PlayerPrefs.GetInt(GameConstants.best_score_flymode).ToString();
    }

    //再来一把
    public void restartGame() {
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
    /// Keeps the score and ball colour, unlike restartGame. resetGame puts the ball and camera back
    /// and returns to WaitForStart, so the next touch resumes the run.
    /// </summary>
    private void continueGame() {
        ballRender.gameObject.SetActive(true);
        stuffManager.resetGame();
        startPanel.SetActive(true);
        overPanel.SetActive(false);
    }

    public void watchVideoContinue() {
        AudioManager.Instance.PlayClickSound();
        ADManager.ShowRewardAD();
    }

    //显示排行榜
    public void showLeaderboard() {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.ShowLeaderboard("YOUR_FLY_LEADERBOARD_ID");
    }

    public void toHome()
    {
        AudioManager.Instance.PlayClickSound();
        //返回主页
        SceneManager.LoadScene("HomeScene");
        Resources.UnloadUnusedAssets();
    }

    public void shareGame() {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.ShareGame(LeanLocalization.GetTranslationText("ShareMessage"),
            "https://play.google.com/store/apps/details?id=com.example.bouncegame",
            PlatformConstants.share_thumbimg);
    }

    public void rateGame()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.RateGame("com.example.bouncegame");
    }
}
