using UnityEngine;

/*
 *
 * 飞翔模式下小球的运动逻辑
 */
public class FlyModeBallController : MonoBehaviour
{
    //最大速度
    public float maxSpeed;
    public Transform cameraTransform;
    //当前速度
    private float currentSpeed;
    //转头观看用到的变量
    Vector3 lookAtTarget = Vector3.zero;
    //数据控制模块
    private GameLogic gameLogic;

    //注册事件
    private void OnEnable() {
        Lean.Touch.LeanTouch.OnFingerSet += onFingerMove;
    }

    private void OnDisable() {
        Lean.Touch.LeanTouch.OnFingerSet -= onFingerMove;
    }

    private void onFingerMove(Lean.Touch.LeanFinger finger) {
        // 摄像机和球绕着y轴旋转
        if (TheGame.Instance.CurrentState == GameState.Playing) {
            // Rotating around the world origin keeps the ball circling the central axis, and half
            // a degree per pixel of horizontal drag sets the turn rate.
            transform.RotateAround(Vector3.zero, Vector3.up, finger.ScreenDelta.x * 0.5f);
            lookAtTarget.y = transform.position.y;
            // lookAtTarget sits on the y axis at the ball's own height, so the ball faces the axis
            // without tilting.
            transform.LookAt(lookAtTarget);
            // The camera turns by the same angle as the ball so it stays behind it.
            cameraTransform.RotateAround(Vector3.zero, Vector3.up, finger.ScreenDelta.x * 0.5f);
            // Raising the target by 11 times tan 30°, about 6.35, matches the camera's 30 degree
            // upward tilt at its 11 unit distance from the axis.
            lookAtTarget.y = cameraTransform.position.y + 11 * Mathf.Tan(30 * Mathf.Deg2Rad);
            cameraTransform.LookAt(lookAtTarget);
        }
    }

    // Use this for initialization
    void Start () {
        gameLogic = GameObject.Find("GameLogic").GetComponent<GameLogic>();
    }

    public void gameStart() {
        // currentSpeed stays 0 until this runs, so the ball does not move before the first touch.
        currentSpeed = maxSpeed;
    }
	
	// Update is called once per frame
	void Update () {
		if(TheGame.Instance.CurrentState == GameState.Playing) {
            // Translate works in local space, so upward motion follows the ball's own up axis.
            transform.Translate(0, currentSpeed * Time.deltaTime, 0);
        }
	}

    //碰撞到门板
    private void OnTriggerEnter(Collider other) {
        if (TheGame.Instance.CurrentState == GameState.Playing) {
            // Gates are only judged while playing, so no second crash can follow a game over.
            gameLogic.OnBallCollisonEnter(other);
        }
    }
}
