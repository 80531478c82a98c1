/*
 * Button handler that asks GameManager to show the exit prompt instead of leaving directly.
 */
using UnityEngine;

public class ExitToMapButtonUI : MonoBehaviour {
    public void ExitToLevelMap() {
        GameManager.instance.ShowExitPrompt();
    }
}
