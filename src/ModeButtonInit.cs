/*
 * Shows the best score saved under BestKey, or 0, whenever enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class ModeButtonInit : MonoBehaviour
{
    public string BestKey;
    public Text bestText;

    private void OnEnable() {
        bestText.text = PlayerPrefs.GetInt(BestKey).ToString();
    }
}
