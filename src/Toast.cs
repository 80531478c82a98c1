using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message shown for a few seconds; it takes the Show message with its text.
/// </summary>
public class Toast : MonoBehaviour
{
    public Text text;
    public float showTime = 3f;

    private Coroutine hiding;

    public void Show(string message)
    {
        text.text = message;
        text.gameObject.SetActive(true);
        if (hiding != null)
        {
            StopCoroutine(hiding);
        }
        hiding = StartCoroutine(hideAfter());
    }

    IEnumerator hideAfter()
    {
        yield return new WaitForSeconds(showTime);
        text.gameObject.SetActive(false);
        hiding = null;
    }
}
