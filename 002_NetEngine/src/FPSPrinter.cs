/*
 * Counts frames over windows just longer than one real-time second and draws the frame rate and
 * milliseconds per frame in red labels. The object is kept across scene loads, and it quits the
 * application while Escape is held.
 */
using UnityEngine;
using System.IO;
using SLua;

public class FPSPrinter : MonoBehaviour
{
    int _frameCount = 0;
    float _timeStart = 0;
    int _fps = 0;

    bool _newLoop = true;

    void Awake ()
    {
        DontDestroyOnLoad (gameObject);
    }

    void Update ()
    {
        if (Input.GetKey (KeyCode.Escape)) {
			Debug.Log("Quit");
            Application.Quit ();
        }

        if (_newLoop) {
            // Real time is used so that timeScale does not distort the count.
            _timeStart = Time.realtimeSinceStartup;
            _newLoop = false;
            _frameCount = 0;
        }


        _frameCount += 1;
        float totalTime = Time.realtimeSinceStartup - _timeStart;
        if (totalTime > 1.0f) {
            // The value is truncated; for example, 61 frames in 1.02 seconds gives 59.
            _fps = (int)(_frameCount / totalTime);
            _newLoop = true;
        }

    }

    void OnGUI ()
    {
        GUI.color = Color.red;
        GUI.skin.label.fontSize = 30;
        GUILayout.BeginVertical ();
        GUILayout.Label ("FPS = " + _fps);
        GUILayout.Label ("fms = " + 1000 * 1.0f / _fps);
        GUILayout.EndVertical ();
        GUI.color = Color.black;
    }

	[ContextMenu("test")]
	public void test() {
		var str = Path.GetDirectoryName("Assets");
		Debug.Log(str);
		Debug.Log(string.IsNullOrEmpty(str));
	}
}
