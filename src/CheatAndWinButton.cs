/*
 * Calls GameManager.CheatAndWin, then deactivates its own GameObject so the button disappears.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatAndWinButton : MonoBehaviour {
    public void CheatAndWin() {
        GameManager.instance.CheatAndWin();
        gameObject.SetActive(false);
    }
}
