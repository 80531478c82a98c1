using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fake progress bar; once full it lets the pending async scene load activate.
/// </summary>
public class SceneLoaderPercentage : MonoBehaviour
{
    private Image I;
    private float speedMultiplier = 0.5f;
    private float firstMarker, secondMarker;
    private bool stopped = false, started = false;
    void Start()
    {
        I = GetComponent<Image>();
        // The slow zone starts at a random fill between 0.3 and 0.6 and spans 0.3, so the bar
        // looks different each time.
        firstMarker = Random.Range(0.3f, 0.6f);
        secondMarker = firstMarker + 0.3f;
    }

    // Update is called once per frame
    void Update()
    {
        if (stopped)
        {
            if (!started)
            {
                // sceneLoadAsync must have been started by the caller before this bar fills, or
                // this throws.
                CommonVars.sceneLoadAsync.allowSceneActivation = true;
            }
            return;
        }
        // At 0.5 per second with no slow zone the bar fills in 2 s; the 0.25 zone adds about 0.6
        // s.
        I.fillAmount += Time.deltaTime * speedMultiplier;

        //if image fill amount exceeds random values in 'thresholds', change the speed too. (scene loading async slows down while loading)
        if (I.fillAmount > firstMarker && I.fillAmount < secondMarker)
        {
            speedMultiplier = 0.25f;
        }

        //if fill is beyond markers, make fill complete and shoot!
        if(I.fillAmount > secondMarker)
        {
            speedMultiplier = 1;
        }

        //if fill is complete, we can trigger actual scene to load (not yet loaded. async loading is going on behind)
        if (I.fillAmount >= 1)
        {
            stopped = true;
        }
    }
}
