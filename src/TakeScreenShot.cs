/*
 * Survives scene loads and saves a PNG screenshot on each S key press, numbered by a static
 * counter that starts at 1 every launch.
 */
using UnityEngine;

public class TakeScreenShot : MonoBehaviour {

    private static int count = 0;

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.S))
        {
            count++;
            ScreenCapture.CaptureScreenshot("/Users/devuser/Desktop/screenshot"+ count +".png");
        }
	}
}
