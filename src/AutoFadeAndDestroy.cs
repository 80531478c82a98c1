/*
 * Waits delay seconds, then fades the sprite's alpha from its starting value to zero over
 * fadeDuration, and destroys the object.
 */
using UnityEngine;

public class AutoFadeAndDestroy : MonoBehaviour
{
    public float delay = 5f;
    public float fadeDuration = 2f;

    private float fadeTimer = 0f;
    private float startAlpha;

    SpriteRenderer R;

    void Awake() {
        R = GetComponent<SpriteRenderer>();

        startAlpha = R.color.a;
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }

        fadeTimer += Time.deltaTime;

        // Lerp clamps t, so alpha stays at zero once t reaches 1, e.g. after 2 seconds of fading
        // by default.
        float t = fadeTimer / fadeDuration;
        float newAlpha = Mathf.Lerp(startAlpha, 0f, t);

        Color color = R.color;
        color.a = newAlpha;
        R.color = color;

        if (t > 1f)
        {
            Destroy(gameObject);
        }
    }
}
