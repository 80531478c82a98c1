/*
 * Holds a background's level references and its camera pan and zoom limits; PreviewStart turns off
 * the listed colliders for preview.
 */
using UnityEngine;

public class BgProperties : MonoBehaviour {

    [HideInInspector]
    public LevelObject levelObject;
    
    public Transform gameplayObjectsParent;
    public Collider2D groundCollider;

    [SerializeField]
    Collider2D[] collidersToDisableForPreview;


    public float cameraMoveLeftLimit = 118f;
    public float cameraMoveRightLimit = 148f;
    /// <summary>
    /// Both zoom limits are negative, and the long limit lies further from zero than the close one.
    /// </summary>
    public float zoomLongLimit = -10;
    public float zoomCloseLimit = -7;



    public void PreviewStart()
    {
        foreach (var col in collidersToDisableForPreview) {
            col.enabled = false;
        }
    }





}
