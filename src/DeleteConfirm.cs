/*
 * Result holder for a confirmation dialog: Delete or Cancel set actionCompleted and record the
 * choice in accepted, which a caller polls. Show resets both flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DeleteConfirm : MonoBehaviour
{
    [HideInInspector]
    public bool actionCompleted;
    
    [HideInInspector]
    public bool accepted;

    public void Show()
    {
        actionCompleted = false;
        accepted = false;
    }

    public void Delete()
    {
        actionCompleted = true;
        accepted = true;
    }

    public void Cancel()
    {
        actionCompleted = true;
        accepted = false;
    }
}
