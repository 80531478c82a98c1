/*
 * Drives the level editor scene. Picking a background comes first: it clears the scene and unlocks
 * the toilet, ground, obstacle and turd buttons, and later objects are parented under that
 * background. Category popups attach onObjectSelected to the visible selection buttons each time
 * they open, and hideAllPopups detaches them. Every placed object is tracked in addedObjects and
 * the chosen avatars in addedTurds. Save, preview and send may first ask for a name in a dialog,
 * then write JSON to persistentDataPath/levels/<filename> plus a PNG capture before changing scene
 * or copying an encoded string to the clipboard. load rebuilds a level from that same JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start reads the LevelEditor with GetComponent on the same GameObject, and most methods use it
/// without a null check, so both components must share one object.
/// </summary>
public class LevelCreator : MonoBehaviour
{
	public GameAssetList gameAssetList;

	public GameObject AvatarThumbnailPrefab;

	public LoadingOverlay loadingOverlay;

	public Button backgroundButton;
	public Button toiletButton;
	public Button groundsButton;
	public Button obstacleButton;
	public Button turdButton;
	public Button saveButton;
	public Button previewButton;
	public Button exitButton;
	public Button sendButton;

	public Button panelToggleButton;
	public RectTransform panel;

	public Transform selectedTurdsContainer;

    public NameEntryDialog nameEntryDialog;

	[Header("Button Sections")]
	public GameObject backgrounds;

	public GameObject backgroundScrollview;
	public GameObject backgroundOverwriteWarning;
	public Button backgroundOverwriteConfirmButton;
	public GameObject toilets;
	public GameObject grounds;
	public GameObject obstacles;
	public GameObject turds;

	[Header("Level Editor Sections")]
	public Transform levelContainer;

	public GameObject toastMsg;

	public GameObject deleteConfirmDialogPrefab;

	private Transform currentBg;

	/// <summary>
	/// After a background is chosen this list holds only that background, because the background
	/// path clears everything else before adding itself. A count above 1 therefore means other
	/// objects have been placed.
	/// </summary>
	private List<AddedLevelObject> addedObjects;
	/// <summary>
	/// Avatars in the order they were added. AddTurd caps this at 6 entries, and the same avatar
	/// may appear more than once because preview and export pad the list with copies of the last
	/// entry.
	/// </summary>
	private List<AvatarJsonDataCollection> addedTurds;

	private LevelEditor editor;

	/// <summary>
	/// Serves both as the level data file name, which has no extension, and as the image name with
	/// ".png". It is set by LoadLevelFromFile, CreateNewLevel, or askForLevelName when the name
	/// changes.
	/// </summary>
	private string filename;

	LevelCaptureCam levelCaptureCam;

	bool savingForPreview;

	/// <summary>
	/// Set once a file has been loaded. Preview and export then skip the name dialog, but save
	/// still shows it.
	/// </summary>
	bool isLoadedLevel;
	/// <summary>
	/// Holds the display name from the loaded file or the last dialog entry. It is the dialog's
	/// placeholder and is written out as displayName.
	/// </summary>
	string oldDisplayName;

	LevelCreatorSharedParams levelCreatorSharedParams;
	LevelObjectButtonToggleWRTBg[] levelObjectButtonswrtbg;
	void Start()
    {
		// Copy the old turds to persistent storage if not present
		addOldTurdsIfNotPresent();

		levelCaptureCam = FindObjectOfType<LevelCaptureCam>();
		levelCreatorSharedParams = FindObjectOfType<LevelCreatorSharedParams>();
		editor = GetComponent<LevelEditor>();
		addedObjects = new List<AddedLevelObject>();
		addedTurds = new List<AvatarJsonDataCollection>();

		levelObjectButtonswrtbg = GetComponentsInChildren<LevelObjectButtonToggleWRTBg>(true);

		// Categories other than background stay locked until a background exists, because
		// non-background objects are instantiated under the background's gameplayObjectsParent.
		toiletButton.interactable = false;
		groundsButton.interactable = false;
		obstacleButton.interactable = false;
		turdButton.interactable = false;

		isLoadedLevel = false;
		savingForPreview = false;

		panelToggleButton.onClick.AddListener(togglePanel);
		backgroundButton.onClick.AddListener(showBackgrounds);
		toiletButton.onClick.AddListener(showToilets);
		groundsButton.onClick.AddListener(showGrounds);
		obstacleButton.onClick.AddListener(showObstacles);
		turdButton.onClick.AddListener(showTurds);

		hideAllPopups();

		saveButton.onClick.AddListener(saveLevel);
		previewButton.onClick.AddListener(startPreview);
		exitButton.onClick.AddListener(exitToAvatarAndLevelList);
		sendButton.onClick.AddListener(sendLevel);

		// Hide the vertical scrollbars of the list scroll views
		var scrollRects = backgrounds.transform.parent.GetComponentsInChildren<ScrollRect>(true);
		foreach(var scrollRect in scrollRects)
        {
			// The ScrollRect's reference is dropped before the scrollbar is deactivated, so the
			// ScrollRect no longer drives or re-shows it.
			var scrollbar = scrollRect.verticalScrollbar.gameObject;
			scrollRect.verticalScrollbar = null;
			scrollbar.SetActive(false);
        }

		editor.objectRemoved.AddListener(onObjectRemoved);
	}

	/// <summary>
	/// Escape leaves for the list scene at once, without the loading overlay and without saving.
	/// </summary>
	void Update()
    {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.LoadScene("AvatarsAndLevelsList");
		}
	}

	/// <summary>
	/// Copies the four bundled turds (JSON data and PNG images) into
	/// persistentDataPath/oldTurdData. The only check is whether that directory exists, so if it
	/// exists with files missing, nothing is copied.
	/// </summary>
	void addOldTurdsIfNotPresent()
    {
		var oldTurdDataPath = Path.Combine(Application.persistentDataPath, "oldTurdData");
        if(!Directory.Exists(oldTurdDataPath))
        {
			Directory.CreateDirectory(oldTurdDataPath);
			Directory.CreateDirectory(Path.Combine(oldTurdDataPath, "data"));
			Directory.CreateDirectory(Path.Combine(oldTurdDataPath, "images"));
			var turds = new[] { "normal", "dropper", "splitter", "speeder" };
			foreach(var turd in turds)
            {
				TextAsset data = Resources.Load("OldTurdData/data/" + turd) as TextAsset;
				string dataFilePath = Path.Combine(oldTurdDataPath, "data/" + turd + ".json");
				File.WriteAllBytes(dataFilePath, data.bytes);
				Texture2D imageTexture = Resources.Load("OldTurdData/images/" + turd) as Texture2D;
				string imageFilePath = Path.Combine(oldTurdDataPath, "images/" + turd + ".png");
				File.WriteAllBytes(imageFilePath, imageTexture.EncodeToPNG());
			}
		}
    }

	/// <summary>
	/// Lowercase, so Unity does not call it as the Start message. Only CreateNewLevel calls it, to
	/// show a hint when no background is set yet.
	/// </summary>
	void start()
	{
		if (currentBg == null)
		{
			toastMsg.SendMessage("Show", "Start by selecting a background");
		}
	}

	void OnDestroy()
	{
		editor.objectRemoved.RemoveAllListeners();
		panelToggleButton.onClick.RemoveListener(togglePanel);
		backgroundButton.onClick.RemoveListener(showBackgrounds);
		toiletButton.onClick.RemoveListener(showToilets);
		groundsButton.onClick.RemoveListener(showGrounds);
		obstacleButton.onClick.RemoveListener(showObstacles);
		turdButton.onClick.RemoveListener(showTurds);

		saveButton.onClick.RemoveListener(saveLevel);
		previewButton.onClick.RemoveListener(startPreview);
		exitButton.onClick.RemoveListener(exitToAvatarAndLevelList);
	}

	/// <summary>
	/// The name is resolved against persistentDataPath/levels. If the file is missing, readFromFile
	/// returns null and load does nothing, which leaves an empty editor that will still save under
	/// this name.
	/// </summary>
	public void LoadLevelFromFile(string filename)
	{
		this.filename = filename;
		load(readFromFile(filename));
	}

	public void CreateNewLevel()
    {
		filename = DateTimeHelper.getTimestamp().ToString();
		start();
	}

	void exitToAvatarAndLevelList()
	{
		loadingOverlay.Show();
		SceneManager.LoadSceneAsync("AvatarsAndLevelsList");
	}

	/// <summary>
	/// x == -10 is the open position. Any other x, including a position partway through a tween,
	/// targets the open position. Closing uses -width + 5, so a panel 300 wide goes to x = -295.
	/// </summary>
	private void togglePanel()
	{
		Vector2 to = Vector2.zero;
		if (Mathf.Approximately(panel.anchoredPosition.x, -10))
		{
			to = new Vector2(-panel.sizeDelta.x + 5, 0);
		}
		else
		{
			to = new Vector2(-10, 0);
		}

		StartCoroutine(tweenPanel(to));
	}

	/// <summary>
	/// amt rises by 5 * deltaTime each frame, so the slide takes about 0.2 s. The last assignment
	/// snaps to the exact target because the lerp stops with amt below 1.
	/// </summary>
	private IEnumerator tweenPanel(Vector2 to)
	{
		float amt = 0f;
		Vector2 startPos = panel.anchoredPosition;

		while (amt < 1f)
		{
			panel.anchoredPosition = Vector2.Lerp(startPos, to, amt);
			amt += 5 * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		panel.anchoredPosition = to;
	}

	private void showBackgrounds()
	{
		hideAllPopups();
		backgrounds.SetActive(true);

		// With a background and other objects present, a warning replaces the list first, since
		// choosing a new background destroys every placed object.
		if (currentBg != null && addedObjects.Count() > 1)
		{
			backgroundOverwriteConfirmButton.onClick.AddListener(hideBackgroundOverwriteWarning);
			backgroundScrollview.SetActive(false);
			backgroundOverwriteWarning.SetActive(true);
		}
		else
		{
			// These two coroutines wait a frame before acting, so the list has been activated and
			// laid out by the time they run.
			StartCoroutine(resetScrollPos(backgrounds.GetComponentInChildren<ScrollRect>()));
			StartCoroutine(addListenersForListButtons());
		}

		editor.CameraMovementDisabled = true;
	}

	/// <summary>
	/// Runs when the overwrite warning is confirmed. It removes its own listener so repeated
	/// openings do not stack it, then shows the background list as showBackgrounds would have.
	/// </summary>
	private void hideBackgroundOverwriteWarning()
	{
		backgroundOverwriteConfirmButton.onClick.RemoveListener(hideBackgroundOverwriteWarning);
		backgroundScrollview.SetActive(true);
		backgroundOverwriteWarning.SetActive(false);

		StartCoroutine(resetScrollPos(backgrounds.GetComponentInChildren<ScrollRect>()));
		StartCoroutine(addListenersForListButtons());
	}
	
	/// <summary>
	/// Waits a frame so the newly shown content has its layout before the view is moved to the top
	/// (1 is the top).
	/// </summary>
	private IEnumerator resetScrollPos(ScrollRect s)
	{
		yield return new WaitForEndOfFrame();
		s.verticalNormalizedPosition = 1;
	}

	private void showToilets()
	{
		hideAllPopups();
		toilets.SetActive(true);
		StartCoroutine(resetScrollPos(toilets.GetComponentInChildren<ScrollRect>()));
		StartCoroutine(addListenersForListButtons());
		editor.CameraMovementDisabled = true;
	}

	private void showGrounds()
	{
		hideAllPopups();
		grounds.SetActive(true);
		StartCoroutine(resetScrollPos(grounds.GetComponentInChildren<ScrollRect>()));
		StartCoroutine(addListenersForListButtons());
		editor.CameraMovementDisabled = true;
		toastMsg.SendMessage("Show", "Toilets can be positioned on top of props");
	}

	private void showObstacles()
	{
		hideAllPopups();
		obstacles.SetActive(true);
		StartCoroutine(resetScrollPos(obstacles.GetComponentInChildren<ScrollRect>()));
		StartCoroutine(addListenersForListButtons());
		editor.CameraMovementDisabled = true;
	}

	private void showTurds()
	{
		hideAllPopups();
		turds.SetActive(true);
		StartCoroutine(addListenersForListButtons());
		editor.CameraMovementDisabled = true;
	}

	/// <summary>
	/// The first wait lets the buttons initialise. Buttons are then shown only if their list
	/// includes the current background's LevelObject. After a second wait, FindObjectsOfType
	/// returns only active objects, so hidden buttons get no listener.
	/// </summary>
	private IEnumerator addListenersForListButtons()
	{
		// Wait till the buttons are initialized and start() is called
		yield return new WaitForEndOfFrame();

		if (currentBg)
		{
			var lo = currentBg.GetComponent<BgProperties>().levelObject;
			foreach (var lowbg in levelObjectButtonswrtbg)
			{
				if (lowbg.showForBackgroundObjects.Contains(lo))
				{
					lowbg.gameObject.SetActive(true);
				}
				else
				{
					lowbg.gameObject.SetActive(false);
				}
			}
		}

		yield return new WaitForEndOfFrame();
		var buttons = FindObjectsOfType<LevelObjectSelectionButton>();
		foreach (var button in buttons)
		{
			button.onClick.AddListener(onObjectSelected);
		}
	}

	private void clearListenersForListButtons()
	{
		var buttons = FindObjectsOfType<LevelObjectSelectionButton>();
		foreach (var button in buttons)
		{
			button.onClick.RemoveListener(onObjectSelected);
		}
	}

	/// <summary>
	/// Invalid objects are removed first so they are not counted. A count above 2 means three
	/// toilets already exist, so a fourth toilet is refused. Backgrounds load asynchronously behind
	/// the overlay and everything else loads synchronously.
	/// </summary>
	private void onObjectSelected(LevelObject lo)
	{
		cleanUpLevel();

		int numAddedToilets = FindObjectsOfType<EditorLevelObject>().Where(e => e.isToilet).Count();

		if (numAddedToilets > 2 && lo.category == LevelObjectCategory.TOILET)
		{
			toastMsg.SendMessage("Show", "Toilet limit is 3");
			return;
		}

		if (lo.category == LevelObjectCategory.BACKGROUND)
		{
			StartCoroutine(addLevelObjectAsync(lo));
		} else
		{
			addLevelObjectSync(lo);
		}
	}

	/// <summary>
	/// When removeOthersInSameCategory is set, objects of that category are destroyed at once,
	/// before the new prefab loads. For a background, clearAddedObjects must run before the Add
	/// below so the new background survives as the only entry. load passes autoCorrect false and
	/// then applies the stored position itself.
	/// </summary>
	private AddedLevelObject addLevelObjectSync(LevelObject lo, bool autoCorrect = true)
	{
		ClosePopups();

		if (lo.removeOthersInSameCategory)
		{
			var objectsToRemove = addedObjects.Where(alo => alo.levelObject.category == lo.category).ToList();
			foreach (var o in objectsToRemove)
			{
				Destroy(o.gameObject);
				addedObjects.Remove(o);
			}

			// Avoid loading other heavy assets like this
			Resources.UnloadUnusedAssets();
		}

		GameObject gobj;
		var resource = AssetPath.LoadResource<GameObject>(lo.prefab);
		if (lo.category == LevelObjectCategory.BACKGROUND)
		{
			gobj = Instantiate(resource, levelContainer);
			currentBg = gobj.transform;
			editor.BgProperties = currentBg.GetComponent<BgProperties>();
			editor.BgProperties.levelObject = lo;
			toiletButton.interactable = true;
			groundsButton.interactable = true;
			obstacleButton.interactable = true;
			turdButton.interactable = true;

			clearAddedObjects();
		}
		else
        {
			gobj = Instantiate(resource, editor.BgProperties.gameplayObjectsParent);
			editor.PlaceObjectForEditing(gobj, autoCorrect);
		}

		var alo = new AddedLevelObject();
		alo.levelObject = lo;
		alo.gameObject = gobj;
		addedObjects.Add(alo);
		return alo;
	}

	/// <summary>
	/// Unlike the sync path, the replaced objects stay in the scene until the new prefab is loaded
	/// and instantiated, and are destroyed only after the callback. This means the scene is never
	/// left empty while the overlay is shown.
	/// </summary>
	private IEnumerator addLevelObjectAsync(LevelObject lo, bool autoCorrect = true, System.Action<AddedLevelObject> callback = null)
    {
		var toDelete = new List<GameObject>();
		ClosePopups();

		if (lo.removeOthersInSameCategory)
		{
			var objectsToRemove = addedObjects.Where(alo => alo.levelObject.category == lo.category).ToList();
			foreach (var o in objectsToRemove)
			{
				toDelete.Add(o.gameObject);
				addedObjects.Remove(o);
			}
		}
		
		var request = AssetPath.LoadResourceAsync<GameObject>(lo.prefab);
		
		loadingOverlay.Show();
		while (!request.isDone)
        {
			yield return new WaitForEndOfFrame();
		}
		loadingOverlay.Hide();
		var resource = request.asset as GameObject;

		GameObject gobj;
		if (lo.category == LevelObjectCategory.BACKGROUND)
		{
			gobj = Instantiate(resource, levelContainer);
			currentBg = gobj.transform;
			editor.BgProperties = currentBg.GetComponent<BgProperties>();
			editor.BgProperties.levelObject = lo;
			toiletButton.interactable = true;
			groundsButton.interactable = true;
			obstacleButton.interactable = true;
			turdButton.interactable = true;

			clearAddedObjects();
		}
		else
		{
			gobj = Instantiate(resource, editor.BgProperties.gameplayObjectsParent);
			editor.PlaceObjectForEditing(gobj, autoCorrect);
		}

		var alo = new AddedLevelObject();
		alo.levelObject = lo;
		alo.gameObject = gobj;
		addedObjects.Add(alo);

		callback?.Invoke(alo);

		foreach (var d in toDelete)
        {
			Destroy(d);
        }
		Resources.UnloadUnusedAssets();
		yield return null;
	}

	private void clearAddedObjects()
	{
		foreach (var o in addedObjects)
		{
			Destroy(o.gameObject);
		}
		addedObjects.Clear();
	}

	/// <summary>
	/// Single requires exactly one entry for g and throws otherwise. The object is removed from the
	/// list and destroyed, and editing is stopped.
	/// </summary>
	private void onObjectRemoved(GameObject g)
	{
		addedObjects.Remove(addedObjects.Single(alo => alo.gameObject == g));
		Destroy(g);
		editor.StopEditing();
	}

	public void AddTurd(AvatarJsonDataCollection avatarData)
	{
		// A count above 5 means six are present, so a seventh is refused.
		if(addedTurds.Count() > 5)
        {
			toastMsg.SendMessage("Show", "Turd limit is 6");
			return;
		}

		addedTurds.Add(avatarData);
		ClosePopups();

		var newTurd = Instantiate(AvatarThumbnailPrefab, selectedTurdsContainer);
		StartCoroutine(addTurdListeners(newTurd));
		newTurd.GetComponent<AvatarThumbnail>().LoadImage(avatarData);
	}

	/// <summary>
	/// The close listener is attached a frame later, once the thumbnail's components have
	/// initialised.
	/// </summary>
	private IEnumerator addTurdListeners(GameObject g)
    {
		// Wait till the buttons are initialized and start() is called
		yield return new WaitForEndOfFrame();
		g.GetComponent<SelectedAvatarThumbnail>().onCloseClick.AddListener(removeTurd);
	}

	private void removeTurd(SelectedAvatarThumbnail thumbnail)
	{
		StartCoroutine(showRemoveTurdConfirmDialog(thumbnail));
	}

	/// <summary>
	/// Waits for the dialog's answer. On accept, it removes the first entry whose avatarName
	/// matches, so with duplicates only one copy goes. The dialog object is destroyed in either
	/// case.
	/// </summary>
	private IEnumerator showRemoveTurdConfirmDialog(SelectedAvatarThumbnail thumbnail)
    {
		var g = Instantiate(deleteConfirmDialogPrefab);
		var dialog = g.GetComponent<DeleteConfirm>();
		dialog.Show();

		while(!dialog.actionCompleted)
        {
			yield return new WaitForEndOfFrame();
		}

		if (dialog.accepted)
		{
			var matchData = addedTurds.Find(i => i.avatarName == thumbnail.GetComponent<AvatarThumbnail>().AvatarJsonDataCollection.avatarName);
			addedTurds.Remove(matchData);
			Destroy(thumbnail.gameObject);
		}
		Destroy(g);
	}

	public void ClosePopups()
	{
		var buttons = FindObjectsOfType<LevelObjectCategoryButton>();
		foreach (var button in buttons)
		{
			button.Selected = false;
		}
		hideAllPopups();
	}

	/// <summary>
	/// Also clears selection-button listeners and the warning listener, which lets the show methods
	/// add them again without duplicates. It re-enables the camera movement that the show methods
	/// disabled.
	/// </summary>
	private void hideAllPopups()
	{
		clearListenersForListButtons();
		backgroundOverwriteConfirmButton.onClick.RemoveListener(hideBackgroundOverwriteWarning);
		backgrounds.SetActive(false);
		toilets.SetActive(false);
		grounds.SetActive(false);
		obstacles.SetActive(false);
		turds.SetActive(false);

		editor.CameraMovementDisabled = false;
	}

	/// <summary>
	/// Writes to levels/images/&lt;filename&gt;.png and overwrites any existing image with that
	/// name.
	/// </summary>
	private string captureImage()
	{
		byte[] data = levelCaptureCam.Capture();

		string imagePath = Path.Combine(Application.persistentDataPath, "levels");
		imagePath = Path.Combine(imagePath, "images");
		if (!Directory.Exists(imagePath))
		{
			Directory.CreateDirectory(imagePath);
		}
		string filepath = Path.Combine(imagePath, this.filename + ".png");
		File.WriteAllBytes(filepath, data);

		return filepath;
	}

	private void writeToFile(string data)
	{
		string levelDataPath = Path.Combine(Application.persistentDataPath, "levels");
		if (!Directory.Exists(levelDataPath))
		{
			Directory.CreateDirectory(levelDataPath);
		}
		string filepath = Path.Combine(levelDataPath, filename);
		File.WriteAllText(filepath, data);
	}

	/// <summary>
	/// Objects are rebuilt in file order. Saved lists start with the background, which lets later
	/// objects find gameplayObjectsParent and stops the background's clearAddedObjects from wiping
	/// them. The resource path is cut from "Data/" onward, for example
	/// "Assets/Resources/Data/Props" with "Rock" gives "Data/Props/Rock", so the asset path must
	/// contain "Data/".
	/// </summary>
	private void load(string json)
	{
		if (json == null)
		{
			return;
		}

		AddedLevelObjectDataCollection alodc = JsonUtility.FromJson<AddedLevelObjectDataCollection>(json);
		foreach (AddedLevelObject alo in alodc.addedLevelObjects)
		{
			var rootFolder = gameAssetList.getPathForLevelObject(alo.levelObjectJson.levelObjectName);
			var fullpath = Path.Combine(rootFolder, alo.levelObjectJson.levelObjectName);
			var resourcePath = fullpath.Substring(fullpath.IndexOf("Data/"));
			var levelObject = Resources.Load<LevelObject>(resourcePath);
			var loadedObject = addLevelObjectSync(levelObject, false);
			loadedObject.gameObject.transform.localPosition = alo.position;

			if(loadedObject.gameObject.GetComponent<EditorLevelObject>())
            {
				// Stability check again
				loadedObject.gameObject.GetComponent<EditorLevelObject>().CheckIfOnTop();
				// Records the world position after CheckIfOnTop runs as the stable position for
				// this object.
				loadedObject.gameObject.GetComponent<EditorLevelObject>().OldStablePosition = loadedObject.gameObject.transform.position;
			}
		}

		oldDisplayName = alodc.displayName;

		// Saved turds go through AddTurd, so the six-entry limit and thumbnail creation apply to
		// them too.
		foreach (AvatarJsonDataCollection turd in alodc.selectedTurds)
		{
			AddTurd(turd);
		}

		isLoadedLevel = true;

		StartCoroutine(waitAndStopEdit());
	}

	/// <summary>
	/// Calls StopEditing one frame after load, once the coroutines started during load have had a
	/// frame to run.
	/// </summary>
	IEnumerator waitAndStopEdit()
    {
		yield return new WaitForEndOfFrame();
		editor.StopEditing();
	}

	private string readFromFile(string filename)
	{
		string levelDataPath = Path.Combine(Application.persistentDataPath, "levels");
		string filepath = Path.Combine(levelDataPath, filename);
		if (!File.Exists(filepath))
		{
			return null;
		}
		string data = File.ReadAllText(filepath);
		return data;
	}

	/// <summary>
	/// Requires at least one turd and at least one object tagged "EditorObjectToilet". The toilet
	/// limit instead counts the isToilet flag. When showMessage is false it only returns the
	/// result, which serialization uses for canPlayLevel.
	/// </summary>
	private bool canPreviewLevel(bool showMessage = true)
	{
		if (addedTurds.Count() == 0)
		{
			if (showMessage)
			{
				toastMsg.SendMessage("Show", "Add some turds to the level");
			}
			return false;
		}

		var toilets = FindObjectsOfType<EditorLevelObject>().Where(e => e.CompareTag("EditorObjectToilet")).ToArray();

		if (toilets.Count() == 0)
		{
			if (showMessage)
			{
				toastMsg.SendMessage("Show", "Add atleast one toilet to play");
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Starts one slide coroutine each time the keyboard's visibility changes, and none on frames
	/// where it stays the same.
	/// </summary>
	private IEnumerator checkKeyboardVisibility()
    {
		bool visible = false;
		// This loop never ends by itself; askForLevelName stops it when the dialog closes.
		while(true)
        {
			if(TouchScreenKeyboard.visible != visible)
            {
				visible = TouchScreenKeyboard.visible;

				if(visible)
                {
					StartCoroutine(keyboardVisible());
                } else
                {
					StartCoroutine(keyboardHidden());
				}
            }
			yield return new WaitForEndOfFrame();
        }
	}

	/// <summary>
	/// Raises the dialog's first child to y = 466 over about 0.2 s, the same rate as the panel
	/// tween. keyboardHidden reverses this to y = 0.
	/// </summary>
	private IEnumerator keyboardVisible()
    {
		float t = 0f;
		Vector3 startPos = nameEntryDialog.transform.GetChild(0).localPosition;
		Vector3 endPos = new Vector3(7.6f, 466f, 0);
		while (t < 1f)
        {
			nameEntryDialog.transform.GetChild(0).localPosition = Vector3.Lerp(startPos, endPos, t);
			t += Time.deltaTime * 5f;
			yield return new WaitForEndOfFrame();
		}
		nameEntryDialog.transform.GetChild(0).localPosition = endPos;
	}

	private IEnumerator keyboardHidden()
	{
		float t = 0f;
		Vector3 startPos = nameEntryDialog.transform.GetChild(0).localPosition;
		Vector3 endPos = new Vector3(7.6f, 0, 0);
		while (t < 1f)
		{
			nameEntryDialog.transform.GetChild(0).localPosition = Vector3.Lerp(startPos, endPos, t);
			t += Time.deltaTime * 5f;
			yield return new WaitForEndOfFrame();
		}
		nameEntryDialog.transform.GetChild(0).localPosition = endPos;
	}

	/// <summary>
	/// Invalid objects are collected first and removed afterwards, because onObjectRemoved modifies
	/// addedObjects, and doing that inside the foreach would throw. Objects without
	/// EditorLevelObject are not checked.
	/// </summary>
	private void cleanUpLevel()
    {
		List<GameObject> toRemove = new List<GameObject>();

		foreach(AddedLevelObject alo in addedObjects)
        {
			if (alo.gameObject.GetComponent<EditorLevelObject>())
            {
				var eo = alo.gameObject.GetComponent<EditorLevelObject>();
				if(!eo.Validate())
                {
					toRemove.Add(eo.gameObject);
                }
            }
        }

		foreach(var r in toRemove)
        {
			onObjectRemoved(r);
        }
		toRemove.Clear();
    }

	/// <summary>
	/// previousSceneName tells the list scene that it was reached from the editor.
	/// </summary>
	private void gotoSelection()
    {
		loadingOverlay.Show();
		levelCreatorSharedParams.previousSceneName = "LevelCreator";
		SceneManager.LoadSceneAsync("AvatarsAndLevelsList");
	}

	private void gotoPreview()
    {
		loadingOverlay.Show();
		levelCreatorSharedParams.selectedLevelFilename = filename;
		// Toggle the flag - for checking whether to load from level data passed from levelcreator
		levelCreatorSharedParams.isLoadingFromFilename = true;
		levelCreatorSharedParams.previousSceneName = "LevelCreator";
		SceneManager.LoadSceneAsync("LevelPreview");
	}

	/// <summary>
	/// Exports the level as encoded text to the clipboard
	/// </summary>
	private void sendLevel()
    {
		cleanUpLevel();
		// Ask user to enter name or load automatically saved name
		StartCoroutine(doExportLevel(oldDisplayName));
	}

	/// <summary>
	/// Saving needs at least one object but not turds or toilets. Whether the level is playable is
	/// stored as canPlayLevel.
	/// </summary>
	private void saveLevel()
	{
		if (addedObjects.Count() == 0)
		{
			toastMsg.SendMessage("Show", "Add some items to save your level");
			return;
		}

		cleanUpLevel();
		// Ask user to enter name or load automatically saved name
		StartCoroutine(doSaveLevel(oldDisplayName));
	}

	private void startPreview()
	{
		if (addedObjects.Count() == 0)
		{
			toastMsg.SendMessage("Show", "Add some items to save your level");
			return;
		}

		cleanUpLevel();
        StartCoroutine(doPreviewLevel(oldDisplayName));
	}

	/// <summary>
	/// Data is written and the scene changed only if the dialog was accepted.
	/// </summary>
	IEnumerator doSaveLevel(string placeholderLevelName)
    {
		yield return StartCoroutine(askForLevelName(placeholderLevelName));

		if(nameEntryDialog.accepted)
        {
			yield return StartCoroutine(prepareDataAndWrite());
			gotoSelection();
		}
	}

	/// <summary>
	/// Padding repeats the last turd until there are six: A, B becomes A, B, B, B, B, B. The
	/// padding stays in addedTurds and is written to the file, so canPlayLevel is true when a
	/// toilet exists.
	/// </summary>
	IEnumerator doPreviewLevel(string placeholderLevelName)
	{
		if(!isLoadedLevel)
        {
			yield return StartCoroutine(askForLevelName(placeholderLevelName));
			
			// Return if not accepted
			if (!nameEntryDialog.accepted)
			{
				yield break;
			}
		}

		if (canPreviewLevel())
		{
			while (addedTurds.Count() < 6)
			{
				AddTurd(addedTurds.Last());
			}

			yield return StartCoroutine(prepareDataAndWrite());
			gotoPreview();
		}
	}

	/// <summary>
	/// Follows the same steps as preview but ends with export instead of a scene change. The level
	/// is written twice, once without and once with the image capture.
	/// </summary>
	IEnumerator doExportLevel(string placeholderLevelName)
	{
		if (!isLoadedLevel)
		{
			yield return StartCoroutine(askForLevelName(placeholderLevelName));

			// Return if not accepted
			if (!nameEntryDialog.accepted)
			{
				yield break;
			}
		}

		if (canPreviewLevel())
		{
			while (addedTurds.Count() < 6)
			{
				AddTurd(addedTurds.Last());
			}

			yield return StartCoroutine(prepareDataAndWrite());
			export();
		}
	}

	/// <summary>
	/// Record what needs to be exported to game via data
	/// </summary>
	void export()
    {
		var alodc = new AddedLevelObjectDataCollection();
		addedObjects.ForEach(alo => {
			alo.position = alo.gameObject.transform.localPosition;
			alo.levelObjectJson = alo.levelObject.ToJson();
		});
		alodc.addedLevelObjects = addedObjects;
		alodc.levelName = filename;
		alodc.displayName = oldDisplayName;
		alodc.canPlayLevel = canPreviewLevel(false) && addedTurds.Count() == 6;
		alodc.selectedTurds = addedTurds;
		string data = JsonUtility.ToJson(alodc);
		// For testing purpose always write to file
		writeToFile(data);
		byte[] plainTextBytes = Encoding.UTF8.GetBytes(data);
		string b64 = System.Convert.ToBase64String(plainTextBytes);
		b64 = "##ATLEVELSTART##" + b64 + "##ATLEVELEND##";
		Debug.Log(b64);
		GUIUtility.systemCopyBuffer = b64;
	}

	/// <summary>
	/// The keyboard watcher runs only while the dialog is open. A changed name gets a new timestamp
	/// filename, so the level is written as a new file and the old one stays. The display name is
	/// taken from the input even when the dialog was not accepted.
	/// </summary>
	IEnumerator askForLevelName(string placeholderLevelName)
	{
		// Showing the dialog
		nameEntryDialog.Show(placeholderLevelName);

		// Checking whether keyboard is visible
		// Can use this to shift the position of the dialog ui
		Coroutine keyboardCheck = StartCoroutine(checkKeyboardVisibility());

		while(!nameEntryDialog.closed)
        {
			yield return new WaitForEndOfFrame();
		}
		StopCoroutine(keyboardCheck);

		if (nameEntryDialog.nameChanged)
		{
			filename = DateTimeHelper.getTimestamp().ToString();
		}

		oldDisplayName = nameEntryDialog.inputText.text;
	}

	/// <summary>
	/// The image is captured first. Each entry's position and levelObjectJson are refreshed from
	/// the live objects because those fields are what gets serialised. canPlayLevel needs a toilet,
	/// at least one turd and exactly six turds.
	/// </summary>
	IEnumerator prepareDataAndWrite()
    {
		captureImage();
		var alodc = new AddedLevelObjectDataCollection();
		addedObjects.ForEach(alo => {
			alo.position = alo.gameObject.transform.localPosition;
			alo.levelObjectJson = alo.levelObject.ToJson();
		});
		alodc.addedLevelObjects = addedObjects;
		alodc.levelName = filename;
		alodc.displayName = oldDisplayName;
		alodc.canPlayLevel = canPreviewLevel(false) && addedTurds.Count() == 6; 
		alodc.selectedTurds = addedTurds;
		string data = JsonUtility.ToJson(alodc);
		writeToFile(data);
		yield return null;
	}
}
