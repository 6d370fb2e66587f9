/*
 * Plays one-shot sounds and shows sound on or off on a button; the choice is kept in
 * GamePlayerPrefs under sound_off, where 0 means on. Awake publishes the instance and caches the
 * object's AudioSource, so PlaySound needs Awake to have run and an AudioSource on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the game's sounds unless the player has turned sound off; the setting is kept in
/// GamePlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public const string KEY_SOUND_OFF = "sound_off";
    public static AudioManager Instance { get; private set; }

    public AudioClip clickSound;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    private AudioSource audioSource;

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip)
    {
        if (GamePlayerPrefs.GetInt(KEY_SOUND_OFF) == 0)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    public void PlayClickSound()
    {
        PlaySound(clickSound);
    }

    public void UpdateSoundButton(Button button)
    {
        button.image.sprite = GamePlayerPrefs.GetInt(KEY_SOUND_OFF) == 0 ? soundOnSprite : soundOffSprite;
    }

    public void SetSound(Button button)
    {
        // Any value other than 0 turns back to 0, so the setting only ever toggles between the
        // two.
        GamePlayerPrefs.SetInt(KEY_SOUND_OFF, GamePlayerPrefs.GetInt(KEY_SOUND_OFF) == 0 ? 1 : 0);
        UpdateSoundButton(button);
    }
}
