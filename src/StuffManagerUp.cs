using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Board spawner for the up mode: StuffManagerDown turned upward. Rings are built above the ball,
/// change-color pickups float above half of them, and whatever falls behind the camera is pooled.
/// </summary>
public class StuffManagerUp : MonoBehaviour
{
    public GameObject boardPrefab;
    public GameObject changeColorPrefab;
    private Transform playerTransform;
    private Transform cameraTransform;
    private readonly float boardDistance = 4.5f;
    private readonly float cameraToPlayerMaxDistance = 1f;
    private Vector3 cameraOffset = new Vector3(0, 0, -11);
    private readonly Vector3 playerInitPos = new Vector3(0, -3.8f, -2.75f);
    private readonly Vector3 cameraInitPos = new Vector3(0, 0, -11);

    //对象池 回收板子 板子列表
    private List<GameObject> boardPool = new List<GameObject>();
    private List<Transform> boardList = new List<Transform>();

    private List<GameObject> changeColorPool = new List<GameObject>();
    /// <summary>
    /// Kept in spawn order, which is bottom to top, so only the first entry needs checking.
    /// </summary>
    private List<Transform> changeColorList = new List<Transform>();

    void Start()
    {
        playerTransform = GameObject.FindWithTag(GameTags.Player).GetComponent<Transform>();
        cameraTransform = GameObject.FindWithTag(GameTags.MainCamera).GetComponent<Transform>();
        cameraOffset = cameraTransform.position;
        initBoards();
    }

    /// <summary>
    /// Four rings, the first 3.1 above the ball's start: y = -0.7, 3.8, 8.3, 12.8.
    /// </summary>
    private void initBoards()
    {
        createBoard(new Vector3(0, playerInitPos.y + 3.1f, 0));
        createBoard(new Vector3(0, playerInitPos.y + 3.1f + boardDistance, 0));
        createBoard(new Vector3(0, playerInitPos.y + 3.1f + boardDistance * 2, 0));
        createBoard(new Vector3(0, playerInitPos.y + 3.1f + boardDistance * 3, 0));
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
        obj.SendMessage("init", true);
        boardList.Add(obj.transform);

        // Half of the rings get a pickup 2 units above them, in the ball's path.
        if (Random.Range(0, 2) == 0)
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
            objColorChange.transform.position = new Vector3(0, pos.y + 2, -2.75f);
            changeColorList.Add(objColorChange.transform);
        }
        return obj;
    }

    void Update()
    {
        if (TheGame.Instance.CurrentState == GameState.Playing)
        {
            updateCameraPosition();
            checkAndUpdateBoard();
        }
    }

    private void checkAndUpdateBoard()
    {
        if (boardList.Count > 0)
        {
            // The last ring is the highest; one more goes above it while the camera is within
            // 22.5 units below it, at most one per frame.
            Transform highOne = boardList[boardList.Count - 1];
            if (highOne.position.y > cameraTransform.position.y)
            {
                if (highOne.position.y - cameraTransform.position.y < boardDistance * 5)
                {
                    Vector3 pos = highOne.position;
                    pos.y += boardDistance;
                    createBoard(pos);
                }
            }

            // The lowest ring is recycled once it is more than one gap below the camera.
            Transform lowOne = boardList[0];
            if (lowOne.position.y < cameraTransform.position.y)
            {
                if (cameraTransform.position.y - lowOne.position.y > boardDistance)
                {
                    lowOne.gameObject.SendMessage("RecycleBoards");
                    boardPool.Add(lowOne.gameObject);
                    boardList.RemoveAt(0);
                }
            }
        }

        if (changeColorList.Count > 0)
        {
            if (cameraTransform.position.y - changeColorList[0].position.y > boardDistance)
            {
                changeColorList[0].gameObject.SetActive(false);
                changeColorPool.Add(changeColorList[0].gameObject);
                changeColorList.RemoveAt(0);
            }
        }
    }

    private void updateCameraPosition()
    {
        // The camera follows upward once the player is more than 1 unit above it, easing toward a
        // point 1 below the player.
        if (playerTransform.position.y - cameraTransform.position.y > cameraToPlayerMaxDistance)
        {
            cameraOffset.y = playerTransform.position.y - cameraToPlayerMaxDistance;
            cameraOffset.y = Mathf.SmoothDamp(cameraTransform.position.y, cameraOffset.y, ref dampSpeed, 0.3f);

            cameraTransform.position = cameraOffset;
        }
        else
        {
            dampSpeed = 0;
        }
    }

    private float dampSpeed;

    public void resetGame()
    {
        playerTransform.position = playerInitPos;
        cameraTransform.position = cameraInitPos;
        cameraOffset = cameraTransform.position;
        for (int i = boardList.Count - 1; i >= 0; i--)
        {
            Transform go = boardList[i];
            go.gameObject.SendMessage("RecycleBoards");
            boardPool.Add(go.gameObject);
            boardList.RemoveAt(i);
        }
        for (int i = changeColorList.Count - 1; i >= 0; i--)
        {
            recycleChangeColor(changeColorList[i].gameObject);
        }
        initBoards();
        TheGame.Instance.CurrentState = GameState.WaitForStart;
    }

    /// <summary>
    /// Called when a pickup is collected and during a reset.
    /// </summary>
    public void recycleChangeColor(GameObject obj)
    {
        changeColorList.Remove(obj.transform);
        changeColorPool.Add(obj);
        obj.SetActive(false);
    }
}
