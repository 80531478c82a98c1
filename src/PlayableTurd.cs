/*
 * Queued projectile that is tapped onto the slingshot and then handed to TurdDrag. A tap acts only
 * for position index zero, and only while no PlayableTurd anywhere reports IsOnSlingshot, so one
 * projectile is loaded at a time. The tap attaches a TurdDataContainer, which TurdDrag reads in
 * Awake, and then tweens toward the launch point. When the tween ends, the projectile snaps so its
 * sprite bottom rests on that point, adds TurdDrag and disables itself. TurdDrag calls Thrown on
 * release, which clears the flag.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CircleCollider2D))]
public class PlayableTurd : MonoBehaviour 
{
    public int positionIndex;
    public Transform startPosition;
    private Transform targetPosition;

    public string gameLayerName;

    private bool canEnableTurdDrag;

    public AvatarProperties properties;

    private bool isOnSlingshot;
    public bool IsOnSlingshot { get { return isOnSlingshot; } }

    private bool tapSoundPlayed;

    private Vector3 bottomOffset = Vector3.zero;

    public Transform TargetPosition {
        get {
            return targetPosition;
        }
        set
        {
            targetPosition = value;
        }
    }

    void Start ()
    {
        gameObject.layer = LayerMask.NameToLayer ("Projectile");
        canEnableTurdDrag = false;
        // Small while queued; TurdDrag widens it to 10 on the slingshot and restores 4 at release.
        GetComponent<CircleCollider2D>().radius = 4f;
        bottomOffset = calculateBottomOffset();
        
    }

    void OnDrawGizmosSelected()
    {
        SpriteRenderer[] sRenderer = GetComponentsInChildren<SpriteRenderer> ();

        Bounds b = new Bounds (transform.position, Vector3.zero);

        foreach (var spriteR in sRenderer) {

            b.Encapsulate (spriteR.bounds);
        }

        // Draw Bounds
        Gizmos.color = Color.white;
        // Shrink bounds
        Vector3 offset = properties.slingshotOffset;

        // Editor preview of the sprite bounds shrunk by slingshotOffset; it needs properties
        // assigned.
        Gizmos.DrawWireCube(b.center, b.size - offset);
    }

    void OnMouseDown()
    {
        // Any projectile already on the slingshot, this one included, blocks the tap.
        PlayableTurd[] turds = FindObjectsOfType<PlayableTurd>();
        foreach (var turd in turds) {
            
             if (turd.isOnSlingshot)
                return;
        }

        if (!enabled)
            return;
        if (positionIndex != 0)
            return;

        TurdDataContainer turdDataContainer = gameObject.AddComponent<TurdDataContainer> (); 
        turdDataContainer.data = properties;

        targetPosition = FindObjectOfType<SlingshotRef> ().projectileInitPosTransform;

        transform.SetParent (FindObjectOfType<BgProperties> ().gameplayObjectsParent);
        transform.localScale = Vector3.one * 0.3f;
        canEnableTurdDrag = true;
        FindObjectOfType<ProjectileBaseUI> ().NextTurdReady ();
        // Aims at the raw launch point; the bottom offset is applied only in the final snap.
        MoveToTargetPos ();

        if (!tapSoundPlayed) {

            SoundManager.instance.PlayRandomSFX (properties.tapSounds, 0.75f, 1f);
            tapSoundPlayed = true;
        }

        isOnSlingshot = true;

        // Configure Particle Emitters
        ParticleSystem ps = GetComponentInChildren<ParticleSystem> ();
        if (ps) {
           
            var emission = ps.emission;
            emission.enabled = true;
            emission.rateOverTimeMultiplier = 100f;
        }
    }

    public void Thrown()
    {
        gameObject.AddComponent<RotateToMoveDirection>();
        isOnSlingshot = false;
    }

    public void SetAtStartPos(){
        transform.position = startPosition.position;
    }

    public void MoveToTargetPos(bool bottomAdjust = false){
        StartCoroutine (tweenToTargetPos (bottomAdjust));
    }

    IEnumerator tweenToTargetPos(bool bottomAdjust = false){
        Vector3 targetPos = Vector3.zero;

        float amt = 0f;

        Vector3 startPos = transform.position;
        // Lasts about half a second, since progress grows by twice the frame time; the target is
        // re-read each frame, so it follows a moving target.
        while (amt < 1f) {

            float t = Mathf.SmoothStep (0f, 1f, amt);

            Vector3 tpos = targetPosition.position;

            if (bottomAdjust)
                tpos = targetPosition.position + calculateBottomOffset();

            transform.position = Vector3.Lerp (startPos, tpos, t);

            yield return new WaitForEndOfFrame ();
            amt += Time.deltaTime * 2f;
        }

        // Only a tapped projectile is snapped and given TurdDrag; otherwise the tween stops at its
        // last eased step.
        if (canEnableTurdDrag) {

            transform.position = targetPosition.position + calculateBottomOffset ();
            gameObject.AddComponent<TurdDrag> ();
            enabled = false;
        }
    }

    /// <summary>
    /// Returns the vertical shift that, added to a point, puts the bottom of the combined sprite
    /// bounds on that point, lowered by slingshotOffset.y once a TurdDataContainer exists. Example:
    /// pivot y 0, bounds centre -1 and extent 2 give 0 + 1 + 2 = 3; an offset of 0.5 makes it 2.5,
    /// so the bottom lands 0.5 below the point. The box starts at the pivot, so the pivot always
    /// counts.
    /// </summary>
    public Vector3 calculateBottomOffset(){
        SpriteRenderer[] sRenderer = GetComponentsInChildren<SpriteRenderer> ();

        Bounds b = new Bounds (transform.position, Vector3.zero);

        foreach (var spriteR in sRenderer) {

            b.Encapsulate (spriteR.bounds);
        }

        Vector3 offset = Vector3.zero;
        if (GetComponent<TurdDataContainer> ())
            offset = GetComponent<TurdDataContainer> ().data.slingshotOffset;
        Vector3 bOffset = new Vector3 (0f, transform.position.y - b.center.y + b.extents.y - offset.y, 0f);

        return bOffset;
    }

    /// <summary>
    /// Sprites take the layer and have order added to their current orders, so repeated calls
    /// accumulate; the particle renderer gets order minus one outright, with emission switched off.
    /// </summary>
    public void SetLayerNameAndOrder(string layerName, int order){

        SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer> ();

        foreach (var item in sr) {

            item.sortingLayerName = layerName;
            item.sortingOrder += order;
        }

        ParticleSystem ps = GetComponentInChildren<ParticleSystem> ();
        if(ps != null){

            var emission = ps.emission;
            emission.enabled = false;
            ps.GetComponent<Renderer> ().sortingLayerName = layerName;
            ps.GetComponent<Renderer> ().sortingOrder = order - 1;
        }
    }

    public void ResetLayer(){

        SetLayerNameAndOrder (gameLayerName, 0);
    }
}
