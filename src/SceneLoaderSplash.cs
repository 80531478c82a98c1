/*
 * Fills the loading splash for the level about to load. When the loadinglevel event fires, it
 * hides toilets beyond the level's target count and adds one copy of a template image per
 * projectile, showing that projectile's icon. The listener is registered only while the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneLoaderSplash : MonoBehaviour
{
    public ThemeLevelDataCollection[] themeData;
    public Transform toilets;
    public Transform turdImageObject;

    UnityEngine.Events.UnityAction onLoading;

    void Awake()
    {
        onLoading = new UnityEngine.Events.UnityAction(OnLoading);
    }

    //called when we recieve 'loadinglevel' event.
    void OnLoading()
    {
        // Theme and level are one-based, so both are reduced by one to index themeData.
        int theme = CommonVars.goingToLoad.theme - 1;
        int level = CommonVars.goingToLoad.level - 1;

        //set active necessary number of toilets
        int targets = themeData[theme].themeLevelData[level].numberOfTargets;

        // Only the first three children are touched. With 2 targets, child 2 is hidden and
        // children 0 and 1 keep their state.
        for (int i = targets; i < 3; i++)
        {
            toilets.GetChild(i).gameObject.SetActive(false);
        }

        //show corresponding no of turds available.
        ProjectileDataObject[] projectiles = themeData[theme].themeLevelData[level].projectiles;
        Transform parent = turdImageObject.parent;
        // Each copy is appended as the last child of the template's parent, so walking backwards
        // puts the last projectile first in sibling order.
        for (int i = projectiles.Length - 1; i >= 0; i--) //from backwards because ui sibling wise
        {
            ProjectileDataObject current = projectiles[i];
            GameObject g = Instantiate(turdImageObject.gameObject);
            g.SetActive(true);
            g.GetComponent<Transform>().SetParent(parent);
            // SetParent keeps world scale by default, so the scale is reset to one under the new
            // parent.
            g.GetComponent<Transform>().localScale = Vector3.one;
            g.GetComponent<Image>().sprite = current.icon;
        }
    }

    void OnEnable()
    {
        EventManager.StartListening("loadinglevel", onLoading);
    }
    void OnDisable()
    {
        EventManager.StopListening("loadinglevel", onLoading);
    }
}
