/*
 * Builds an avatar from sprite parts, keeping at most one placed part per category in a Hashtable,
 * and saves it as JSON alongside a captured PNG. Start must run first; then LoadAvatarFromFile or
 * CreateNewAvatar sets the file name and wires the buttons. OnCategorySelect fills the part strip,
 * and OnPartSelect swaps in the chosen part. alignAllParts then repositions every part from the
 * shape's and eyes' named anchor points, and each change raises onPartChanged after a short delay.
 * Saving asks for a display name, writes the image and JSON under persistentDataPath/avatars, and
 * returns to the list scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AvatarCreator : MonoBehaviour
{
    public GameAssetList gameAssetList;

    public Transform partButtons;
    
    public ScrollRect partButtonScrollView;
    
    public GameObject partButtonPrefab;

    public Transform avatarPosition;

    public PressButton partButtonLeft;

    public PressButton partButtonRight;

    public Button partDeleteButton;

    public Button backButton;
    
    public CaptureCam avatarCaptureCamera;
    
    public AvatarShapePropertyLink[] avatarShapePropertyLinks;

    public AvatarCreatorEvent onPartChanged;
    
    public GameObject nameEntryBox;
    
    public InputField nameInput;
    
    public Button nameEntryCloseButton;
    
    public Button nameEntrySaveButton;
    
    public Button resetButton;

    public Button saveButton;

    public LoadingOverlay loadingOverlay;

    /// <summary>
    /// The part the delete button removes; set by the last selection or by opening an optional
    /// category, and cleared after a delete.
    /// </summary>
    private GameObject lastAddedPart;
    
    /// <summary>
    /// Maps AvatarPartCategory to the instantiated part GameObject, so each category holds one part
    /// at most.
    /// </summary>
    private Hashtable addedParts;

    /// <summary>
    /// Taken from the most recently placed part that has an entry in avatarShapePropertyLinks;
    /// parts without a link leave it unchanged. Its name is written on save.
    /// </summary>
    private AvatarProperties avatarProperties;
    
    /// <summary>
    /// Timestamp string used as both the JSON file name (no extension) and the PNG name.
    /// </summary>
    private string filename;

    /// <summary>
    /// Display name read from a loaded file. It prefills the name box, and a different name on save
    /// makes the avatar save to a new file.
    /// </summary>
    private string oldDisplayName;

    private Coroutine keyboardCheck;

    private void Start()
    {
        // A new event object replaces any listeners set earlier, so subscribers must add theirs
        // after Start has run.
        onPartChanged = new AvatarCreatorEvent();
        // load and OnPartSelect write into this table, so LoadAvatarFromFile and part selection
        // depend on Start having run.
        addedParts = new Hashtable();

        // Save and reset stay disabled until OnPartSelect places a part, including after a file is
        // loaded.
        saveButton.interactable = false;
        resetButton.interactable = false;
        
        // Hides the name box and clears its button listeners before first use.
        closeNameEntry();
    }

    public void LoadAvatarFromFile(string filename)
    {
        this.filename = filename;
        // readFromFile returns null for a missing file, and load then places nothing, so the
        // creator opens empty.
        var data = readFromFile(filename);
        load(data);

        start();
    }

    public void CreateNewAvatar()
    {
        // A fresh timestamp gives a new avatar its own file and image names.
        filename = DateTimeHelper.getTimestamp().ToString();

        start();
    }

    private void start()
    {

        resetButton.onClick.AddListener(clear);
        saveButton.onClick.AddListener(askForDisplayName);
        // Scroll arrows stay off until a category with more than five parts is shown.
        partButtonLeft.GetComponent<Button>().interactable = false;
        partButtonRight.GetComponent<Button>().interactable = false;
        partDeleteButton.onClick.AddListener(deletePart);
        backButton.onClick.AddListener(gotoSelection);
    }

    private void gotoSelection()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("AvatarsAndLevelsList");
    }

    private void OnDestroy()
    {
        resetButton.onClick.RemoveListener(clear);
        saveButton.onClick.RemoveListener(askForDisplayName);
        partDeleteButton.onClick.RemoveAllListeners();
        backButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the old buttons are still children
    /// while the new ones are added.
    /// </summary>
    public void OnCategorySelect(PartCategoryButton b)
    {
        partDeleteButton.gameObject.SetActive(false);

        foreach (Transform child in partButtons)
        {
            Destroy(child.gameObject);
        }

        var i = 0;
        foreach (var p in b.parts)
        {
            // For these optional categories, the delete button targets the part already placed in
            // that category, or null if there is none. A null means a press does nothing.
            if (p.category == AvatarPartCategory.CLOTHES ||
                p.category == AvatarPartCategory.GLASSES ||
                p.category == AvatarPartCategory.HAT)
            {
                lastAddedPart = addedParts[p.category] as GameObject;
                partDeleteButton.gameObject.SetActive(true);
            }

            var go = Instantiate(partButtonPrefab);
            go.transform.SetParent(partButtons);
            go.transform.localScale = Vector3.one;
            // i runs in step with the loop, so this is the same part as p.
            go.GetComponent<PartButton>().Part = b.parts[i];
            i++;
        }
        
        // With six or more buttons, such as six parts, both arrows are enabled; five or fewer
        // disables them.
        if (i > 5)
        {
            partButtonLeft.GetComponent<Button>().interactable = true;
            partButtonRight.GetComponent<Button>().interactable = true;
        }
        else
        {
            partButtonLeft.GetComponent<Button>().interactable = false;
            partButtonRight.GetComponent<Button>().interactable = false;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("AvatarsAndLevelsList");
            return;
        }
        
        // Moves the normalized position by 2 per second, so a full sweep takes about half a second
        // while an arrow is held.
        var m = 2f;
        if (partButtonLeft.IsPressed)
        {
            partButtonScrollView.horizontalNormalizedPosition -= Time.deltaTime * m;
        }

        if (partButtonRight.IsPressed)
        {
            partButtonScrollView.horizontalNormalizedPosition += Time.deltaTime * m;
        }
    }

    public void OnPartSelect(PartButton b)
    {
        AvatarPartCategory cat = b.Part.category;

        // Removing the current part of the category first keeps one part per category and keeps
        // the Add below from throwing on a duplicate key.
        if (addedParts.Contains(cat))
        {
            Destroy(addedParts[cat] as GameObject);
            addedParts.Remove(cat);
        }

        // Non-shape parts need a shape, and glasses also need eyes, because alignAllParts
        // positions them from those parts' named positions.
        if (b.Part.category != AvatarPartCategory.SHAPE)
        {
            var shape = (GameObject) addedParts[AvatarPartCategory.SHAPE];
            if (shape == null)
            {
                Debug.Log("Please select shape first");
                return;
            }

            if (b.Part.category == AvatarPartCategory.GLASSES)
            {
                var eyes = (GameObject) addedParts[AvatarPartCategory.EYES];
                if (eyes == null)
                {
                    Debug.Log("Please select eyes");
                    return;
                }
            }
        }

        // A part with a property link makes its linked properties the avatar's properties.
        var link = avatarShapePropertyLinks.Where(h => h.part == b.Part);
        if (link.Count() > 0)
        {
            avatarProperties = link.First().properties;
        }
        
        var newPart = Instantiate(b.Part.prefab, avatarPosition);
        addedParts.Add(cat, newPart);

        newPart.GetComponent<AvatarPartGameObject>().part = b.Part;

        lastAddedPart = newPart;

        // Optional parts can be removed with the delete button, which now targets this part.
        if (b.Part.isOptional)
        {
            partDeleteButton.gameObject.SetActive(true);
        }

        alignAllParts();

        saveButton.interactable = true;
        resetButton.interactable = true;
        
        // The event fires 0.1 s later.
        StartCoroutine(dispatchOnPartChangedEvent());
    }

    private void alignAllParts()
    {
        // Shape, then eyes, then the rest, so each part is placed from a holder already in place.
        foreach (GameObject go in addedParts.Values.Cast<GameObject>().OrderBy(g => g.GetComponent<AvatarPartGameObject>().part.category))
        {
            // The shape itself stays at zero, so it sits at its own offset.
            var position = Vector3.zero;
            var p = go.GetComponent<AvatarPartGameObject>();
            if (p.part.category != AvatarPartCategory.SHAPE)
            {
                var shape = (GameObject) addedParts[AvatarPartCategory.SHAPE];
                if (shape == null)
                {
                    Debug.Log("Please select a base shape first");
                    return;
                }

                // Anchor equals the shape's named position for this category plus the shape's
                // local position. First() throws if the shape defines no position for the
                // category. Example: shape at (0,0.2) with EYES at (0,1) puts the eyes' anchor at
                // (0,1.2).
                position = shape.GetComponent<AvatarPartGameObject>().part.namedPositions
                    .Where(p2 => p2.name == p.part.category)
                    .First().position;
                position += shape.transform.localPosition;
                
                if (p.part.category == AvatarPartCategory.GLASSES)
                {
                    var eyes = (GameObject) addedParts[AvatarPartCategory.EYES];
                    if (eyes == null)
                    {
                        Debug.Log("Please select eyes");
                        return;
                    }

                    // Glasses replace the shape anchor with the eyes' GLASSES position plus the
                    // eyes' placed position. Continuing the example, eyes at (0.1,1.2) with
                    // GLASSES at (0,0.05) give (0.1,1.25) before the glasses' own offset.
                    position = eyes.GetComponent<AvatarPartGameObject>().part.namedPositions
                        .Where(p2 => p2.name == p.part.category)
                        .First().position;
                    position += eyes.transform.localPosition;
                }
            }

            go.transform.localPosition = position + p.part.offset;
            go.transform.localScale = p.part.scale;
            // Parts are put on the same layer as avatarPosition, whatever layer was set on the
            // prefab.
            go.layer = avatarPosition.gameObject.layer;
            // Draw order between overlapping parts comes from each part's orderInLayer.
            go.GetComponent<SpriteRenderer>().sortingOrder = p.part.orderInLayer;
        }
    }

    private void deletePart()
    {
        Debug.Log(lastAddedPart);
        
        // Nothing happens when no part is tracked, such as after a delete or in an optional
        // category with nothing placed.
        if (lastAddedPart == null)
        {
            return;
        }

        addedParts.Remove(lastAddedPart.GetComponent<AvatarPartGameObject>().part.category);
        Destroy(lastAddedPart);
        lastAddedPart = null;
        partDeleteButton.gameObject.SetActive(false);

        StartCoroutine(dispatchOnPartChangedEvent());
    }

    private void clear()
    {
        partDeleteButton.gameObject.SetActive(false);
        partButtonLeft.GetComponent<Button>().interactable = false;
        partButtonRight.GetComponent<Button>().interactable = false;
        foreach (Transform child in partButtons)
        {
            Destroy(child.gameObject);
        }

        // Destroys every placed part. The save and reset buttons and avatarProperties keep their
        // current state.
        foreach (GameObject go in addedParts.Values)
        {
            Destroy(go);
        }
        
        addedParts.Clear();
        StartCoroutine(dispatchOnPartChangedEvent());
    }

    private IEnumerator dispatchOnPartChangedEvent()
    {
        // After this wait, pending Destroy calls have completed, so listeners see the table as it
        // is then. After clear this is an empty array.
        yield return new WaitForSeconds(0.1f);
        
        // Listeners receive the AvatarPart assets, not the scene objects. Each change starts its
        // own coroutine, so quick changes produce one event each.
        var ap = addedParts.Values.Cast<GameObject>().Select(v => v.GetComponent<AvatarPartGameObject>().part).ToArray();
        onPartChanged.Invoke(ap);
    }

    private void askForDisplayName()
    {
        nameEntryBox.SetActive(true);
        // Prefills the loaded name; for a new avatar this is null, leaving the box empty.
        nameInput.text = oldDisplayName;
        // closeNameEntry removes all these listeners, so opening the box again does not stack
        // handlers.
        nameEntrySaveButton.onClick.AddListener(save);
        nameEntryCloseButton.onClick.AddListener(closeNameEntry);

        // The handle is kept so closeNameEntry can stop the keyboard watch.
        keyboardCheck = StartCoroutine(checkKeyboardVisibility());
    }

    private void closeNameEntry()
    {
        if (keyboardCheck != null)
        {
            StopCoroutine(keyboardCheck);
            keyboardCheck = null;
        }
        nameEntrySaveButton.onClick.RemoveAllListeners();
        nameEntryCloseButton.onClick.RemoveAllListeners();
        nameEntryBox.SetActive(false);
    }

    private IEnumerator checkKeyboardVisibility()
    {
        // Starts as false, so nothing moves until the on-screen keyboard first appears.
        bool visible = false;
        while (true)
        {
            // Acts only when visibility changes, starting one slide per change.
            if (TouchScreenKeyboard.visible != visible)
            {
                visible = TouchScreenKeyboard.visible;
                if (visible)
                {
                    StartCoroutine(keyboardVisible());
                }
                else
                {
                    StartCoroutine(keyboardHidden());
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator keyboardVisible()
    {
        float t = 0;
        // Slides the box's first child from where it is now, so an interrupted slide continues
        // from its current spot.
        var startPos = nameEntryBox.transform.GetChild(0).localPosition;
        var endPos = new Vector3(7.6f, 466, 0);
        while (t < 1)
        {
            nameEntryBox.transform.GetChild(0).localPosition = Vector3.Lerp(startPos, endPos, t);
            // t grows by 5 per second, so the slide lasts about 0.2 s; the final assignment lands
            // exactly on endPos.
            t += Time.deltaTime * 5;
            yield return new WaitForEndOfFrame();
        }
        nameEntryBox.transform.GetChild(0).localPosition = endPos;
    }

    private IEnumerator keyboardHidden()
    {
        float t = 0;
        var startPos = nameEntryBox.transform.GetChild(0).localPosition;
        // Slides the same child back to a y of zero, using the same timing as keyboardVisible.
        var endPos = new Vector3(7.6f, 0, 0);
        while (t < 1)
        {
            nameEntryBox.transform.GetChild(0).localPosition = Vector3.Lerp(startPos, endPos, t);
            t += Time.deltaTime * 5;
            yield return new WaitForEndOfFrame();
        }
        nameEntryBox.transform.GetChild(0).localPosition = endPos;
    }

    private void save()
    {
        // A blank or whitespace-only name does not save and leaves the box open.
        if (nameInput.text.Trim() == String.Empty)
        {
            return;
        }

        // Changing the name saves under a new timestamp and leaves the old file on disk. For a new
        // avatar, oldDisplayName is null, so any name counts as changed.
        if (oldDisplayName != nameInput.text)
        {
            filename = DateTimeHelper.getTimestamp().ToString();
        }
        
        // The PNG is written to disk first, then read back and embedded as base64, so the JSON
        // carries its own copy of the image.
        var filePath = captureImage();
        var bytes = File.ReadAllBytes(filePath);
        var imageB64 = Convert.ToBase64String(bytes);

        var avatarJsonDataCollection = new AvatarJsonDataCollection();
        var data = new List<AvatarJsonData>();
        // One entry is saved for each placed part.
        foreach (GameObject go in addedParts.Values)
        {
            var p = go.GetComponent<AvatarPartGameObject>();
            data.Add(p.part.ToJson());
        }

        avatarJsonDataCollection.avatarName = filename;
        avatarJsonDataCollection.displayName = nameInput.text;
        avatarJsonDataCollection.properties = avatarProperties.name;
        avatarJsonDataCollection.imageb64 = imageB64;
        avatarJsonDataCollection.data = data.ToArray();

        var json = JsonUtility.ToJson(avatarJsonDataCollection);

        // Writes to avatars/<filename>, the same path readFromFile and AvatarList read.
        writeToDisk(json);

        gotoSelection();
    }

    private string captureImage()
    {
        var bytes = avatarCaptureCamera.Capture();
        var imageDir = Path.Combine(Application.persistentDataPath, "avatars");
        imageDir = Path.Combine(imageDir, "images");
        // CreateDirectory also creates the missing avatars folder above it.
        if (!Directory.Exists(imageDir))
        {
            Directory.CreateDirectory(imageDir);
        }

        var filePath = Path.Combine(imageDir, filename + ".png");
        File.WriteAllBytes(filePath, bytes);
        return filePath;
    }

    private void writeToDisk(string data)
    {
        var avatarDir = Path.Combine(Application.persistentDataPath, "avatars");
        if (!Directory.Exists(avatarDir))
        {
            Directory.CreateDirectory(avatarDir);
        }

        string filePath = Path.Combine(avatarDir, filename);
        // Overwrites any existing file with the same name.
        File.WriteAllText(filePath, data);
    }

    private void load(string json)
    {
        if (json == null)
        {
            return;
        }
        
        var data = JsonUtility.FromJson<AvatarJsonDataCollection>(json);
        foreach (var jd in data.data)
        {
            var path = Path.Combine(
                gameAssetList.getPathForShapeAsset(jd.avatarPartName),
                jd.avatarPartName
            );
            // Cuts the path so it starts at "Data/", making it usable by Resources.Load. For
            // example, x/Resources/Data/Eyes/e1 becomes Data/Eyes/e1. A path without "Data/" makes
            // IndexOf return -1, and Substring throws.
            var resourcePath = path.Substring(path.IndexOf("Data/"));
            var ap = Resources.Load<AvatarPart>(resourcePath);
            
            var newPart = Instantiate(ap.prefab, avatarPosition);
            // Add throws if the file lists two parts of the same category.
            addedParts.Add(ap.category, newPart);

            var link = avatarShapePropertyLinks.Where(h => h.part == ap);
            if (link.Count() > 0)
            {
                avatarProperties = link.First().properties;
            }
            
            newPart.GetComponent<AvatarPartGameObject>().part = ap;
        }
        
        // Aligning after every part exists lets parts be stored in any order in the file.
        alignAllParts();

        oldDisplayName = data.displayName;
        
        StartCoroutine(dispatchOnPartChangedEvent());
    }

    private string readFromFile(string filename)
    {
        var avatarDir = Path.Combine(Application.persistentDataPath, "avatars");
        var filePath = Path.Combine(avatarDir, filename);
        if (!File.Exists(filePath))
        {
            // null signals a missing file, and load treats that as nothing to load.
            return null;
        }
        
        var data = File.ReadAllText(filePath);
        return data;
    }
}
