// The level objects a made level is built from, in their plainest form: each a LevelObject asset
// with a thumbnail, an editor prefab and a play prefab, registered where the GameAssetList and
// AssetPath send the scripts. Two backgrounds, a toilet, grounds with flat tops, and obstacles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LevelObjects
{
    public const int EditArea = 9, Placed = 10, PlacedNoCollision = 11, EditBg = 12;
    public static List<LevelObject> all = new List<LevelObject>();

    static SpriteRenderer Sprite(GameObject g, float w, float h, int order)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = Make.Sprite(g.name, (int)(w * 100), (int)(h * 100));
        r.sortingOrder = order;
        return r;
    }

    static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var c = new GameObject(name);
        c.transform.SetParent(parent.transform, false);
        c.transform.localPosition = new Vector3(x, y, 0);
        c.layer = parent.layer;
        return c;
    }

    static LevelObject Add(string name, LevelObjectCategory category, Action<GameObject> editor, Action<GameObject> play)
    {
        var lo = ScriptableObject.CreateInstance<LevelObject>();
        lo.name = name;
        lo.category = category;
        lo.removeOthersInSameCategory = category == LevelObjectCategory.BACKGROUND;
        lo.thumbnail = Make.Sprite(name + "Thumb", 100, 100);
        lo.prefab = "Assets/Resources/LevelObjects/Editor/" + name + ".prefab";
        lo.playPrefab = "Assets/Resources/LevelObjects/Play/" + name + ".prefab";
        Resources.Register("LevelObjects/Editor/" + name, Campaign.Prefab(name, editor));
        Resources.Register("LevelObjects/Play/" + name, Campaign.Prefab(name, play));
        Resources.Register("Data/LevelObjects/" + name, lo);
        all.Add(lo);
        return lo;
    }

    /// <summary>A background: its sprite, the ground, the sling at the left and the parent of the placed objects.</summary>
    static void Background(GameObject g, bool play)
    {
        Sprite(g, 70, 14, -10);
        g.transform.position = new Vector3(27, 2, 0);
        var bg = g.AddComponent<BgProperties>();
        bg.cameraMoveLeftLimit = 5;
        bg.cameraMoveRightLimit = 40;
        var ground = Child(g, "Ground", 0, -6);
        ground.layer = EditBg;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(70, 2);
        bg.groundCollider = ground.GetComponent<Collider2D>();
        bg.gameplayObjectsParent = Child(g, "Objects", -27, -2).transform;
        Child(g, "Slingshot", -27, -3.5f).AddComponent<SlingshotRef>();
    }

    static void Editable(GameObject g, float w, float h, bool groundOnly, bool flatTop, Action<EditorLevelObject> more = null)
    {
        g.layer = EditArea;
        Sprite(g, w, h, 1);
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        var e = g.AddComponent<EditorLevelObject>();
        e.snapToGroundOnly = groundOnly;
        e.snapToGroundOrObject = !groundOnly;
        e.flatTop = flatTop;
        e.isGroundObject = groundOnly;
        if (flatTop)
        {
            var top = g.AddComponent<PlaceOnTopHelper>();
            top.yLevel = h / 2; top.left = -w / 2; top.right = w / 2;
            Child(g, "leftEdge", top.left, top.yLevel);
            Child(g, "rightEdge", top.right, top.yLevel);
        }
        more?.Invoke(e);
    }

    public static void Register()
    {
        var desert = Add("Desert", LevelObjectCategory.BACKGROUND, g => Background(g, false), g => Background(g, true));
        var jungle = Add("Jungle", LevelObjectCategory.BACKGROUND, g => Background(g, false), g => Background(g, true));
        Add("Toilet", LevelObjectCategory.TOILET, g =>
        {
            Editable(g, 1.5f, 2, false, false, e => e.isToilet = true);
            g.tag = "EditorObjectToilet";
        }, g => Sprite(g, 1.5f, 2, 1));
        Add("Crate", LevelObjectCategory.GROUND, g => Editable(g, 3, 2, true, true), g => Sprite(g, 3, 2, 1));
        Add("Ledge", LevelObjectCategory.GROUND, g => Editable(g, 5, 1, true, true), g => Sprite(g, 5, 1, 1));
        Add("Cactus", LevelObjectCategory.OBSTACLE, g => Editable(g, 1, 3, true, false), g => Sprite(g, 1, 3, 1));
        Add("Palm", LevelObjectCategory.OBSTACLE, g => Editable(g, 2, 4, true, false), g => Sprite(g, 2, 4, 1));
        Add("Balloon", LevelObjectCategory.OBSTACLE, g =>
        {
            Editable(g, 1, 1.5f, true, false);
            g.GetComponent<EditorLevelObject>().snapToGroundOnly = false;
        }, g => Sprite(g, 1, 1.5f, 1));
        Avatars.assetList.levelObjects = all.Select(o => new NamePath { name = o.name, path = Avatars.LevelObjectFolder }).ToArray();
    }

    public static LevelObject Named(string name) => all.First(o => o.name == name);
}
