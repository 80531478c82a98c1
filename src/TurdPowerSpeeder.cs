 /*
  * On activation, adds an impulse of 20 along the current flight direction; a zero velocity
  * normalizes to zero, so it gives no boost.
  */
 using UnityEngine.EventSystems;
 using UnityEngine;

public class TurdPowerSpeeder : TurdPowerBase {

    private Rigidbody2D  rigidbody;
    private float speedMultiplier = 20f;

    void Awake () {
        rigidbody = GetComponent<Rigidbody2D> ();
    }

    protected override void activate (){
        Debug.Log ("Speeder");
        base.activate ();
        Vector2 velocity = rigidbody.velocity;
        rigidbody.AddForce (velocity.normalized * speedMultiplier, ForceMode2D.Impulse);
    }
}
