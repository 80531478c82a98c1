using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Controls the draggable level map: horizontal drag with momentum, the head icon, and launching
/// the chosen level.
/// </summary>
public class Levelmap : MonoBehaviour
{
	public Transform icon, glow;
	public GameObject popup;
	public GameObject[] hideWhenLoading, showWhenLoading;
    [HideInInspector]
    public bool isDragging = false;
    private bool isLoading = false;
	/// <summary>
	/// Map x is always clamped to [minX, maxX], in world units.
	/// </summary>
	private float minX = -94.4f;
    private float maxX = 16.3f;
    private float scrollSpeed = 0.01f;
    private Transform T;
    private bool disableButtonClick = false; //to distinguish touch(click) and drag
    private Vector3 firstMousePos; //for dragging purpose (first touch position)
    private Vector3 firstMapPos;//for dragging purpose (first map touched position)
    private float firstIconPosX;
    private Vector3 lastMapPos; //for doing the momentum kind of action(like iphone)
    private Vector3 mapVelocity;
    private LevelMapButton[] levelmapbuttons;

    void Awake()
    {
        CommonVars.Init();
        T = GetComponent<Transform>();

        if (icon == null)
        {
            Debug.LogError("The map traversing object(icon) not set for the map");
        }

        // The popup shows only when arriving from the menu; the flag is then cleared so other
        // returns skip it.
        if (CommonVars.IsSceneTransitioningFromMenuToLevelmap)
        {
        	popup.SetActive(true);
        }
        else
        {
        	popup.SetActive(false);
        }

        CommonVars.IsSceneTransitioningFromMenuToLevelmap = false;
        // The button list is cached once; buttons added to the scene later are not found by
        // GetLevelMapButtonFor.
        levelmapbuttons = FindObjectsOfType<LevelMapButton>();
        firstMapPos = T.position;
        firstIconPosX = icon.position.x;
    }

    // Use this for initialization
    void Start()
    {
        // A theme of 0 means no level has been played yet, so the map keeps its scene position.
        if (CommonVars.lastPlayedLevel.theme != 0)
        {
            // This assumes the button for lastPlayedLevel is in the scene; otherwise GetComponent
            // is called on null.
            Transform T = GetLevelMapButtonFor(CommonVars.lastPlayedLevel).GetComponent<Transform>();
            icon.position = T.position + Vector3.up * 0.6f;
            // Scrolls the map so the icon lands about 8 units right of where it started, then
            // clamps to the scroll range.
            Vector3 newPos = firstMapPos - (icon.position - (new Vector3(firstIconPosX + 8, 0, 0)));
            newPos.x = Mathf.Clamp(newPos.x, minX, maxX);
            newPos.y = 0;
            newPos.z = firstMapPos.z;
            this.T.position = newPos;
        }
        SoundManager.instance.StopMusic(1f);
    }

    /*
    gets the corresponding levelmapbutton for the theme and level given
    */
    LevelMapButton GetLevelMapButtonFor(ThemeLevelData data)
    {
        return GetLevelMapButtonFor(data.theme, data.level);
    }

    /*
    gets the corresponding levelmapbutton for the theme and level given
    */
    LevelMapButton GetLevelMapButtonFor(int theme, int level)
    {
        //iterate through all levelmap buttons in the scene, find the LevelMapButton with matching theme and level
        foreach (LevelMapButton levelmapbutton in levelmapbuttons)
        {
            if(levelmapbutton.theme == theme && levelmapbutton.level == level)
            {
                return levelmapbutton;
            }
        }
        // Returns null when no button matches; callers use the result without checking.
        return null;
    }

