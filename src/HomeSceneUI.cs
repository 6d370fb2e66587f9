/*
 * Drives the home screen. On start it syncs the sound button, builds a decorative column of four
 * spinning board rings and shows the banner ad. Its public methods, wired to UI buttons, open or
 * close the mode panel, load a game-mode scene, or hand off to platform services for leaderboard,
 * sharing, rating and sound. Every button handler plays the click sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Lean.Localization;


public class HomeSceneUI : MonoBehaviour
{
    public GameObject boardPrefab;
    public Button soundButton;
    public GameObject modePanel;
    /// <summary>
    /// Vertical gap between rings: with 4.5 they sit at y = -6.9, -11.4, -15.9 and -20.4.
    /// </summary>
    readonly float boardDistance = 4.5f;

    private void Start()
    {
        // Shows the current sound setting on the button before any click.
        AudioManager.Instance.UpdateSoundButton(soundButton);

        initBoards();
        ADManager.showBannerAD(true);
    }

    void initBoards()
    {
        createBoard(new Vector3(0, -6.9f, 0));
        createBoard(new Vector3(0, -6.9f - boardDistance, 0));
        createBoard(new Vector3(0, -6.9f - boardDistance * 2, 0));
        createBoard(new Vector3(0, -6.9f - boardDistance * 3, 0));
    }

    GameObject createBoard(Vector3 pos)
    {
        GameObject board = Instantiate(boardPrefab, pos, Quaternion.identity);
        // SendMessage calls a method named init, passing true, on every component of the new
        // object, so each ring is built and starts spinning; with no receiver Unity logs an error
        // by default.
        board.SendMessage("init", true);
        return board;
    }

    public void OpenGameModePanel()
    {
        AudioManager.Instance.PlayClickSound();
        modePanel.SetActive(true);
    }

    public void CloseGameModePanel()
    {
        AudioManager.Instance.PlayClickSound();
        modePanel.SetActive(false);
    }

    public void UpMode()
    {
        AudioManager.Instance.PlayClickSound();
        // The scene name must match an entry in the build settings; LoadScene in its default
        // single mode replaces the current scene.
        SceneManager.LoadScene("UpModeScene");
        Resources.UnloadUnusedAssets();
    }

    public void DashMode()
    {
        AudioManager.Instance.PlayClickSound();
        SceneManager.LoadScene("DashModeScene");
        Resources.UnloadUnusedAssets();
    }
    public void DownMode()
    {
        AudioManager.Instance.PlayClickSound();
        SceneManager.LoadScene("DownModeScene");
        Resources.UnloadUnusedAssets();
    }
    public void FlyMode()
    {
        AudioManager.Instance.PlayClickSound();
        SceneManager.LoadScene("FlyModeScene");
        Resources.UnloadUnusedAssets();
    }

    public void showLeaderboard()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.ShowLeaderboard("YOUR_LEADERBOARD_ID");
    }

    public void setSound()
    {
        AudioManager.Instance.PlayClickSound();
        AudioManager.Instance.SetSound(soundButton);
    }

    public void shareGame()
    {
        AudioManager.Instance.PlayClickSound();
        // The message text is looked up under the ShareMessage key, so it follows the current
        // language.
        CrossPlatform.Instance.ShareGame(LeanLocalization.GetTranslationText("ShareMessage"), "https://play.google.com/store/apps/details?id=com.example.colorballjump", PlatformConstants.share_thumbimg);
    }

    public void rateGame()
    {
        AudioManager.Instance.PlayClickSound();
        CrossPlatform.Instance.RateGame("com.example.colorballjump");
    }
}
