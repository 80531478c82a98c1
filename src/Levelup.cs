/*
 * Runs the level-complete screen. The message box rises from twelve units below, then the score
 * counts up from zero over two seconds while stars light at two-thirds-of-a-second steps. Buttons
 * in disableWhileAnimating stay hidden until the count finishes, and the next-level button is
 * hidden after the last level. The star coroutine stores the score and star count and saves them,
 * after which Escape may return to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class Levelup : MonoBehaviour
{
    public AudioClip starSound;
    public GameObject box; //box(message box container) game object
    public Text scoreText, msgObject;
    public GameObject[] stars;
    public GameObject loadingObject;
    public GameObject[] disableWhileAnimating; //when scoreupdate function is playing, these buttons are disabled
    public GameObject nextLevelButton;
    public string[] messages;
    private bool resultSaved;

    void Start()
    {
        foreach (GameObject g in stars)
        {
            g.SetActive(false);
        }
        msgObject.text = messages[Random.Range(0, messages.Length)];
        Transform T = box.GetComponent<Transform>();
        Hashtable hash = new Hashtable();
        hash.Add("position", T.position - Vector3.up * 12);
        hash.Add("time", 1f);
        hash.Add("easetype", iTween.EaseType.easeOutBack);
        hash.Add("oncomplete", "TweenCompleted");
        hash.Add("oncompletetarget", gameObject);
        iTween.MoveFrom(box, hash);

        foreach (GameObject g in disableWhileAnimating)
        {
            g.SetActive(false);
        }
    }
    public void TweenCompleted()
    {
        StartScoreTween();
    }
    private void StartScoreTween()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 0);
        hash.Add("to", CommonVars.levelScore);
        hash.Add("time", 2f);
        hash.Add("onupdate", "ScoreUpdate");
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", "ScoreUpdated");
        hash.Add("oncompletetarget", gameObject);
        iTween.ValueTo(gameObject, hash);

        // The stars run alongside the count rather than after it. Three waits of 2/3 second add up
        // to the count's two seconds, so the last star and the save land as the count ends.
        StartCoroutine(ShowStars());
    }

    IEnumerator ShowStars()
    {
        yield return new WaitForSeconds(2f / 3f);
        int starCount = 0;
        // A star is earned when starScore reaches its marker. starCount counts only stars lit
        // here, so with markers 100, 200 and 300 and a starScore of 250, two stars light and 2 is
        // saved.
        if (CommonVars.starScore >= CommonVars.levelData.starScoreMarkers[0] && !stars[0].activeInHierarchy)
        {
            stars[0].SetActive(true);
            SoundManager.instance.PlaySingleSFX(starSound);
            starCount++;
        }
        yield return new WaitForSeconds(2f / 3f);

        if (CommonVars.starScore >= CommonVars.levelData.starScoreMarkers[1] && !stars[1].activeInHierarchy)
        {
            stars[1].SetActive(true);
            SoundManager.instance.PlaySingleSFX(starSound);
            starCount++;
        }

        yield return new WaitForSeconds(2f / 3f);

        if (CommonVars.starScore >= CommonVars.levelData.starScoreMarkers[2] && !stars[2].activeInHierarchy)
        {
            stars[2].SetActive(true);
            SoundManager.instance.PlaySingleSFX(starSound);
            starCount++;
        }
        CommonVars.UpdateLevelDataScore(CommonVars.levelData.GetThemeAsInt(), CommonVars.levelData.level, CommonVars.levelScore, starCount);
        CommonVars.Save();
        // Update lets Escape leave only once this is set, so leaving by key cannot happen before
        // the result is stored.
        resultSaved = true;
    }

    public void ScoreUpdate(float r)
    {
        // While counting, only values divisible by 3 are written. ScoreUpdated then writes the
        // exact score, so a final 250 still shows correctly.
        if (((int)r) % 3 == 0)
        {
            scoreText.text = ((int)r).ToString();
        }
    }

    public void ScoreUpdated()
    {
        scoreText.text = CommonVars.levelScore.ToString();
        foreach (GameObject g in disableWhileAnimating)
        {
            g.SetActive(true);
        }
        if (CommonVars.IsLastLevel(CommonVars.lastPlayedLevel.theme, CommonVars.lastPlayedLevel.level))
        {
            nextLevelButton.SetActive(false);
        }
    }

    void Update()
    {
        //escape key, only once the result is saved
        if (resultSaved && Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");

        }
    }

    public void OnNextLevelButton()
    {
        loadingObject.SetActive(true);
        // The next level is worked out from the level just played. The loading object is shown
        // first so it is visible while the load starts.
        ThemeLevelData nextLevel = CommonVars.GetNextLevel(CommonVars.levelData.GetThemeAsInt(), CommonVars.levelData.level);
        CommonVars.LoadLevel(nextLevel.theme, nextLevel.level);
    }
    public void OnMenuButton()
    {
        SceneManager.LoadScene("Menu");
    }
    public void OnLevelMapButton()
    {
        SceneManager.LoadScene("LevelMap");
    }
}