	/*
        Called when some level button is clicked.
        will start to move the head icon to the level clicked and then starts the level choosen
     */
    public bool OnLevelButtonClick(int theme, int level)
    {
        //if some other level is already loading. return saying this is a dead-call. return false.
        if(disableButtonClick || isLoading || popup.activeInHierarchy)
            return false;

        //otherwise this is the first time. Let isLoading be true (to exclude all other button clicks. disallow them!)
        isLoading = true;

        // The theme and level travel with the tween as oncompleteparams and reach
        // IconMovedToButton when the move ends.
        ThemeLevelData t;
        t = new ThemeLevelData();
        t.theme = theme; t.level = level;

        TweenIconToButton(t);

        return true;
    }




    /*
    tweens the head icon smoothly to given position
    */
    private void TweenIconToButton(ThemeLevelData t)
    {
    	// The icon moves to the button's own position; Start places it 0.6 units above instead.
    	Transform T = GetLevelMapButtonFor(t.theme, t.level).GetComponent<Transform>();


        Hashtable hash = new Hashtable();
        hash.Add("position", T.position);
        hash.Add("time", 1f);
        hash.Add("oncomplete", "IconMovedToButton");
        // The icon object itself has no IconMovedToButton, so the callback is sent to this map
        // object.
        hash.Add("oncompletetarget", gameObject);
        hash.Add("oncompleteparams", t);
        iTween.MoveTo(icon.gameObject, hash);
    }

    /*
    called when the icon has been reached the desired position. following event triggered.
    */
    public void IconMovedToButton(ThemeLevelData t)
    {
        StartCoroutine(LoadScene(t.theme, t.level));
    }

	/// <summary>
	/// The 0.1 s wait gives the icon arrival one frame of display before the loading visuals swap
	/// in.
	/// </summary>
	IEnumerator LoadScene(int theme, int level)
    {
        yield return new WaitForSeconds(0.1f);
        foreach (GameObject g in hideWhenLoading)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in showWhenLoading)
        {
            g.SetActive(true);
        }
        CommonVars.LoadLevel(theme, level);
    }
	
    //update function() takes care of the dragging of the map, with a momentum after release.
    //this is done manually, not with iTween.
    void Update()
    {
        // Input is ignored while a level loads or the popup is open, so neither drag nor Escape
        // acts then.
        if(isLoading || popup.activeInHierarchy )
            return;

        //escape key
        if(Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("Menu");
            return;
        }
        //if mouse is down( to check drag)
        if (Input.GetMouseButtonDown(0))
        {
            // A drag measures from where the press began, so the map follows the pointer without
            // accumulating error.
            firstMapPos = T.position;
            lastMapPos = T.position;
            firstMousePos = Input.mousePosition;
            isDragging = true;
            disableButtonClick = false;
        }

        //if mouse up
        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false; //no longer dragging(mouse button is up man)
        }
        
        Vector3 pos;
        if (isDragging)
        {
            //get the delta
            float xDelta = Input.mousePosition.x - firstMousePos.x;
            if (Mathf.Abs(xDelta) > 4)
            {
                // A move of more than 4 pixels counts as a drag and blocks the level click on
                // release; it clears where the next press begins.
                disableButtonClick = true;
            }
            pos = firstMapPos + new Vector3(xDelta * scrollSpeed, 0, 0);
            pos.x = Mathf.Clamp(pos.x, minX, maxX);
            // Velocity is the map movement of the last dragged frame, x only, and is kept as
            // momentum after release.
            mapVelocity = pos - lastMapPos;
            mapVelocity.y = mapVelocity.z = 0;
            lastMapPos = pos;
        }
        else
        {
            pos = T.position;
            pos += mapVelocity;
            pos.x = Mathf.Clamp(pos.x, minX, maxX); //no slide before/after the required area
            // Momentum drops by 1% a frame; it is frame-rate dependent and never reaches exactly
            // zero.
            mapVelocity *= .99f;
        }

        pos.x = Mathf.Clamp(pos.x, minX, maxX);
        T.position = pos;

    }

    public void GotoMenu()
    {
        SceneManager.LoadScene("PlayOrDesign");
    }
	public void ShowAbout()
    {
    	CommonVars.lastSceneNameForAboutCloseButton = "LevelMap";
        SceneManager.LoadScene("About");
    }
}
