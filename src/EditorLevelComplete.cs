/*
 * Level-complete screen that, after a one-second pause, counts the score up and reveals up to
 * three stars by thresholds on starPercentage read from LevelCreatorSharedParams. Its public
 * methods return to the preview scene or the list scene behind the loading overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditorLevelComplete : MonoBehaviour
{
    public AudioClip starSound;
    
    public Image star1;
    public Image star2;
    public Image star3;
    
    public ParticleSystem p1;
    public ParticleSystem p2;
    public ParticleSystem p3;
    
    public Text scoreText;
    
    public LoadingOverlay loadingOverlay;

    private float scoreIncr = 0;
    
    private LevelCreatorSharedParams sharedParams;
    
    private void Start()
    {
        star1.enabled = false;
        star2.enabled = false;
        star3.enabled = false;

        p1.gameObject.SetActive(false);
        p2.gameObject.SetActive(false);
        p3.gameObject.SetActive(false);

        // Score and star percentage come from the shared params object found in the scene.
        sharedParams = FindObjectOfType<LevelCreatorSharedParams>();

        StartCoroutine(animateStars());
        StartCoroutine(updateScore());
    }

    private IEnumerator updateScore()
    {
        yield return new WaitForSeconds(1);
        
        // Counts up in 120 equal steps, one per frame. For example, a score of 600 adds 5 each
        // frame. A score of zero skips the loop.
        var step = sharedParams.score / 120f;
        while (scoreIncr < sharedParams.score)
        {
            scoreIncr += step;
            scoreText.text = "SCORE: " + ((int) scoreIncr).ToString();
            yield return new WaitForEndOfFrame();
        }
        
        // Float steps can overshoot or round down, so the exact score is shown at the end.
        scoreText.text = "SCORE: " + sharedParams.score.ToString();
    }

    private IEnumerator animateStars()
    {
        yield return new WaitForSeconds(1);
        // Thresholds are strict: 0.65 shows two stars, and exactly 0.3 shows none. Each star after
        // the first appears half a second after the one before.
        if (sharedParams.starPercentage > 0.30f)
        {
            SoundManager.instance.PlaySingleSFX(starSound, 1, 1);
            star1.enabled = true;
            p1.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }

        if (sharedParams.starPercentage > 0.6f)
        {
            SoundManager.instance.PlaySingleSFX(starSound, 1, 1);
            star2.enabled = true;
            p2.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }

        if (sharedParams.starPercentage > 0.9f)
        {
            SoundManager.instance.PlaySingleSFX(starSound, 1, 1);
            star3.enabled = true;
            p3.gameObject.SetActive(true);
        }
    }

    public void Restart()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("LevelPreview");
    }

    public void BackToMenu()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("AvatarsAndLevelsList");
    }
}
