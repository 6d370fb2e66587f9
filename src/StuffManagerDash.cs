/*
 * Keeps an endless column of boards below the ball in dash mode, reusing them through pools.
 * boardList holds the active boards from highest to lowest, 4.5 units apart, and two pools keep
 * plain and colour-change boards apart for reuse. On each frame while Playing, the camera follows
 * the falling ball, at most one board is added below the lowest and at most one is recycled from
 * the top. A colour-change board follows each random run of 1 to 5 plain boards. resetGame
 * recycles every board, restores the start positions, rebuilds four boards and sets WaitForStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class StuffManagerDash : MonoBehaviour
{
    public GameObject boardPrefab;
    public GameObject changeColorPrefab;
    public Transform boardContainer;
    /// <summary>
    /// Static, so one value is shared by every instance and can be read through the class without a
    /// reference.
    /// </summary>
    public static Transform playerTransform;
    private Transform cameraTransform;
    /// <summary>
    /// Vertical board spacing; also the recycle threshold above the camera and, times 5, the spawn
    /// range below it.
    /// </summary>
    private readonly float boardDistance = 4.5f;
    /// <summary>
    /// The camera is never let more than 3.5 units above the ball.
    /// </summary>
    private readonly float cameraToPlayerMaxDistance = 3.5f;
    /// <summary>
    /// The whole vector is written to the camera; Start and resetGame copy the camera's real
    /// position into it, so x and z keep their start values.
    /// </summary>
    private Vector3 cameraOffset = new Vector3(0, 0, -11);
    private readonly Vector3 playerInitPos = new Vector3(0, -3.8f, -2.75f);
    private readonly Vector3 cameraInitPos = new Vector3(0, -0.3f, -11);

    //对象池 回收板子 板子列表
    private List<GameObject> boardPool = new List<GameObject>();
    private List<Transform> boardList = new List<Transform>();
    private List<GameObject> changeColorPool = new List<GameObject>();

    private int changeColorRandom;//1~5的随机数代表每隔1~5个白色板子生成彩色板子
    private int currentColorCount;//记录当前连续白色板子的个数

    // Use this for initialization
    void Start()
    {
        playerTransform = GameObject.FindWithTag(GameTags.Player).GetComponent<Transform>();
        cameraTransform = GameObject.FindWithTag(GameTags.MainCamera).GetComponent<Transform>();
        cameraOffset = cameraTransform.position;
        changeColorRandom = Random.Range(1, 6);//随机生成0-6之间的数 有1-5（包含尾）
        currentColorCount = 0;
        initBoards();
    }

    private void initBoards()
    {
        // Four boards at y = -6.9, -11.4, -15.9 and -20.4. The first is always plain, since
        // currentColorCount starts at 0 and changeColorRandom is at least 1.
        for (int i = 0; i < 4; i++)
        {
            // Reaching the run length places a colour-change board, which does not count toward
            // the run, and draws a new length.
            if (currentColorCount >= changeColorRandom)
            {
                currentColorCount = 0;
                changeColorRandom = Random.Range(1, 6);
                CreateChangeColorBoard(new Vector3(0, -6.9f - boardDistance * i, 0));
            }
            else
            {
                createBoard(new Vector3(0, -6.9f - boardDistance * i, 0));
                currentColorCount++;
            }

        }
    }

    private GameObject CreateChangeColorBoard(Vector3 pos)
    {
        GameObject obj = null;
        if (changeColorPool.Count > 0)
        {
            // The first pooled object is reused: reactivated, moved and removed from the pool; a
            // new one is instantiated only when the pool is empty.
            obj = changeColorPool[0];
            obj.SetActive(true);
            obj.transform.position = pos;
            changeColorPool.Remove(obj);
        }
        else
        {
            obj = Instantiate(changeColorPrefab, pos, Quaternion.identity);
        }
        // Parenting to the container makes the boards turn with it.
        obj.transform.parent = boardContainer;
        // The tag lets recycling send the board back to changeColorPool instead of boardPool.
        obj.tag = GameTags.ChangeColor;
        // SendMessage fails without a receiver, so the prefab needs a script with an init method.
        obj.SendMessage("init", false);
        boardList.Add(obj.transform);
        return obj;
    }

    private GameObject createBoard(Vector3 pos)
    {
        GameObject obj = null;
        if (boardPool.Count > 0)
        {
            obj = boardPool[0];
            obj.SetActive(true);
            obj.transform.position = pos;
            boardPool.Remove(obj);
        }
        else
        {
            obj = Instantiate(boardPrefab, pos, Quaternion.identity);
        }
        obj.transform.parent = boardContainer;
        obj.SendMessage("init", false);
        boardList.Add(obj.transform);
        return obj;
    }

    // Update is called once per frame
    void Update()
    {
        if (TheGame.Instance.CurrentState == GameState.Playing)
        {
            updateCameraPosition();
            checkAndUpdateBoard();
        }
    }

    //检查并更新UI
    private void checkAndUpdateBoard()
    {
        if (boardList.Count > 0)
        {
            //boardlist中的第一位是最上方的board，最后一位是倒数第二位board
            Transform lowOne = boardList[boardList.Count - 1];
            //检查到达倒数第二个板子的位置时，生成板子到
            if (cameraTransform.position.y > lowOne.position.y)
            {
                // New boards are added while the lowest is less than 22.5 units below the camera.
                // With the camera at -0.3 and the lowest board at -20.4 the gap is 20.1, so a
                // board goes in at -24.9; the gap then becomes 24.6 and spawning stops.
                if (cameraTransform.position.y - lowOne.position.y < boardDistance * 5)
                {
                    Vector3 pos = lowOne.position;
                    //创建位于当前最低处的板子的下方一个位置，模拟无限生成板子的效果
                    pos.y -= boardDistance;
                    if (currentColorCount >= changeColorRandom)
                    {
                        currentColorCount = 0;
                        changeColorRandom = Random.Range(1, 6);
                        CreateChangeColorBoard(pos);
                    }
                    else
                    {
                        createBoard(pos);
                        currentColorCount++;
                    }
                }
            }

            //检查最上方的板子
            Transform highOne = boardList[0];
            // The top board is recycled once it is more than 4.5 units above the camera; at most
            // one per frame.
            if (highOne.position.y > cameraTransform.position.y)
            {
                //若与摄像机的距离到达回收距离，则回收该板子
                if (highOne.position.y - cameraTransform.position.y > boardDistance)
                {
                    highOne.gameObject.SendMessage("RecycleBoards");
                    if (highOne.CompareTag(GameTags.ChangeColor))
                    {
                        changeColorPool.Add(highOne.gameObject);
                    }
                    else
                    {
                        boardPool.Add(highOne.gameObject);
                    }
                    boardList.RemoveAt(0);
                }
            }
        }
    }

    private void updateCameraPosition()
    {
        // Following starts only when the ball is more than 3.5 below the camera: camera at -0.3
        // and ball at -4.0 give -3.7, so the target is -0.5, approached with SmoothDamp over about
        // 0.3 s. The camera only moves down.
        if (playerTransform.position.y - cameraTransform.position.y < -cameraToPlayerMaxDistance)
        {
            cameraOffset.y = playerTransform.position.y + cameraToPlayerMaxDistance;
            //使用SmoothDamp实现SmoothStep效果
            cameraOffset.y = Mathf.SmoothDamp(cameraTransform.position.y, cameraOffset.y, ref dampSpeed, 0.3f);

            cameraTransform.position = cameraOffset;
        }
        else
        {
            // Clearing the velocity makes the next follow start from rest instead of carrying old
            // speed.
            dampSpeed = 0;
        }
    }

    private float dampSpeed;

    public void resetGame()
    {
        playerTransform.position = playerInitPos;
        cameraTransform.position = cameraInitPos;
        cameraOffset = cameraTransform.position;
        // Walking backwards lets RemoveAt(i) drop entries without shifting the ones not yet
        // visited.
        for (int i = boardList.Count - 1; i >= 0; i--)
        {
            Transform go = boardList[i];
            go.gameObject.SendMessage("RecycleBoards");
            if (go.CompareTag(GameTags.ChangeColor))
            {
                changeColorPool.Add(go.gameObject);
            }
            else
            {
                boardPool.Add(go.gameObject);
            }
            boardList.RemoveAt(i);
        }
        // A fresh run length and count make the rebuilt column start its pattern from scratch.
        changeColorRandom = Random.Range(1, 6);
        currentColorCount = 0;
        initBoards();
        TheGame.Instance.CurrentState = GameState.WaitForStart;
    }

    public void recycleChangeColor(GameObject obj)
    {
        obj.SetActive(false);
    }
}
