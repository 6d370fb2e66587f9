/*
 * Builds a spinning ring of one branch of change-colour pieces plus four black branches, and tears
 * it down into two separate pools. Change-colour pieces come from changeColorPrefab and return to
 * changeColorPool, while black pieces come from boardPrefab and return to boardPool. The
 * ChangeColor tag on a branch decides which pool its pieces go back to. init leaves the slots
 * after the five branches empty, while initNoSpace packs every leftover slot into a sixth black
 * branch. Teardown is either immediate through RecycleBoards or a scatter followed by a recycle
 * for each branch through BombBoards.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ChangeColorBoardCreator : MonoBehaviour
{
    public GameObject boardPrefab;
    public GameObject changeColorPrefab;
    /// <summary>
    /// Assigned to every plain piece on each build, so a reused piece never keeps an earlier
    /// material.
    /// </summary>
    public Material blackMaterial;
    /// <summary>
    /// Kept apart from boardPool because these pieces come from a different prefab and are never
    /// given a material here.
    /// </summary>
    private List<GameObject> changeColorPool = new List<GameObject>(); //回收的changeColor对象池
    private List<GameObject> boardPool = new List<GameObject>(); //回收的board对象池
    /// <summary>
    /// Endless spin tween from the last build, killed and cleared by RecycleBoards.
    /// </summary>
    private Sequence sequence;

    /// <summary>
    /// Same as init, then a sixth branch, boardall, takes every slot still free. Five branches of 2
    /// or 3 pieces use 10 to 15 of the 16 slots, so boardall gets 1 to 6 pieces and the ring has no
    /// gap.
    /// </summary>
    public void initNoSpace(bool isRotate = true)
    {
        List<float> leftPos = new List<float>(16);
        for (int i = 0; i < 16; i++)
        {
            leftPos.Add(22.5f * i);
        }

        //生成变色版块
        GameObject changeColorParent = new GameObject("boardChangeColor");
        changeColorParent.transform.parent = transform;
        changeColorParent.transform.localPosition = Vector3.zero;
        // Only this branch is tagged at build time; the black branches keep the default tag, which
        // is how the recycle methods tell the two kinds apart.
        changeColorParent.tag = GameTags.ChangeColor;

        // 每个change color分支有2-3个板块
        int numberInBranch = Random.Range(2, 4);
        for (int slotIndex = 0; slotIndex < numberInBranch; slotIndex++)
        {
            GameObject board;

            // Reuses the first pooled change-colour piece; Remove(board) drops that same first
            // entry.
            if (changeColorPool.Count > 0)
            {
                board = changeColorPool[0];
                board.SetActive(true);
                changeColorPool.Remove(board);
            }
            else
            {
                board = Instantiate(changeColorPrefab);
            }

            board.transform.parent = changeColorParent.transform;
            board.transform.localPosition = Vector3.zero;
            // World-space angle: with 3 pieces this branch covers 0, 22.5 and 45 degrees, and the
            // first black branch starts at 67.5.
            board.transform.eulerAngles = new Vector3(0, leftPos[slotIndex], 0);
        }
        leftPos.RemoveRange(0, numberInBranch);

        // 生成黑色版块
        for (int branchIndex = 0; branchIndex < 4; branchIndex++)
        {
            GameObject branch = new GameObject("board" + branchIndex);
            branch.transform.parent = transform;
            branch.transform.localPosition = Vector3.zero;

            // 每个分支有2-3个板块
            numberInBranch = Random.Range(2, 4);
            for (int slotIndex = 0; slotIndex < numberInBranch; slotIndex++)
            {
                GameObject board;

                if (boardPool.Count > 0)
                {
                    board = boardPool[0];
                    board.SetActive(true);
                    boardPool.Remove(board);
                }
                else
                {
                    board = Instantiate(boardPrefab);
                }

                board.transform.parent = branch.transform;
                board.transform.localPosition = Vector3.zero;
                // Consumed angles are removed from the front after each branch, so
                // leftPos[slotIndex] is the next free angle.
                board.transform.eulerAngles = new Vector3(0, leftPos[slotIndex], 0);

                // 设置板块颜色
                board.GetComponent<MeshRenderer>().material = blackMaterial;
            }
            leftPos.RemoveRange(0, numberInBranch);
        }

        //生成剩余板块
        GameObject remainingBoard = new GameObject("boardall");
        remainingBoard.transform.parent = transform;
        remainingBoard.transform.localPosition = Vector3.zero;
        // Runs to leftPos.Count, so each angle still in the list gets exactly one piece, all in
        // one black branch.
        for (int LeftIndex = 0; LeftIndex < leftPos.Count; LeftIndex++)
        {
            GameObject board;

            if (boardPool.Count > 0)
            {
                board = boardPool[0];
                board.SetActive(true);
                boardPool.Remove(board);
            }
            else
            {
                board = Instantiate(boardPrefab);
            }

            board.transform.parent = remainingBoard.transform;
            board.transform.localPosition = Vector3.zero;
            board.transform.eulerAngles = new Vector3(0, leftPos[LeftIndex], 0);

            // 设置板块颜色
            board.GetComponent<MeshRenderer>().material = blackMaterial;
        }

        // 随机步旋转一个角度
        transform.Rotate(0, Random.Range(0, 360), 0);

        if (isRotate)
        {
            sequence = DOTween.Sequence();
            // -1 repeats forever until RecycleBoards kills the sequence.
            sequence.SetLoops(-1);
            float time = Random.Range(3.0f, 5.0f);
            // Picks counter-clockwise only, clockwise only, or one full turn each way per loop,
            // each turn taking the same random 3 to 5 seconds.
            switch (Random.Range(0, 3))
            {
                case 0:
                    sequence.Append(transform.DORotate(new Vector3(0, -360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    break;
                case 1:
                    sequence.Append(transform.DORotate(new Vector3(0, 360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    break;
                case 2:
                    sequence.Append(transform.DORotate(new Vector3(0, -360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    sequence.Append(transform.DORotate(new Vector3(0, 360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    break;
            }
        }
    }

    /// <summary>
    /// Builds the change-colour branch and four black branches only, so the 1 to 6 slots after them
    /// stay open as a gap. Example: branches of 3, 2, 3, 2 and 2 pieces use 12 slots, leaving 270,
    /// 292.5, 315 and 337.5 degrees empty.
    /// </summary>
    public void init(bool isRotate = true)
    {
        List<float> leftPos = new List<float>(16);
        for (int i = 0; i < 16; i++)
        {
            leftPos.Add(22.5f * i);
        }

        //生成变色版块
        GameObject changeColorParent = new GameObject("boardChangeColor");
        changeColorParent.transform.parent = transform;
        changeColorParent.transform.localPosition = Vector3.zero;
        changeColorParent.tag = GameTags.ChangeColor;

        // 每个change color分支有2-3个板块
        int numberInBranch = Random.Range(2, 4);
        for (int slotIndex = 0; slotIndex < numberInBranch; slotIndex++)
        {
            GameObject board;

            if (changeColorPool.Count > 0)
            {
                board = changeColorPool[0];
                board.SetActive(true);
                changeColorPool.Remove(board);
            }
            else
            {
                board = Instantiate(changeColorPrefab);
            }

            board.transform.parent = changeColorParent.transform;
            board.transform.localPosition = Vector3.zero;
            board.transform.eulerAngles = new Vector3(0, leftPos[slotIndex], 0);
        }
        leftPos.RemoveRange(0, numberInBranch);

        // 生成黑色版块
        for (int branchIndex = 0; branchIndex < 4; branchIndex++)
        {
            GameObject branch = new GameObject("board" + branchIndex);
            branch.transform.parent = transform;
            branch.transform.localPosition = Vector3.zero;

            // 每个分支有2-3个板块
            numberInBranch = Random.Range(2, 4);
            for (int slotIndex = 0; slotIndex < numberInBranch; slotIndex++)
            {
                GameObject board;

                if (boardPool.Count > 0)
                {
                    board = boardPool[0];
                    board.SetActive(true);
                    boardPool.Remove(board);
                }
                else
                {
                    board = Instantiate(boardPrefab);
                }

                board.transform.parent = branch.transform;
                board.transform.localPosition = Vector3.zero;
                board.transform.eulerAngles = new Vector3(0, leftPos[slotIndex], 0);

                // 设置板块颜色
                board.GetComponent<MeshRenderer>().material = blackMaterial;
            }
            leftPos.RemoveRange(0, numberInBranch);
        }

        // 随机步旋转一个角度
        transform.Rotate(0, Random.Range(0, 360), 0);

        if (isRotate)
        {
            sequence = DOTween.Sequence();
            sequence.SetLoops(-1);
            float time = Random.Range(3.0f, 5.0f);
            switch (Random.Range(0, 3))
            {
                case 0:
                    sequence.Append(transform.DORotate(new Vector3(0, -360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    break;
                case 1:
                    sequence.Append(transform.DORotate(new Vector3(0, 360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    break;
                case 2:
                    sequence.Append(transform.DORotate(new Vector3(0, -360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    sequence.Append(transform.DORotate(new Vector3(0, 360, 0), time, RotateMode.WorldAxisAdd).SetEase(Ease.Linear));
                    break;
            }
        }
    }

    /// <summary>
    /// Kills the spin, sends each branch's pieces to the pool chosen by the branch tag, destroys
    /// the branch objects and leaves the creator inactive.
    /// </summary>
    public void RecycleBoards()
    {
        if (sequence != null)
        {
            sequence.Kill();
            sequence = null;
        }

        // Walks children backwards because detaching and destroying change the list being indexed.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform branch = transform.GetChild(i);
            // The pool is chosen by the branch tag rather than by the piece's prefab, so a
            // change-colour branch must still carry ChangeColor when it reaches this point.
            if (branch.gameObject.CompareTag(GameTags.ChangeColor))
            {
                for (int j = branch.childCount - 1; j >= 0; j--)
                {
                    Transform board = branch.GetChild(j);
                    // Detached before the branch is destroyed, so the piece survives and can be
                    // reused.
                    board.SetParent(null);
                    board.gameObject.SetActive(false);
                    changeColorPool.Add(board.gameObject);
                }
            }
            else
            {
                for (int j = branch.childCount - 1; j >= 0; j--)
                {
                    Transform board = branch.GetChild(j);
                    board.SetParent(null);
                    board.gameObject.SetActive(false);
                    boardPool.Add(board.gameObject);
                }
            }
            Destroy(branch.gameObject);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Scatters every branch: each is detached to world space and retagged ScoreAdded. It is then
    /// moved over 1 second with OutQuart ease to a point 10 units horizontally from the world
    /// origin at its own height, and recycled on arrival.
    /// </summary>
    public void BombBoards()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform boardParent = transform.GetChild(i);
            // Read before the retag below, since the callback needs the branch's original kind
            // after its tag has changed.
            bool isChangeColor = boardParent.CompareTag(GameTags.ChangeColor);
            boardParent.gameObject.tag = GameTags.ScoreAdded;
            boardParent.SetParent(null);
            // Direction comes from the first child of the branch's first piece, flattened to the
            // horizontal plane; a zero vector normalizes to zero, which moves the branch onto the
            // world origin's vertical line.
            Vector3 targetPos = boardParent.GetChild(0).GetChild(0).position;
            targetPos.y = 0;
            targetPos = targetPos.normalized * 10;
            targetPos.y = boardParent.position.y;
            // Each branch gets its own sequence, which is not stored in the sequence field, so
            // RecycleBoards does not kill it.
            Sequence s = DOTween.Sequence();
            s.Append(boardParent.DOMove(targetPos, 1.0f).SetEase(Ease.OutQuart));
            s.AppendCallback(() =>
            {
                // The branch's own tag comes back for the recycle check, so its boards return
                // to their own pool.
                if (isChangeColor)
                {
                    boardParent.gameObject.tag = GameTags.ChangeColor;
                }
                RecycleSameColorBoards(boardParent.gameObject);
            });
        }
    }

    /// <summary>
    /// Takes one detached branch, pools its pieces according to the branch's tag and destroys it; a
    /// branch still tagged ScoreAdded sends its pieces to boardPool.
    /// </summary>
    public void RecycleSameColorBoards(GameObject board)
    {
        if (board.CompareTag(GameTags.ChangeColor))
        {
            for (int j = board.transform.childCount - 1; j >= 0; j--)
            {
                Transform child = board.transform.GetChild(j);
                child.SetParent(null);
                child.gameObject.SetActive(false);
                changeColorPool.Add(child.gameObject);
            }
        }
        else
        {
            for (int i = board.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = board.transform.GetChild(i);
                child.SetParent(null);
                child.gameObject.SetActive(false);
                boardPool.Add(child.gameObject);
            }
        }
        board.transform.SetParent(null);
        // Destroy is deferred to the end of the frame, but the pieces are already detached and
        // inactive, so they are kept.
        Destroy(board);
    }
}
