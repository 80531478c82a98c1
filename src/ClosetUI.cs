/*
 * Animates a fill image: SetPercentage tweens fillAmount from its current value to the target over
 * half a second through iTween's onupdate callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClosetUI : MonoBehaviour {

    Image I;
    void Start() {
        // When this object has an Image it is listed first, so index 1 picks the next one below
        // it.
        I = GetComponentsInChildren<Image>() [1];
    }

    public void SetPercentage (float v) {
        Hashtable h = new Hashtable();
        h.Add("from", I.fillAmount);
        h.Add("to", v);
        h.Add("time", 0.5f);
        h.Add("onupdate", "UpdateFillAmount");
        iTween.ValueTo(this.gameObject, h);
    }

    public void UpdateFillAmount(float v) {
        I.fillAmount = v;
    }
}
