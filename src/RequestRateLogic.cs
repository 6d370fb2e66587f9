/*
 * Counts app launches until the user has rated, and shows the rating prompt prefab from Resources
 * on every Nth launch. N starts at 3 and grows by 3 after each prompt, up to 9. Both counters live
 * in GamePlayerPrefs, and the component destroys its own object after its single Start.
 */
using UnityEngine;

public class RequestRateLogic : MonoBehaviour {
    public const string KEY_HAS_RATED = "KEY_HAS_RATED";
    public Transform canvas;
 
    void Start()
    {
        if (GamePlayerPrefs.GetInt(KEY_HAS_RATED) == 0)
        {
            var start = GamePlayerPrefs.GetInt("startup_count_for_rate") + 1;
            GamePlayerPrefs.SetInt("startup_count_for_rate",start);

            // A stored 0 is replaced with 3, which also keeps the modulo below from dividing by
            // zero.
            if (GamePlayerPrefs.GetInt("wait_count_for_rate") == 0)
            {
                GamePlayerPrefs.SetInt("wait_count_for_rate", 3);
            }

            var waitCount = GamePlayerPrefs.GetInt("wait_count_for_rate");
            Debug.Log("waitCount = " + waitCount);

            // Example: with a wait of 3 the prompt shows on launch 3, the counter resets and the
            // wait becomes 6, then 9, where it stays.
            if (start % waitCount == 0)
            {
                GamePlayerPrefs.SetInt("startup_count_for_rate", 0);
                if (waitCount < 9)
                {
                    GamePlayerPrefs.SetInt("wait_count_for_rate", waitCount+3);
                }
                var requestRatePanelPrefab = Resources.Load("RequesRatePanel", typeof(GameObject)) as GameObject;
                Instantiate(requestRatePanelPrefab, canvas);
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the prompt on demand without touching the launch counters, but still never after the
    /// rated flag is set.
    /// </summary>
    public static void showRateDialog(Transform mainCanvas)
    {
        if (GamePlayerPrefs.GetInt(KEY_HAS_RATED) == 0)
        {
            var requestRatePanelPrefab = Resources.Load("RequesRatePanel", typeof(GameObject)) as GameObject;
            Instantiate(requestRatePanelPrefab, mainCanvas);
        } 
    }
}
