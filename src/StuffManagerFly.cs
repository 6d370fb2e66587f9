/*
 * Spawns and recycles the boards the flying ball passes, keeping one pool per kind and telling the
 * kinds apart by tag. boardList holds the active boards from lowest at index 0 to highest at the
 * end. While playing, Update first drags the camera up behind the player, then adds at most one
 * board above the top and recycles at most one below the bottom, both measured from the camera.
 * After each run of one to five normal boards comes a change-colour board. resetGame restores the
 * start layout and sets WaitForStart.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * 飞翔模式下的障碍物（门板）管理
 * 复用对象池
 */
public class StuffManagerFly : MonoBehaviour
{
    //门板（墙）
    public GameObject boardPrefab;
    //变色圆球
    public GameObject changeColorPrefab;
    private Transform playerTransform;
    private Transform cameraTransform;
    //和摄像机的距离可以超过此值，高速运动
    private float cameraToPlayerMaxDistance = 4.5f;
    //距离，用来初始化
    private readonly float boardDistance = 8;
    //对象池
    private List<GameObject> boardPool = new List<GameObject>();
    //对象列表
    private List<Transform> boardList = new List<Transform>();
    //对象池
    private List<GameObject> changeColorPool = new List<GameObject>();
    //对象列表
    private List<Transform> changeColorList = new List<Transform>();
    private readonly Vector3 playerInitPos = new Vector3(0, 2.25f, -2.75f);


    //变色相关的5个门板后换一个变色门板
    private int changeColorRandom;
    private int currentColorCount;

    //如果TheGame的Y和玩家的Y差距大于某值，那么以更大的速度逼近目标。
    private float dampSpeed;

    /// <summary>
    /// With the -30 degree pitch below, this puts the camera 11 units from the y axis, tilted
    /// upward.
    /// </summary>
    private Vector3 cameraInitPos = new Vector3(0, 0, -11);
    private readonly Vector3 cameraInitRotate = new Vector3(-30, 0, 0);

    // Use this for initialization
    void Start () {
        playerTransform = GameObject.FindWithTag(GameTags.Player).GetComponent<Transform>();
        cameraTransform = GameObject.FindWithTag(GameTags.MainCamera).GetComponent<Transform>();

        // Integer Random.Range excludes its maximum, so each run is 1 to 5 normal boards.
        changeColorRandom = Random.Range(1,6);
        currentColorCount = 0;
        initBoards();
    }

    /// <summary>
    /// Lays out four boards at 9.42, 17.42, 25.42 and 33.42. With changeColorRandom 2 and a count
    /// of 0, they come out normal, normal, change-colour, normal.
    /// </summary>
    private void initBoards() {
        for (int i = 0; i < 4; i++) {
            if(currentColorCount>= changeColorRandom) {
                currentColorCount = 0;
                changeColorRandom = Random.Range(1, 6);
                CreateChangeColorBoard(new Vector3(0, 9.42f + boardDistance * i, 0));
            }
            else {
                createBoard(new Vector3(0, 9.42f + boardDistance * i, 0));
                currentColorCount++;
            }
        }
    }

    /// <summary>
    /// Reuses the first pooled board or instantiates a new one, then calls init and appends it.
    /// boardList stays sorted only because each new board goes above the last.
    /// </summary>
    private GameObject createBoard(Vector3 pos) {
        GameObject board = null;
        if (boardPool.Count > 0) {
            board = boardPool[0];
            board.SetActive(true);
            board.transform.position = pos;
            boardPool.Remove(board);
        } else {
            board = Instantiate(boardPrefab, pos, Quaternion.identity);
        }
        //初始化门板
        board.SendMessage("init",false);
        boardList.Add(board.transform);
        return board;
    }

    private GameObject CreateChangeColorBoard(Vector3 pos) {
        GameObject board = null;
        if (changeColorPool.Count > 0) {
            board = changeColorPool[0];
            board.SetActive(true);
            board.transform.position = pos;
            changeColorPool.Remove(board);
        } else {
            board = Instantiate(changeColorPrefab, pos, Quaternion.identity);
        }
        // This tag later sends the board back to changeColorPool rather than boardPool.
        board.tag = GameTags.ChangeColor;
        board.SendMessage("initNoSpace", false);
        boardList.Add(board.transform);
        return board;
    }

    // Update is called once per frame
    void Update () {
        if(TheGame.Instance.CurrentState ==GameState.Playing) {
            updateCameraPosition();
            checkAndUpdateBoard();
        }
    }

    private void checkAndUpdateBoard() {
        //用来新建
        if (boardList.Count > 0) {
            Transform boardTransform = boardList[boardList.Count - 1];
            if (cameraTransform.position.y < boardTransform.position.y) {
                // For example, with the camera at 10 and the top board at 25, the gap is 15, under
                // 16, so a board is added at 33.
                if (boardTransform.position.y - cameraTransform.position.y < boardDistance * 2) {
                    Vector3 pos = boardTransform.position;
                    pos.y += boardDistance;
                    if(currentColorCount>= changeColorRandom) {
                        currentColorCount = 0;
                        changeColorRandom = Random.Range(1, 6);
                        CreateChangeColorBoard(pos);
                    } 
                    else {
                        createBoard(pos);
                        currentColorCount++;
                    }
                }
            }

            //用来回收
            boardTransform = boardList[0];
            // A board is recycled once it is more than 16 below the camera; a board at 9.42 goes
            // when the camera passes 25.42.
            if (boardTransform.position.y < cameraTransform.position.y) {
                if (cameraTransform.position.y - boardTransform.position.y > boardDistance * 2) {
                    boardTransform.gameObject.SendMessage("RecycleBoards");
                    if (boardTransform.CompareTag(GameTags.ChangeColor)) {
                        changeColorPool.Add(boardTransform.gameObject);
                    }
                    else {
                        boardPool.Add(boardTransform.gameObject);
                    }
                    boardList.RemoveAt(0);
                }
            }
        }
    }

    //做高速飞行效果
    private void updateCameraPosition() {
        // The camera only ever moves up. With the player at 10 and the camera at 5, the gap 5
        // exceeds 4.5, so the camera jumps to 5.5; a smaller gap leaves it where it is.
        if (playerTransform.position.y - cameraTransform.position.y > cameraToPlayerMaxDistance) {
            Vector3 pos = cameraTransform.position;
            pos.y = (playerTransform.position.y - cameraToPlayerMaxDistance);
            cameraTransform.position = pos;
        } else {
            dampSpeed = 0;
        }
    }

    //重置门板
    public void resetGame() {
        playerTransform.position = playerInitPos;
        playerTransform.rotation = Quaternion.identity;
        cameraTransform.position = cameraInitPos;
        cameraTransform.eulerAngles = cameraInitRotate;
        // Walking backwards lets RemoveAt(i) drop each entry without shifting those still to
        // visit.
        for (int i = boardList.Count-1; i >=0; i--) {
            Transform boardTransform = boardList[i];
            boardTransform.gameObject.SendMessage("RecycleBoards");
            if (boardTransform.CompareTag(GameTags.ChangeColor)) {
                changeColorPool.Add(boardTransform.gameObject);
            }
            else {
                boardPool.Add(boardTransform.gameObject);
            }
            boardList.RemoveAt(i);
        }
        changeColorRandom = Random.Range(1, 6);
        currentColorCount = 0;
        initBoards();
        //显示开始界面
        TheGame.Instance.CurrentState = GameState.WaitForStart;
    }
}
