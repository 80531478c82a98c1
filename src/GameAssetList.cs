/*
 * Maps asset names to asset paths through three name/path tables, one each for shapes, properties
 * and level objects.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class NamePath
{
    public string name;
    public string path;
}

[CreateAssetMenu(fileName = "GameAssetList", menuName = "Create Game Asset List")]
public class GameAssetList : ScriptableObject {
    public string avatarPartPath;
    public string propertiesPath;
    public string levelObjectPath;

    public NamePath[] shapes;
    public NamePath[] properties;
    public NamePath[] levelObjects;

    public string getPathForShapeAsset(string name) {
      // The first entry whose name matches wins; with no match, First throws
      // InvalidOperationException.
      return shapes.Where(p => p.name == name).First().path;
    }

    public string getPathForProperties(string name ) {
      return properties.Where(p => p.name == name).First().path;
    }

    public string getPathForLevelObject(string name) {
      return levelObjects.Where(p => p.name == name).First().path;
    }
}
