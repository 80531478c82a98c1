using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds a made level for play from its saved data: the level objects' play prefabs and the turds
/// made from their avatars, then starts the LevelGameplayManager.
/// </summary>
public class LevelPreview : MonoBehaviour
{
    public LoadingOverlay loadingOverlay;
    public GameAssetList gameAssetList;
    public Button backButton;
    public Transform levelContainer;

    void Start()
    {
        backButton.onClick.AddListener(goBack);
    }

    void OnDestroy()
    {
        backButton.onClick.RemoveListener(goBack);
    }

    /// <summary>
    /// Back to the scene the play was started from.
    /// </summary>
    void goBack()
    {
        loadingOverlay.Show();
        SceneManager.LoadSceneAsync(FindObjectOfType<LevelCreatorSharedParams>().previousSceneName);
    }

    public void LoadLevelFromFile(string filename)
    {
        string path = Path.Combine(Path.Combine(Application.persistentDataPath, "levels"), filename);
        LoadLevelFromData(File.ReadAllText(path));
    }

    public void LoadLevelFromData(string levelData)
    {
        AddedLevelObjectDataCollection collection = JsonUtility.FromJson<AddedLevelObjectDataCollection>(levelData);

        // The background comes first, since the other objects are placed inside it.
        BgProperties bg = null;
        foreach (AddedLevelObject alo in collection.addedLevelObjects.OrderBy(a => a.levelObjectJson.category == LevelObjectCategory.BACKGROUND ? 0 : 1))
        {
            LevelObject lo = load<LevelObject>(gameAssetList.getPathForLevelObject(alo.levelObjectJson.levelObjectName), alo.levelObjectJson.levelObjectName);
            GameObject prefab = AssetPath.LoadResource<GameObject>(lo.playPrefab);
            GameObject g;
            if (lo.category == LevelObjectCategory.BACKGROUND)
            {
                g = Instantiate(prefab, levelContainer);
                bg = g.GetComponent<BgProperties>();
                bg.levelObject = lo;
            }
            else
            {
                g = Instantiate(prefab, bg.gameplayObjectsParent);
            }
            g.transform.localPosition = alo.position;
        }

        LevelGameplayManager manager = FindObjectOfType<LevelGameplayManager>();
        ProjectileBaseUI baseUI = FindObjectOfType<ProjectileBaseUI>();
        for (int i = 0; i < collection.selectedTurds.Count; i++)
        {
            PlayableTurd turd = buildTurd(collection.selectedTurds[i], manager.tempTurdPrefab);
            turd.positionIndex = i;
            turd.startPosition = baseUI.slots[i];
            turd.SetAtStartPos();
        }

        manager.Init();
    }

    /// <summary>
    /// A turd from the prefab, with the avatar's parts placed as the avatar creator places them and
    /// the avatar's properties.
    /// </summary>
    PlayableTurd buildTurd(AvatarJsonDataCollection avatar, GameObject turdPrefab)
    {
        GameObject turd = Instantiate(turdPrefab);
        GameObject shape = null, eyes = null;
        foreach (AvatarJsonData jd in avatar.data.OrderBy(d => d.category))
        {
            AvatarPart part = load<AvatarPart>(gameAssetList.getPathForShapeAsset(jd.avatarPartName), jd.avatarPartName);
            GameObject g = Instantiate(part.prefab, turd.transform);
            g.GetComponent<AvatarPartGameObject>().part = part;
            Vector3 position = Vector3.zero;
            GameObject holder = part.category == AvatarPartCategory.GLASSES ? eyes : shape;
            if (part.category != AvatarPartCategory.SHAPE && holder != null)
            {
                position = holder.GetComponent<AvatarPartGameObject>().part.namedPositions
                    .Where(p => p.name == part.category).First().position + holder.transform.localPosition;
            }
            g.transform.localPosition = position + part.offset;
            g.transform.localScale = part.scale;
            g.GetComponent<SpriteRenderer>().sortingOrder = part.orderInLayer;
            if (part.category == AvatarPartCategory.SHAPE) shape = g;
            if (part.category == AvatarPartCategory.EYES) eyes = g;
        }
        PlayableTurd playable = turd.GetComponent<PlayableTurd>();
        playable.properties = load<AvatarProperties>(gameAssetList.getPathForProperties(avatar.properties), avatar.properties);
        return playable;
    }

    /// <summary>
    /// Resources paths start at "Data/", so the folder's path is cut there.
    /// </summary>
    T load<T>(string folder, string name) where T : Object
    {
        string path = Path.Combine(folder, name);
        return Resources.Load<T>(path.Substring(path.IndexOf("Data/")));
    }
}
