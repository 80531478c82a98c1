/*
 * Runs the level-failed screen. It shows one message chosen at random in upper case and offers
 * buttons back to the menu, the level map, or a retry of the last played level. Holding Escape
 * returns to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelFailed : MonoBehaviour
{
    public GameObject loadingObject;
    public Text msgObject;
    public string[] messages;
    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so any message can be picked;
        // an empty array makes this index throw.
        msgObject.text = messages[Random.Range(0, messages.Length)].ToUpper();
    }
    public void MenuClicked()
    {
        SceneManager.LoadScene("Menu");
    }
	public void LevelMapClicked()
	{
		SceneManager.LoadScene("LevelMap");
	}
    public void RetryClicked()
    {
        loadingObject.SetActive(true);
        ThemeLevelData data = CommonVars.lastPlayedLevel;
        CommonVars.LoadLevel(data.theme, data.level);
    }

    // Update is called once per frame
    void Update()
    {
        //escape key
        if(Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
        }
    }
}
