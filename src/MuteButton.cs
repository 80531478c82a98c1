/*
 * Keeps a mute toggle in step with the saved sound setting and passes user changes to
 * CommonVars.MuteSounds. With tween set, the button slides in from five units to its left after
 * five seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MuteButton : MonoBehaviour
{
    public bool tween = false;
    void Start()
    {
        if (tween)
        {
            Hashtable hash = new Hashtable();
            hash.Add("position", transform.position - Vector3.right * 5);
            hash.Add("delay", 5f);
            hash.Add("ease", iTween.EaseType.easeOutBack);
            hash.Add("time", 1f);
            iTween.MoveFrom(gameObject, hash);
        }

        Invoke("Init", 0.1f);
    }
    private void Init()
    {
        Toggle T = GetComponent<Toggle>();
        T.isOn = CommonVars.soundMuted;
    }

    public void OnMuteButton(Toggle t)
    {
        CommonVars.MuteSounds(t.isOn);
    }
}
