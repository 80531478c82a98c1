/*
 * Opens the given URL through the platform's default handler.
 */
using UnityEngine;

public class OpenWebsiteOnClick : MonoBehaviour
{
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
