/*
 * Renders the attached camera into a 512x512 texture over a transparent background, crops it to
 * the drawn content plus a 20-pixel margin, and returns PNG bytes. Capture sets the background to
 * clear and stores it in clearColor first, because every edge finder and clearing pass compares
 * pixels against that field. After cropping, four passes walk in from each side and rewrite
 * background-matching pixels as fully transparent until they meet drawn content.
 */
using UnityEngine;

public class CaptureCam : MonoBehaviour {

    /// <summary>
    /// Background colour the pixel tests compare against; it is set only by Capture, so the helpers
    /// depend on Capture having run first.
    /// </summary>
    Color clearColor;
    

    public byte[] Capture()
    {

        RenderTexture renderTexture = new RenderTexture(512, 512, 24);
        Camera camera = GetComponent<Camera>();
        camera.backgroundColor = Color.clear;
        clearColor = camera.backgroundColor;

        camera.targetTexture = renderTexture;
        
        Texture2D screenShot = new Texture2D(512, 512, TextureFormat.RGBA32, true);

        camera.Render();
        RenderTexture.active = renderTexture;
        // ReadPixels copies from the active render texture, so RenderTexture.active must be set
        // between Render and this read.
        screenShot.ReadPixels(new Rect(0, 0, 512, 512), 0, 0);
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);


        Texture2D cropped = cropTexture(screenShot);


        byte[] bytes = cropped.EncodeToPNG();
        Destroy(screenShot);
        Destroy(cropped);

        return bytes;
    }

    Texture2D cropTexture(Texture2D src)
    {

        // Find out the edge and crop it.
        // compare each pixel with clear color, find min and mmax that doesn't match clear color.

        int left = getLeftEdge(src) - 20;
        // The margin widens the box by 20 pixels per side: content spanning columns 100 to 300
        // gives left 80 and right 320, so the block read is 240 columns wide.
        int right = getRightEdge(src) + 20;
        int top = getTopEdge(src) - 20;
        int bottom = getBottomEdge(src) + 20;

        // Clamping keeps the box inside the texture: an edge found at row 5 gives -15 and becomes
        // 0.
        left = Mathf.Clamp(left, 0, src.width);
        right = Mathf.Clamp(right, 0, src.width);
        top = Mathf.Clamp(top, 0, src.height);
        bottom = Mathf.Clamp(bottom, 0, src.height);

        Color[] pixels = src.GetPixels(left, top, right - left, bottom - top);
        Texture2D croppedTexture = new Texture2D(right - left, bottom - top);
        croppedTexture.SetPixels(pixels);

        // Each pass moves along one row or column and stops at the first non-background pixel, so
        // only background reaching an edge turns transparent; background enclosed by content keeps
        // its read colour.
        clearLR(croppedTexture);
        clearRL(croppedTexture);
        clearUD(croppedTexture);
        clearDU(croppedTexture);

        return croppedTexture;
    }

    void clearDU(Texture2D cropped)
    {
        for (int i = 0; i < cropped.width; i++) {
            for (int j = 0; j < cropped.height; j++) {
                if (cropped.GetPixel(i, j) == clearColor) {
                    cropped.SetPixel(i, j, Color.clear);
                } else {
                    break;
                }
            }
        }
    }

    void clearUD(Texture2D cropped)
    {
        for (int i = 0; i < cropped.width; i++) {
            for (int j = cropped.height - 1; j >= 0; j--) {
                if (cropped.GetPixel(i, j) == clearColor) {
                    cropped.SetPixel(i, j, Color.clear);
                } else {
                    break;
                }
            }
        }
    }

    void clearRL(Texture2D cropped)
    {
        for (int j = 0; j < cropped.height; j++) {
            for (int i = cropped.width - 1; i >= 0; i--) {
                if (cropped.GetPixel(i, j) == clearColor) {
                    cropped.SetPixel(i, j, Color.clear);
                } else {
                    break;
                }
            }
        }
    }

    void clearLR(Texture2D cropped)
    {
        for (int j = 0; j < cropped.height; j++) {
            for (int i = 0; i < cropped.width; i++) {
                if (cropped.GetPixel(i, j) == clearColor) {
                    cropped.SetPixel(i, j, Color.clear);
                } else {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first column holding a non-background pixel, or the image's own edge if none is
    /// found.
    /// </summary>
    int getLeftEdge(Texture2D src)
    {
        int result = 0;
        for (int i = 0; i < src.width; i++) {
            result = i;
            for (int j = 0; j < src.height; j++) {

                if (src.GetPixel(i, j) != clearColor) {
                    return result;
                }
            }
        }
        // With no drawn pixel this falls back to 0 and getRightEdge to width minus one, so after
        // margins and clamping the crop keeps the whole width.
        return 0;
    }
    int getRightEdge(Texture2D src)
    {
        int result = 0;
        for (int i = src.width - 1; i >= 0 ; i--) {
            result = i;
            for (int j = 0; j < src.height; j++) {

                if (src.GetPixel(i, j) != clearColor) {
                    return result;
                }
            }
        }
        return src.width - 1;
    }

    int getTopEdge(Texture2D src)
    {
        int result = 0;
        for (int i = 0; i < src.height; i++) {
            result = i;
            for (int j = 0; j < src.width; j++) {

                // Indices are swapped here: i is the row and j the column.
                if (src.GetPixel(j, i) != clearColor) {
                    return result;
                }
            }
        }
        return 0;
    }
    int getBottomEdge(Texture2D src)
    {
        int result = 0;
        for (int i = src.height - 1; i >= 0; i--) {
            result = i;
            for (int j = 0; j < src.width; j++) {

                if (src.GetPixel(j, i) != clearColor) {
                    return result;
                }
            }
        }
        return src.height - 1;
    }
}
