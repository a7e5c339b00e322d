/*
 * Captures the screen into a new RGB24 texture after the frame has rendered and hands it to a
 * callback; callers reach it through the instance set in TTAwake.
 */
using System;
using System.Collections;
using UnityEngine;

public class TTScreenshotMaker : TTMonoBehaviour
{
    public static TTScreenshotMaker Instance;

    protected override void TTAwake() {
        Instance = this;
    }

    public void GetScreenshot(Action<Texture2D> onComplete) {
        StartCoroutine(CaptureScreenshot(onComplete));
    }

    private IEnumerator CaptureScreenshot(Action<Texture2D> onComplete) {
        // ReadPixels reads the current render target, so it has to run after the frame has
        // finished drawing.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();        

        onComplete(tex);
    }
}
