/*
 * Starts the object five units to the right of its placed position and moves it back over one
 * second after a five-second delay. In developer mode it stays put from the first frame.
 */
using UnityEngine;
using System.Collections;

public class AboutButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if (CommonVars.DEVELOPER_MODE)
        {
            return;
        }
        Hashtable hash = new Hashtable();
        hash.Add("position", transform.position + Vector3.right * 5);
        hash.Add("delay", 5f);
        hash.Add("ease", iTween.EaseType.easeOutBack);
        hash.Add("time", 1f);
        iTween.MoveFrom(gameObject, hash);
    }
}
