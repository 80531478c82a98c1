/*
 * Shows a tutorial overlay when the game state becomes waitingtothrow. After a 0.1-second wait it
 * enables its own image, the help image and the OK button, and pauses the game. Close unpauses and
 * deactivates the object, which also stops it listening for state changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialUI : MonoBehaviour
{
    private Image I, help;
    private Button okBtn;
    UnityEngine.Events.UnityAction onProjectileSelected;
    void Awake()
    {
        I = GetComponent<Image>();
        // Index 1 skips this object's own Image, which GetComponentsInChildren returns first. The
        // true argument lets the OK button be found while it is still inactive.
        help = GetComponentsInChildren<Image>() [1];
        okBtn = GetComponentsInChildren<Button>(true) [0];

        onProjectileSelected = new UnityEngine.Events.UnityAction(ShowTutorial);
    }
    void OnEnable()
    {
        EventManager.StartListening("statechanged", onProjectileSelected);
    }
    void OnDisable()
    {
        EventManager.StopListening("statechanged", onProjectileSelected);
    }
    private void ShowTutorial()
    {
        if (GameManager.instance.state == "waitingtothrow")
        {
            StartCoroutine(WaitAndShowHelp());
        }
    }
    IEnumerator WaitAndShowHelp()
    {
        yield return new WaitForSeconds(0.1f);
        I.enabled = true;
        help.enabled = true;
        okBtn.gameObject.SetActive(true);
        GameManager.instance.SetPaused(true);
    }
    public void Close()
    {
        GameManager.instance.SetPaused(false);
        gameObject.SetActive(false);
    }
}
