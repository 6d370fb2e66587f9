/*
 * Builds a ring of up to five coloured branches of board pieces around this object and spins it
 * with an endless tween. It later tears the ring down either at once or by scattering each branch
 * outward first. init takes pieces from boardPool or instantiates the prefab, and the teardown
 * methods return pieces to that pool, so a creator reuses its own pieces across rounds. init
 * always parents pieces under a branch object and the branch under this transform, and both
 * teardown methods rely on that two-level layout.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BoardCreator : MonoBehaviour
{
    public GameObject boardPrefab;
    /// <summary>
    /// An empty array builds no branches; only the random offset and the spin are applied.
    /// </summary>
    public Material[] allMaterials;
    private List<GameObject> boardPool = new List<GameObject>(); //回收的board对象池
    /// <summary>
    /// Endless spin tween started by init and kept only so RecycleBoards can kill it; null when
    /// none is running.
    /// </summary>
    private Sequence sequence;

    /// <summary>
    /// Each branch takes the next 2 or 3 free slots and one colour, so branches never overlap.
    /// At most five branches are built, as five of 3 slots are all that fit in 16.
    /// </summary>
    public void init(bool isRotate = true)
    {
        // Slot angles 0, 22.5, ..., 337.5 cover the full circle; consumed angles are removed from
        // the front, so leftPos[slotIndex] is always the next free angle.
        List<float> leftPos = new List<float>(16);
        for (int i = 0; i < 16; i++)
        {
            leftPos.Add(22.5f * i);
        }

        // 分支数等于材质数量，最多5个
        int branchCount = Mathf.Min(allMaterials.Length, 5);

        // 为每个分支选择一个不重复的颜色
        List<Material> pool = new List<Material>(allMaterials);
        List<Material> chosenMaterials = new List<Material>(5);
        for (int branchIndex = 0; branchIndex < branchCount; branchIndex++)
        {
            // Drawing without replacement: each picked material leaves pool, so branches differ in
            // colour as long as allMaterials holds no duplicate entries.
            int rand = Random.Range(0, pool.Count);
            chosenMaterials.Add(pool[rand]);
            pool.RemoveAt(rand);
        }

        // 生成每个分支的板块
        for (int branchIndex = 0; branchIndex < branchCount; branchIndex++)
        {
            GameObject branch = new GameObject("board" + branchIndex);
            branch.transform.parent = transform;
            branch.transform.localPosition = Vector3.zero;
            branch.tag = GameTags.AddScore;

            // 每个分支有2-3个板块
            int slotsInBranch = Random.Range(2, 4);
            for (int slotIndex = 0; slotIndex < slotsInBranch; slotIndex++)
            {
                GameObject board;

                // Reuses the first pooled piece; Remove(board) drops that same first entry.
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
                // eulerAngles is world-space, so the angle is set absolutely here, and the later
                // Rotate on this transform turns every branch together. Example: a first branch of
                // 3 gets 0, 22.5 and 45 degrees, and the next branch starts at 67.5.
                board.transform.eulerAngles = new Vector3(0, leftPos[slotIndex], 0);

                // 设置板块颜色
                board.GetComponent<MeshRenderer>().material = chosenMaterials[branchIndex];
            }
            leftPos.RemoveRange(0, slotsInBranch);
        }

        // 随机步旋转一个角度
        transform.Rotate(0, Random.Range(0, 360), 0);

        if (isRotate)
        {
            sequence = DOTween.Sequence();
            // -1 repeats forever; the tween runs until RecycleBoards kills it.
            sequence.SetLoops(-1);
            float time = Random.Range(3.0f, 5.0f);
            // Picks counter-clockwise only, clockwise only, or one full turn each way per loop;
            // every full turn uses the same random 3 to 5 seconds.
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
            for (int j = branch.childCount - 1; j >= 0; j--)
            {
                Transform board = branch.GetChild(j);
                // Pieces are detached before the branch is destroyed so they survive it and can go
                // back to the pool.
                board.SetParent(null);
                board.gameObject.SetActive(false);
                boardPool.Add(board.gameObject);
            }
            Destroy(branch.gameObject);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Detaches each branch to world space and tags it ScoreAdded. It then slides the branch over 1
    /// second with OutQuart ease to a point 10 units horizontally from the world origin, keeping
    /// the branch's height, and recycles it on arrival.
    /// </summary>
    public void BombBoards()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform boardParent = transform.GetChild(i);
            boardParent.gameObject.tag = GameTags.ScoreAdded;
            boardParent.SetParent(null);
            // Direction comes from the first child of the branch's first piece, flattened to the
            // horizontal plane; a zero vector normalizes to zero, which moves the branch onto the
            // world origin's vertical line.
            Vector3 targetPos = boardParent.GetChild(0).GetChild(0).position;
            targetPos.y = 0;
            targetPos = targetPos.normalized * 10;
            targetPos.y = boardParent.position.y;
            Sequence s = DOTween.Sequence();
            s.Append(boardParent.DOMove(targetPos, 1.0f).SetEase(Ease.OutQuart));
            s.AppendCallback(() =>
            {
                RecycleSameColorBoards(boardParent.gameObject);
            });
        }
    }

    /// <summary>
    /// Takes one branch, returns its pieces to boardPool and destroys the branch; it leaves the
    /// spin tween and this creator's active state alone.
    /// </summary>
    public void RecycleSameColorBoards(GameObject board)
    {
        for (int i = board.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = board.transform.GetChild(i);
            child.SetParent(null);
            child.gameObject.SetActive(false);
            boardPool.Add(child.gameObject);
        }
        board.transform.SetParent(null);
        Destroy(board);
    }
}
