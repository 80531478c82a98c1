 /*
  * Fires a projectile's power once, on the first frame the left button is down outside UI;
  * subclasses add their effect after the sound, and powerActivated keeps it one-shot.
  */
 using UnityEngine.EventSystems;
 using UnityEngine;

public class TurdPowerBase : MonoBehaviour {

    protected bool powerActivated = false;

    protected AvatarProperties data;
    
    void OnEnable(){
        data = GetComponent<TurdDataContainer> ().data;
    }

    void Update () {

        if (EventSystem.current.IsPointerOverGameObject())
            return;
        
        if(Input.GetMouseButton(0) && !powerActivated){
            powerActivated = true;
            activate ();
        }
    }

    protected virtual void activate(){

        if(data.powerSound)
            SoundManager.instance.PlaySingleSFX (data.powerSound, 1f, 1f);
    }
}
