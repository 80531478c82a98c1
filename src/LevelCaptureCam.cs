/*
 * Renders the attached camera once into a 1024x512 texture over a clear background and returns the
 * whole frame as PNG bytes, destroying both textures afterwards.
 */
using UnityEngine;

public class LevelCaptureCam : MonoBehaviour {

    public byte[] Capture()
    {

        RenderTexture renderTexture = new RenderTexture(1024, 512, 24);
        Camera camera = GetComponent<Camera>();
        camera.backgroundColor = Color.clear;

        camera.targetTexture = renderTexture;

        Texture2D screenShot = new Texture2D(1024, 512, TextureFormat.RGBA32, true);




        camera.Render();
        // ReadPixels reads from the active render texture, so it is set right after rendering.
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(new Rect(0, 0, 1024, 512), 0, 0);
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);


        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);

        return bytes;
    }
}
