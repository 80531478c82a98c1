/*
 * Drives one level button on the map. It labels itself with its overall level number and decides
 * after the first frame whether it is unlocked. It shows up to three stars for played levels and
 * marks the next playable level, playing a sound and moving the map's glow onto it when a level
 * was just unlocked. On mouse release it raycasts; if it was hit and is enabled, or developer mode
 * is on, it asks the Levelmap to start the level. The tap sound plays only when the map accepts
 * the click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelMapButton : MonoBehaviour
{
    public int theme;
    public int level;
    public Sprite disabledSprite;
    public LevelmapAudioDataObject audioData;
    public GameObject star1, star2, star3;
    private BoxCollider2D C;
    private Levelmap map;
    private Transform cameraTransform;
    private SpriteRenderer S;
    private Sprite enabledSprite;
    private Text text;
    private Color originalColor;
    private bool buttonEnabled;

    void Awake()
    {
        Transform T = GetComponent<Transform>();
        text = T.Find("Canvas/Text").GetComponent<Text>();
        // Adds the level counts of every earlier theme to this level's number. For theme 3, level
        // 2, with 10 levels per theme, the loop adds themes 2 and 1 for a label of 22. Theme 1
        // adds nothing because the pre-decrement stops the loop at 0.
        int currentLevel = theme;
        int totalLevel = 0;
        while (--currentLevel > 0)
        {
            totalLevel += CommonVars.GetTotalLevelsInTheme(currentLevel);
        }
        totalLevel += level;
        text.text = totalLevel.ToString();

        map = FindObjectOfType<Levelmap>();

        //check whether the levelmap object(that controls the overall level map) is assigned or not.
        if (map == null)
        {
            Debug.LogError("Levelmap object not found. Probably missing the script on the Map object");
        }

        if (theme + level <= 0)
        {
            Debug.LogError("Levelmap Button(" + gameObject.name + ") theme and level not set");
        }

        C = GetComponent<BoxCollider2D>();
        cameraTransform = Camera.main.GetComponent<Transform>();
        S = GetComponent<SpriteRenderer>();
        originalColor = S.color;
        enabledSprite = S.sprite;
        StartCoroutine(UpdateIconStatus());
    }

    IEnumerator UpdateIconStatus() //depending upon the status, change the sprites(to locked or unlocked ones) in this
    {
        // Progress is read only at the end of the first frame, after the Awake and Start calls of
        // that frame have run.
        yield return new WaitForEndOfFrame();
        bool status = CommonVars.HasPlayedLevel(theme, level);
        if (status)
        {
            ThemeLevelData current = CommonVars.GetPlayedLevel(theme, level);

            // Stars are cumulative. A stored count of 2 lights star1 and star2 only, and any count
            // above 3 still shows three.
            if (current.stars > 0)
            {
                star1.SetActive(true);
            }

            if (current.stars > 1)
            {
                star2.SetActive(true);
            }

            if (current.stars > 2)
            {
                star3.SetActive(true);
            }
        }
        if(!status)
        {
            // An unplayed level still counts as enabled when it is the last playable one. The glow
            // and unlock sound appear only when a level has just been unlocked.
            ThemeLevelData last = CommonVars.GetLastPlayableLevel();
            if (last.theme == theme && last.level == level)
            {
                //first time this is played. small animation
                status = true;
                if (CommonVars.newLevelUnlocked && !CommonVars.HasPlayedLevel(theme, level))
                {
                    SoundManager.instance.PlaySingleSFX(audioData.buttonUnlockSound);//play sound on entry

                    GameObject current = map.glow.gameObject;
                    current.SetActive(true);
                    Transform T = GetComponent<Transform>();
                    current.GetComponent<Transform>().position = T.position;
                }
            }
            
        }
        if (status)
        {
            S.sprite = enabledSprite;
        }
        else
        {
            // Locked buttons show the disabled sprite and half-alpha text.
            S.sprite = disabledSprite;
            
            Color c = text.color;
            c.a = 0.5f;

            text.color = c;
        }
        // Update reads this flag, so clicks on locked buttons are ignored unless developer mode is
        // on.
        buttonEnabled = status;

    }
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray);
            // Every button raycasts on each release, but comparing the hit collider with this
            // button's own collider lets only the button under the pointer react.
            if (hit && hit.collider == C && (buttonEnabled || CommonVars.DEVELOPER_MODE))
            {
                if (map.OnLevelButtonClick(theme, level))
                {
                    SoundManager.instance.PlaySingleSFX(audioData.buttonTapSound);
                }
            }
        }
    }
}
