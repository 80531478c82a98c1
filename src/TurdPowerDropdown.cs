 /*
  * On activation, cancels the flight velocity and drops the projectile with a downward impulse of
  * 100, which changes its speed by 100 divided by mass.
  */
 using UnityEngine.EventSystems;
 using UnityEngine;

public class TurdPowerDropdown : TurdPowerBase {

    private Rigidbody2D rigidbody;
    private float dropdownVelocity = 100f;

    void Awake () {
        rigidbody = GetComponent<Rigidbody2D> ();
    }

    protected override void activate (){
        
        base.activate ();
        rigidbody.velocity = Vector2.zero;
        rigidbody.AddForce (new Vector2 (0, -1) * dropdownVelocity, ForceMode2D.Impulse);
    }
}
