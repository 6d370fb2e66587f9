/*
 * Moves the ball vertically by hand. While playing with gravity on, each frame adds gravity to
 * currentSpeed, clamps it at maxSpeed and translates the ball by it. A tap resets the speed to
 * upSpeed, and once the ball has climbed more than maxUpDistance since that tap, the remaining
 * upward speed is eased to zero. GameLogicUp switches gravity with gameStart and gameOver, and
 * trigger hits during play go to the GameLogic object.
 */
using UnityEngine;

/* 小球控制，1. 跳跃。 2. 设置重力下落
 *
 */
public class PlayerController : MonoBehaviour
{
    //重力
    public float gravity = -9.81f;
    //跳跃的速度
    public float upSpeed = 5;
    //向下运动的最大速度
    public float maxSpeed = -10;

    //点击小球后小球向上运动的最大距离
    [Header("每点击一次，小球上升的最大距离")]
    public float maxUpDistance = 1;

    //是否使用重力
    public bool useGravity;
    //点击小球后小球向上运动速度的目标值,目的是让小球达到maxUpDistance距离后减速
    private float currentSpeed;
    //是否能够点击，防止过快点击
    public bool canTap = true;
    /// <summary>
    /// Height where the last jump began; climbing is measured from here against maxUpDistance.
    /// </summary>
    private float startUpPos;
    private bool isUping;
    private float dampSpeed;

    //数据控制模块
    private GameLogic gameLogic;

    public AudioClip jumpSound;

    // Use this for initialization
    void Start()
    {
        // Subscribed in Start and removed only in OnDestroy, so taps still reach Jump while the
        // object is disabled; Jump itself returns unless playing.
        Lean.Touch.LeanTouch.OnFingerTap += OnFingerTap;
        gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
    }

    public void gameStart()
    {
        useGravity = true;
        isUping = false;
        currentSpeed = upSpeed;
        dampSpeed = 0;
    }

    public void gameOver() {
        useGravity = false;
    }

    private void OnDestroy() {
        Lean.Touch.LeanTouch.OnFingerTap -= OnFingerTap;
    }

    // Update is called once per frame
    void Update()
    {
        if (TheGame.Instance.CurrentState == GameState.Playing)
        {
            if (useGravity) {
                //currentSpeed随时间控制
                currentSpeed += gravity * Time.deltaTime;
                //限制向下的最大速度
                if (currentSpeed < maxSpeed) {
                    currentSpeed = maxSpeed;
                }
                if (isUping) {
                    //每点击一次清空一次
                    //上升的时候限制currentSpeed
                    if (transform.position.y - startUpPos > maxUpDistance) {
                        // With the field defaults, speed 5 against gravity 9.81 would rise about
                        // 25 / 19.62 ≈ 1.27 units, past maxUpDistance 1. From there, SmoothDamp
                        // pulls the upward speed toward 0 over roughly 0.1 s, and once it is no
                        // longer positive, isUping clears.
                        if (currentSpeed > 0) {
                            currentSpeed = Mathf.SmoothDamp(currentSpeed, 0, ref dampSpeed, 0.1f);
                        }
                        else {
                            isUping = false;
                        }
                    }
                }
                transform.Translate(0, currentSpeed * Time.deltaTime, 0);
            }
        }
    }

    //点击响应事件
    private void OnFingerTap(Lean.Touch.LeanFinger obj)
    {
        if (canTap) {
            Jump();
        }
    }

    /// <summary>
    /// 跳跃
    /// </summary>
    public void Jump()
    {
        if (TheGame.Instance.CurrentState != GameState.Playing) return;

        AudioManager.Instance.PlaySound(jumpSound);
        currentSpeed = upSpeed;
        isUping = true;
        dampSpeed = 0;
        startUpPos = transform.position.y;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TheGame.Instance.CurrentState == GameState.Playing)
        {
            gameLogic.OnBallCollisonEnter(other);
        }
    }
}
