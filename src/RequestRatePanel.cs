/*
 * Button handlers for a two-step rating prompt. Answering yes to the liking question removes it to
 * reveal the rating question. Declining at either step closes the whole panel. Rating stores the
 * rated flag so RequestRateLogic stops prompting, opens the store rating with the app id, then
 * closes.
 */
using UnityEngine;

public class RequestRatePanel : MonoBehaviour {
    public GameObject requestLikePanel;
    public GameObject requestRatePanel;

    public void dontLike()
    {
        AudioManager.Instance.PlayClickSound();
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void like()
    {
        AudioManager.Instance.PlayClickSound();
        Destroy(requestLikePanel);
        requestRatePanel.SetActive(true);
    }

    public void noThanks()
    {
        AudioManager.Instance.PlayClickSound();
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void rate()
    {
        AudioManager.Instance.PlayClickSound();
        GamePlayerPrefs.SetInt(RequestRateLogic.KEY_HAS_RATED, 1);//评价
        CrossPlatform.Instance.RateGame(PlatformConstants.app_id);
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
}
