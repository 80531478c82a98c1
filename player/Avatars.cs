// The avatar assets in their plainest form: parts for every category with their prefabs and blank
// thumbnails, the four avatar properties linked to the four shapes, and the GameAssetList that
// names where each asset lies, registered at the Resources paths the scripts load.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the avatar data once at startup: Register makes four AvatarProperties and a SHAPE part
/// for each in the same loop, then the eye, glasses, hat and clothes parts, and last the
/// GameAssetList. Each part passes through Part, which gives it a blank thumbnail and a prefab,
/// registers it and appends it to parts. Of and Links only read what Register left.
/// LevelObjects.Register later overwrites assetList.levelObjects, so this Register has to run
/// before it.
/// </summary>
public static class Avatars
{
    public const string PartFolder = "Assets/Resources/Data/AvatarParts";
    public const string PropertiesFolder = "Assets/Resources/Data/AvatarProperties";
    public const string LevelObjectFolder = "Assets/Resources/Data/LevelObjects";
    /// <summary>
    /// Index 13 is where Program.Setup writes the layer name Avatar.
    /// </summary>
    public const int AvatarLayer = 13;
    /// <summary>
    /// Kept in registration order, which Links relies on; Register never clears it, so a second
    /// call would append a second set.
    /// </summary>
    public static List<AvatarPart> parts = new List<AvatarPart>();
    public static AvatarProperties[] properties;
    public static GameAssetList assetList;

    /// <summary>
    /// w and h size the prefab's sprite in pixels and order becomes orderInLayer; the thumbnail is
    /// 100x100 whatever they are.
    /// </summary>
    static AvatarPart Part(string name, AvatarPartCategory category, int w, int h, int order, bool optional, params AvatarPartNamedPosition[] positions)
    {
        var part = ScriptableObject.CreateInstance<AvatarPart>();
        part.name = name;
        part.category = category;
        part.orderInLayer = order;
        part.isOptional = optional;
        part.namedPositions = positions;
        part.thumbnail = Make.Sprite(name + "Thumb", 100, 100);
        part.prefab = Campaign.Prefab(name, g =>
        {
            g.AddComponent<SpriteRenderer>().sprite = Make.Sprite(name, w, h);
            g.AddComponent<AvatarPartGameObject>();
        });
        Resources.Register("Data/AvatarParts/" + name, part);
        parts.Add(part);
        return part;
    }

    static AvatarPartNamedPosition At(AvatarPartCategory category, float x, float y) =>
        new AvatarPartNamedPosition { name = category, position = new Vector3(x, y, 0) };

    public static void Register()
    {
        // shapeNames, powers and propertyNames run in parallel by index, so Normal has power NONE
        // and shape ShapeRound.
        string[] shapeNames = { "ShapeRound", "ShapeTall", "ShapeSwirl", "ShapeBlob" };
        var powers = new[] { TurdPower.NONE, TurdPower.SPEEDER, TurdPower.DROPDOWN, TurdPower.SPLITTER };
        string[] propertyNames = { "Normal", "Speeder", "Dropper", "Splitter" };
        properties = new AvatarProperties[4];
        for (int i = 0; i < 4; i++)
        {
            var p = ScriptableObject.CreateInstance<AvatarProperties>();
            p.name = propertyNames[i];
            p.power = powers[i];
            p.throwSound = Make.Clip(p.name + "Throw");
            p.powerSound = Make.Clip(p.name + "Power");
            p.splatSound = Make.Clip(p.name + "Splat");
            p.stretchSound = Make.Clip(p.name + "Stretch");
            p.dropSound = Make.Clip(p.name + "Drop");
            p.tapSounds = new[] { Make.Clip(p.name + "Tap") };
            p.speedMultiplier = 8;
            properties[i] = p;
            Resources.Register("Data/AvatarProperties/" + p.name, p);
            // Shapes grow with i: ShapeBlob, at i = 3, is 260x320 pixels, with eyes and glasses at
            // y 0.7 and the hat at y 1.7.
            Part(shapeNames[i], AvatarPartCategory.SHAPE, 200 + 20 * i, 200 + 40 * i, 0, false,
                At(AvatarPartCategory.EYES, 0, 0.4f + 0.1f * i), At(AvatarPartCategory.GLASSES, 0, 0.4f + 0.1f * i), At(AvatarPartCategory.HAT, 0, 1.1f + 0.2f * i), At(AvatarPartCategory.CLOTHES, 0, -0.5f));
        }
        foreach (var n in new[] { "EyesRound", "EyesSleepy", "EyesAngry" })
            Part(n, AvatarPartCategory.EYES, 120, 50, 2, false, At(AvatarPartCategory.GLASSES, 0, 0.05f));
        foreach (var n in new[] { "GlassesRound", "GlassesSun" }) Part(n, AvatarPartCategory.GLASSES, 140, 50, 3, true);
        foreach (var n in new[] { "HatCap", "HatTop", "HatCrown", "HatBeanie", "HatCowboy", "HatParty" }) Part(n, AvatarPartCategory.HAT, 160, 80, 4, true);
        foreach (var n in new[] { "ClothesTie", "ClothesScarf" }) Part(n, AvatarPartCategory.CLOTHES, 120, 60, 1, true);

        assetList = ScriptableObject.CreateInstance<GameAssetList>();
        assetList.name = "GameAssetList";
        assetList.avatarPartPath = PartFolder;
        assetList.propertiesPath = PropertiesFolder;
        assetList.levelObjectPath = LevelObjectFolder;
        // Lists every part made above, 17 in all across the categories, not only the shapes.
        assetList.shapes = parts.Select(p => new NamePath { name = p.name, path = PartFolder }).ToArray();
        assetList.properties = properties.Select(p => new NamePath { name = p.name, path = PropertiesFolder }).ToArray();
        assetList.levelObjects = new NamePath[0];
    }

    public static AvatarPart[] Of(AvatarPartCategory category) => parts.Where(p => p.category == category).ToArray();
    /// <summary>
    /// Pairs the i-th SHAPE part with properties[i], which lines up because the loop in Register
    /// makes each shape right after its property and before any other part.
    /// </summary>
    public static AvatarShapePropertyLink[] Links() => Of(AvatarPartCategory.SHAPE)
        .Select((s, i) => new AvatarShapePropertyLink { part = s, properties = properties[i] }).ToArray();
}
