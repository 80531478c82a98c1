/*
 * Fades the attached image in from fully transparent over one second, holds it for three seconds,
 * fades it out over one second, then loads the Menu scene. Both tweens report each step's value to
 * Fading, which writes it into the alpha.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class IntroLogo : MonoBehaviour
{
    private Image I;
    void Awake()
    {
        I = GetComponent<Image>();
        // Alpha is zeroed here, before Start builds the tween, so the logo is never drawn at full
        // opacity for a frame.
        Color c = I.color;
        c.a = 0;
        I.color = c;
    }

    // Use this for initialization
    void Start()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 0f);
        hash.Add("to", 1f);
        hash.Add("time", 1f);
        hash.Add("oncomplete", "FadedIn");
        hash.Add("onupdate", "Fading");
        iTween.ValueTo(gameObject, hash);
    }

    void Fading(float v)
    {
        Color c = I.color;
        c.a = v;
        I.color = c;
    }
    void FadedIn()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 1f);
        hash.Add("to", 0f);
        hash.Add("time", 1f);
        hash.Add("oncomplete", "FadedOut");
        hash.Add("onupdate", "Fading");
        // The three-second delay is the hold time, because this tween is only created once the
        // fade-in has completed.
        hash.Add("delay", 3f);
        iTween.ValueTo(gameObject, hash);
    }
    void FadedOut()
    {
        SceneManager.LoadScene("Menu");
    }

}
