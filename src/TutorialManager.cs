/*
 * Shows a help overlay by freezing game time and enabling the background object; Close restores a
 * time scale of 1 and hides the overlay.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

    public enum Help {
        CATAPULT_HELP,
        DROPPER_POWER,
        SPEEDER_POWER,
        SPLITTER_POWER,
    }

	[HideInInspector]
    public static TutorialManager instance;


    public Sprite catapultHelp;

    public Sprite dropperPower;
    public Sprite speederPower;
    public Sprite splitterPower;

    [Header("(Prefab references, No need to edit)")]
    public GameObject bg;
    public GameObject container;



    void Awake() {
            instance = this;
    }

    public void ShowHelp(Help h) {
        // A time scale of 0 stops scaled time, so Close must be called for the game to resume.
        Time.timeScale = 0;
        bg.SetActive(true);
    }

    void Hide() {
        bg.SetActive(false);
    }

    public void Close() {
        Time.timeScale = 1;
        Hide();
    }
}
