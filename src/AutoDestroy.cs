/*
 * Deactivates or destroys its object destroyTime seconds after each enable, and disabling cancels
 * the pending call.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float destroyTime = 2f;
    public bool DisableInsteadOfDestroy = true;

    private void OnEnable()
    { 
        Invoke ("Destroy", destroyTime);
    }

    void Destroy()
    {
        if (DisableInsteadOfDestroy) {
            gameObject.SetActive (false);
        } else {
            Destroy (gameObject);
        }
    }

    private void OnDisable()
    {
        // This stops an earlier timer hitting a reused object.
        CancelInvoke("Destroy");
    }
}
