/*
 * Makes sure one persistent instance each of the audio manager, cross-platform and localization
 * prefabs exists. In Awake it looks up a scene object by the prefab's name. If none is found, it
 * spawns the prefab at the origin and marks it to survive scene loads.
 */
using UnityEngine;

public class InitGlobalObject : MonoBehaviour {
    public GameObject audioManagerPrefab;
    public GameObject crossPlatformPrefab;
    public GameObject leanLocalizationPrefab;
    void Awake()
    {
        var audioManagerObj = GameObject.Find(audioManagerPrefab.name);
        if (audioManagerObj == null)
        {
            audioManagerObj = Instantiate(audioManagerPrefab, Vector3.zero, Quaternion.identity);
            // Giving the clone the prefab's exact name is what lets the Find above locate it on
            // later scene loads, so no duplicate is spawned.
            audioManagerObj.name = audioManagerPrefab.name;
            DontDestroyOnLoad(audioManagerObj);
        }

        var crossPlatformObj = GameObject.Find(crossPlatformPrefab.name);
        if (crossPlatformObj == null)
        {
            crossPlatformObj = Instantiate(crossPlatformPrefab, Vector3.zero, Quaternion.identity);
            crossPlatformObj.name = crossPlatformPrefab.name;
            DontDestroyOnLoad(crossPlatformObj);
        }

        var leanLocalizationObj = GameObject.Find(leanLocalizationPrefab.name);
        if (leanLocalizationObj == null)
        {
            leanLocalizationObj = Instantiate(leanLocalizationPrefab, Vector3.zero, Quaternion.identity);
            leanLocalizationObj.name = leanLocalizationPrefab.name;
            DontDestroyOnLoad(leanLocalizationObj);
        }
    }
}
