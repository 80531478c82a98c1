/*
 * After a five-second delay, slides the button in from five units to its right over one second,
 * unless developer mode is on.
 */
using UnityEngine;
using System.Collections;

public class PlayButton : MonoBehaviour
{
    void Start()
    {
        if(CommonVars.DEVELOPER_MODE)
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
