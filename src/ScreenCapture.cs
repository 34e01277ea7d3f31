/*
 * Saves a screenshot under the given file name: the name is stored in a field and a coroutine,
 * started by its method name, calls Application.CaptureScreenshot and logs each stage.
 */
using UnityEngine;
using System.Collections;

public class ScreenCapture : MonoBehaviour {
    private string fileName;

    public void Capture(string fileName) {
        Debug.Log("Capture is called.");
        this.fileName = fileName;
        StartCoroutine("CaptureCoroutine");
    }

	private IEnumerator CaptureCoroutine() {
        Debug.Log("CaptureCoroutine is called.");
        Debug.Log("CaptureCoroutine screen is getting called.");
		Application.CaptureScreenshot(fileName);
		yield return null;
        Debug.Log("CaptureCoroutine is finished.");
	}
}
