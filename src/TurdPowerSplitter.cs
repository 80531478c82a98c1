/*
 * Prepares three hidden copies at throw time. On activation, it releases them from the current
 * position with spread vertical speeds, then removes the original.
 */
using System.Collections.Generic;
 using UnityEngine.EventSystems;
 using UnityEngine;

public class TurdPowerSplitter : TurdPowerBase {

    private Rigidbody2D rigidbody;
    private List<GameObject> splits;
    private LevelGameplayManager levelGameplayManager;

    void Awake () {
        rigidbody = GetComponent<Rigidbody2D> ();
        levelGameplayManager = FindObjectOfType<LevelGameplayManager>();
    }

    public void CreateSplitters() {
        splits = new List<GameObject> ();

        for(int i=0; i<3; i++){
            
            // Copies carry the TurdDataContainer and TurdBoundaryCheck already added at throw;
            // RotateToMoveDirection is added by hand because Thrown attaches it to the original
            // only after this call.
            GameObject splitObj = Instantiate (this.gameObject, transform.parent);
            splitObj.GetComponent<CircleCollider2D>().radius = 4f;
            splitObj.SetActive (false);
            splitObj.transform.localScale = transform.localScale * 0.8f;
            splitObj.AddComponent<RotateToMoveDirection>();

            // The slingshot, drag and splitter scripts are removed, so copies cannot be loaded
            // again or split again.
            Destroy (splitObj.GetComponent<PlayableTurd> ());
            Destroy (splitObj.GetComponent<TurdDrag> ());
            Destroy (splitObj.GetComponent<TurdPowerSplitter> ());

            splits.Add (splitObj);
        }
    }

    protected override void activate() {
        base.activate ();

        int splitterCount = 3;
        float offsetMod = 1f;
        // Integer division makes 3 / 2 equal 1, so the offsets run -1, 0 and +1, added to the
        // parent's y velocity.
        float offset = (Mathf.Floor(splitterCount / 2)) * -offsetMod;
        for (int i = 0; i < splitterCount; i++) {

            GameObject turd = splits [i];
            turd.SetActive (true);
            turd.transform.position = transform.position;

            Rigidbody2D rigidbody = splits [i].GetComponent<Rigidbody2D> ();
            rigidbody.isKinematic = false;
            rigidbody.velocity = (this.rigidbody.velocity + new Vector2 (0, offset));
            offset += offsetMod;

            levelGameplayManager.trackObject (turd);
        }

        levelGameplayManager.RemoveProjectile (this.gameObject);
    }
}
