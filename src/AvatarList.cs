/*
 * Lists saved avatars as thumbnails, keeping the New button after them. Selecting an entry stores
 * its file name in the shared params object before loading the AvatarCreator scene; New stores
 * null. Deleting waits on a confirmation dialog, then removes the JSON file and its PNG. The back
 * button leaves the scene and destroys the shared params object.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AvatarList : MonoBehaviour
{
    public Transform avatars;
    
    public Button newButton;
    
    public PressButton prevButton;
    public PressButton nextButton;
    
    public Button backButton;
    
    public ScrollRect scrollView;
    
    public GameObject avatarThumbnailPrefab;

    public LoadingOverlay loadingOverlay;

    public GameObject deleteConfirmPrefab;

    private AvatarCreatorSharedParams sharedParams;

    private List<AvatarThumbnail> thumbnails;

    private void Start()
    {
        // Shared object that receives the selected avatar file name before the creator scene
        // loads.
        sharedParams = FindObjectOfType<AvatarCreatorSharedParams>();
        
        thumbnails = new List<AvatarThumbnail>();
        
        newButton.onClick.AddListener(onNewClick);
        backButton.onClick.AddListener(onBackClick);

        // Thumbnails load over several frames in a coroutine.
        StartCoroutine(loadAllAvatars());
    }

    private void OnDestroy()
    {
        // Thumbnail event listeners are removed here, along with the button listeners.
        newButton.onClick.RemoveAllListeners();
        backButton.onClick.RemoveAllListeners();
        foreach (var t in thumbnails)
        {
            t.onClick.RemoveAllListeners();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape loads the previous scene directly, without the loading overlay.
            SceneManager.LoadScene("PlayOrDesign");
            return;
        }
        
        if (prevButton.IsPressed)
        {
            scrollView.horizontalNormalizedPosition -= 2f * Time.deltaTime;
        }
        if (nextButton.IsPressed)
        {
            scrollView.horizontalNormalizedPosition += 2f * Time.deltaTime;
        }
    }

    private void onNewClick()
    {
        loadingOverlay.Show();
        // null marks that no existing avatar was chosen.
        sharedParams.selectedAvatarFilename = null;
        SceneManager.LoadSceneAsync("AvatarCreator");
    }
    
    private void onBackClick()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("PlayOrDesign");
        // Destroyed after the async load starts, so the next scene begins without the shared
        // object.
        Destroy(sharedParams.gameObject);
    }

    private IEnumerator loadAllAvatars()
    {
        yield return new WaitForEndOfFrame();
        var avatarDir = Path.Combine(Application.persistentDataPath, "avatars");
        if (!Directory.Exists(avatarDir))
        {
            // Without the folder there is nothing to list; execution still falls through and
            // scrolls to the end.
            yield return null;
        }
        else
        {
            // GetFiles returns files only, so the images subfolder is skipped and every top-level
            // file is read as avatar JSON.
            var files = Directory.GetFiles(avatarDir);
            foreach (var file in files)
            {
                var data = File.ReadAllText(file);
                var collection = JsonUtility.FromJson<AvatarJsonDataCollection>(data);
                
                var g = Instantiate(avatarThumbnailPrefab, avatars);
                // Keeps New as the last child, after each added thumbnail.
                newButton.transform.SetAsLastSibling();
                
                var at = g.GetComponent<AvatarThumbnail>();
                at.LoadImage(collection);
                thumbnails.Add(at);
                at.onClick.AddListener(onThumbClick);
                at.onDelete.AddListener(onThumbDeleteClick);
                // One thumbnail is built per frame.
                yield return new WaitForEndOfFrame();
            }
        }
        
        // Scrolls to the end, where the New button sits.
        scrollView.horizontalNormalizedPosition = 1f;
    }

    private void onThumbClick(AvatarThumbnail avatarThumbnail)
    {
        sharedParams.selectedAvatarFilename = avatarThumbnail.AvatarJsonDataCollection.avatarName;
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync("AvatarCreator");
    }

    private void onThumbDeleteClick(AvatarThumbnail avatarThumbnail)
    {
        StartCoroutine(deleteAvatar(avatarThumbnail));
    }

    private IEnumerator deleteAvatar(AvatarThumbnail avatarThumbnail)
    {
        var g = Instantiate(deleteConfirmPrefab);
        var deleteConfirm = g.GetComponent<DeleteConfirm>();
        // Polls each frame until the dialog's Delete or Cancel sets actionCompleted.
        while (!deleteConfirm.actionCompleted)
        {
            yield return new WaitForEndOfFrame();
        }

        if (deleteConfirm.accepted)
        {
            var avatarDir = Path.Combine(Application.persistentDataPath, "avatars");
            // Same paths AvatarCreator uses when saving: avatars/<name> and
            // avatars/images/<name>.png.
            var avatarPath = Path.Combine(avatarDir, avatarThumbnail.AvatarJsonDataCollection.avatarName);
            var imagePath = Path.Combine(avatarDir, "images");
            imagePath = Path.Combine(imagePath, avatarThumbnail.AvatarJsonDataCollection.avatarName + ".png");
            if (File.Exists(avatarPath))
            {
                File.Delete(avatarPath);
            }

            if (File.Exists(imagePath))
            {
                File.Delete(imagePath);
            }

            // Only the thumbnail object is destroyed; its entry stays in the thumbnails list.
            Destroy(avatarThumbnail.gameObject);
        }

        // The dialog is removed whether the user confirms or cancels.
        Destroy(g);
    }
}
