/*
 * Keeps an endless column of boards below the ball in down mode, with colour-change objects placed
 * separately between them. Every board gets init(true), and has an even chance of a colour-change
 * object 2 units below it, tracked in changeColorList in creation order. On each frame while
 * Playing, the camera follows the ball, at most one board is added at the bottom, and at most one
 * board and one colour-change object are recycled from the top. resetGame recycles everything,
 * restores positions, rebuilds four boards and sets WaitForStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class StuffManagerDown : MonoBehaviour
{
    public GameObject boardPrefab;
    public GameObject changeColorPrefab;
    private Transform playerTransform;
    private Transform cameraTransform;
    private readonly float boardDistance = 4.5f;
    /// <summary>
    /// The camera is kept at most 4.8 units above the ball.
    /// </summary>
    private readonly float cameraToPlayerMaxDistance = 4.8f;
    private Vector3 cameraOffset = new Vector3(0, 0, -11);
    private readonly Vector3 playerInitPos = new Vector3(0, -3.8f, -2.75f);
    private readonly Vector3 cameraInitPos = new Vector3(0, 0, -11);

    //对象池 回收板子 板子列表
    private List<GameObject> boardPool = new List<GameObject>();
    private List<Transform> boardList = new List<Transform>();

    private List<GameObject> changeColorPool = new List<GameObject>();
    /// <summary>
    /// Ordered from highest to lowest because objects are created going down, so only the first
    /// entry needs checking for recycling.
    /// </summary>
    private List<Transform> changeColorList = new List<Transform>();
    // Use this for initialization
    void Start()
    {
        playerTransform = GameObject.FindWithTag(GameTags.Player).GetComponent<Transform>();
        cameraTransform = GameObject.FindWithTag(GameTags.MainCamera).GetComponent<Transform>();
        cameraOffset = cameraTransform.position;
        initBoards();
    }

    private void initBoards()
    {
        // Boards at y = -6.9, -11.4, -15.9 and -20.4, each with a 50% chance of a colour-change
        // object.
        createBoard(new Vector3(0, -6.9f, 0));
        createBoard(new Vector3(0, -6.9f - boardDistance, 0));
        createBoard(new Vector3(0, -6.9f - boardDistance * 2, 0));
        createBoard(new Vector3(0, -6.9f - boardDistance * 3, 0));
    }

    private GameObject createBoard(Vector3 pos)
    {
        GameObject obj = null;
        if (boardPool.Count > 0)
        {
            // The first pooled board is reused and removed from the pool; otherwise a new one is
            // instantiated.
            obj = boardPool[0];
            obj.SetActive(true);
            obj.transform.position = pos;
            boardPool.Remove(obj);
        }
        else
        {
            obj = Instantiate(boardPrefab, pos, Quaternion.identity);
        }
        //覆写板子脚本的init函数,传入true表示创建的板子是顺时针方向
        obj.SendMessage("init", true);
        boardList.Add(obj.transform);

        //生成颜色变化的图片放在板子的中间
        int canCreateObject = Random.Range(0, 2);//0,1随机产生0或1 小于2
        // Random.Range(0, 2) gives 0 or 1, so roughly half the boards get a colour-change object.
        if (canCreateObject == 0)
        {
            GameObject objColorChange;
            if (changeColorPool.Count > 0)
            {
                objColorChange = changeColorPool[0];
                objColorChange.SetActive(true);
                changeColorPool.RemoveAt(0);
            }
            else
            {
                objColorChange = Instantiate(changeColorPrefab);
            }
            // Placed 2 units under the board at the ball's z of -2.75, so the ball can pass
            // through it: a board at -6.9 puts it at -8.9.
            objColorChange.transform.position = new Vector3(0, pos.y - 2, -2.75f);
            changeColorList.Add(objColorChange.transform);
        }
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
                // Adds one board per frame while the lowest board is less than 22.5 units below
                // the camera.
                if (cameraTransform.position.y - lowOne.position.y < boardDistance * 5)
                {
                    //创建位于当前最低处的板子的下方一个位置，模拟无限生成板子的效果
                    Vector3 pos = lowOne.position;
                    pos.y -= boardDistance;
                    createBoard(pos);
                }
            }

            //检查最上方的板子
            Transform highOne = boardList[0];
            if (highOne.position.y > cameraTransform.position.y)
            {
                //若与摄像机的距离到达回收距离，则回收该板子
                if (highOne.position.y - cameraTransform.position.y > boardDistance)
                {
                    highOne.gameObject.SendMessage("RecycleBoards");
                    boardPool.Add(highOne.gameObject);
                    boardList.RemoveAt(0);
                }
            }
        }

        //遍历回收颜色变化的板子
        if (changeColorList.Count > 0)
        {
            // Uses the same 4.5-unit threshold as the boards; at most one object is recycled per
            // frame.
            if (changeColorList[0].position.y - cameraTransform.position.y > boardDistance)
            {
                changeColorList[0].gameObject.SetActive(false);
                changeColorPool.Add(changeColorList[0].gameObject);
                changeColorList.RemoveAt(0);
            }
        }
    }

    private void updateCameraPosition()
    {
        // Following starts only when the ball is more than 4.8 below the camera: camera at 0 and
        // ball at -5.0 give a target of -0.2, approached with SmoothDamp over about 0.3 s.
        if (playerTransform.position.y - cameraTransform.position.y < -cameraToPlayerMaxDistance)
        {
            cameraOffset.y = playerTransform.position.y + cameraToPlayerMaxDistance;
            //使用SmoothDamp实现SmoothStep效果
            cameraOffset.y = Mathf.SmoothDamp(cameraTransform.position.y, cameraOffset.y, ref dampSpeed, 0.3f);

            cameraTransform.position = cameraOffset;
        }
        else
        {
            // Reset so the next follow begins with no leftover velocity.
            dampSpeed = 0;
        }
    }

    private float dampSpeed;

    public void resetGame()
    {
        playerTransform.position = playerInitPos;
        cameraTransform.position = cameraInitPos;
        cameraOffset = cameraTransform.position;
        // Walking backwards keeps RemoveAt from shifting entries not yet visited.
        for (int i = boardList.Count - 1; i >= 0; i--)
        {
            Transform go = boardList[i];
            go.gameObject.SendMessage("RecycleBoards");
            boardPool.Add(go.gameObject);
            boardList.RemoveAt(i);
        }
        // Backwards as well, because recycleChangeColor removes each entry from changeColorList.
        for (int i = changeColorList.Count - 1; i >= 0; i--)
        {
            recycleChangeColor(changeColorList[i].gameObject);
        }
        initBoards();
        TheGame.Instance.CurrentState = GameState.WaitForStart;
    }

    /// <summary>
    /// Called by GameLogicDown when the ball touches the object: it leaves the tracking list so the
    /// per-frame check skips it, and is pooled and hidden for reuse.
    /// </summary>
    public void recycleChangeColor(GameObject obj)
    {
        changeColorList.Remove(obj.transform);
        changeColorPool.Add(obj);
        obj.SetActive(false);
    }
}
