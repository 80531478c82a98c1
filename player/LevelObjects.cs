// The level objects a made level is built from, in their plainest form: each a LevelObject asset
// with a thumbnail, an editor prefab and a play prefab, registered where the GameAssetList and
// AssetPath send the scripts. Two backgrounds, a toilet, grounds with flat tops, and obstacles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the level objects a made level uses: each Add makes a LevelObject asset plus an editor
/// prefab and a play prefab from two build actions, registers all three and appends the asset to
/// all. Background, Editable, Solid and Splats are the shared builders those actions call. Register
/// ends by replacing Avatars.assetList.levelObjects with one entry per object, so Avatars.Register
/// must already have run.
/// </summary>
public static class LevelObjects
{
    /// <summary>
    /// These match the layer names Program.Setup writes from index 8: LevelEditArea, PlacedObject,
    /// PlacedObjectNoCollision and LevelEditBg.
    /// </summary>
    public const int EditArea = 9, Placed = 10, PlacedNoCollision = 11, EditBg = 12;
    public static List<LevelObject> all = new List<LevelObject>();

    static SpriteRenderer Sprite(GameObject g, float w, float h, int order)
    {
        var r = g.AddComponent<SpriteRenderer>();
        // Sizes here are in units; times 100 gives the pixel size of the blank sprite, so a 1.5 by
        // 2 toilet is 150x200.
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
        // The asset stores full project paths with .prefab, while the Resources keys below drop
        // Assets/Resources/ and the extension.
        lo.prefab = "Assets/Resources/LevelObjects/Editor/" + name + ".prefab";
        lo.playPrefab = "Assets/Resources/LevelObjects/Play/" + name + ".prefab";
        Resources.Register("LevelObjects/Editor/" + name, Campaign.Prefab(name, editor));
        Resources.Register("LevelObjects/Play/" + name, Campaign.Prefab(name, play));
        Resources.Register("Data/LevelObjects/" + name, lo);
        all.Add(lo);
        return lo;
    }

    /// <summary>A background: its sprite, the ground, the sling at the left and the parent of the placed objects.
    /// For play the ground splats turds and the sling has its bands, thread and projectile point.</summary>
    static void Background(GameObject g, bool play)
    {
        Sprite(g, 70, 14, -10);
        // With the background at (27, 2), the Objects child at (-27, -2) sits at the world origin
        // and the sling at (0, -1.5); the ground's centre is at y -4.
        g.transform.position = new Vector3(27, 2, 0);
        var bg = g.AddComponent<BgProperties>();
        bg.cameraMoveLeftLimit = 5;
        bg.cameraMoveRightLimit = 40;
        var ground = Child(g, "Ground", 0, -6);
        // Set after Child copied the parent's layer, so only the ground is on LevelEditBg.
        ground.layer = EditBg;
        ground.AddComponent<BoxCollider2D>().size = new Vector2(70, 2);
        bg.groundCollider = ground.GetComponent<Collider2D>();
        bg.gameplayObjectsParent = Child(g, "Objects", -27, -2).transform;
        var sling = Child(g, "Slingshot", -27, -3.5f).AddComponent<SlingshotRef>();
        // The editor version stops here, with a SlingshotRef whose parts stay unset and a ground
        // that does not splat.
        if (!play) return;
        Splats(ground, true);
        SpriteRenderer Part(string name, float x) { var p = Child(sling.gameObject, name, x, 1.5f); return Sprite(p, 0.2f, 0.6f, 2); }
        sling.slingBack = Part("SlingBack", 0.3f);
        sling.slingFront = Part("SlingFront", -0.3f);
        sling.lineBack = sling.slingBack.gameObject.AddComponent<LineRenderer>();
        sling.lineFront = sling.slingFront.gameObject.AddComponent<LineRenderer>();
        // Both band lines start disabled; the two band sprites sit 0.3 either side of the sling at
        // y 1.5.
        sling.lineBack.enabled = sling.lineFront.enabled = false;
        sling.thread = Child(sling.gameObject, "thread", 0, 1.4f);
        sling.projectileInitPosTransform = Child(sling.gameObject, "ProjectilePoint", 0, 1.2f).transform;
    }

    /// <summary>What a turd splats on in play.</summary>
    static void Splats(GameObject g, bool ground)
    {
        // isGround is a non-public instance field of TurdSplat, so it is set through reflection;
        // if the field were absent GetField would return null and SetValue would throw.
        typeof(TurdSplat).GetField("isGround", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(g.AddComponent<TurdSplat>(), ground);
        g.AddComponent<ProjectileCollider>();
    }

    static void Solid(GameObject g, float w, float h)
    {
        Sprite(g, w, h, 1);
        // The collider matches the sprite in units, and Splats marks it as an object rather than
        // the ground.
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        Splats(g, false);
    }

    static void Editable(GameObject g, float w, float h, bool groundOnly, bool flatTop, Action<EditorLevelObject> more = null)
    {
        // Set first, so the leftEdge and rightEdge children made below inherit EditArea.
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
            // The top runs along the upper edge: a 3 by 2 crate gets yLevel 1 with left -1.5 and
            // right 1.5, and edge children at those points.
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
        }, g =>
        {
            Sprite(g, 1.5f, 2, 1);
            g.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2);
            g.AddComponent<Animator>();
            g.AddComponent<ToiletCollider>();
        });
        Add("Crate", LevelObjectCategory.GROUND, g => Editable(g, 3, 2, true, true), g => Solid(g, 3, 2));
        Add("Ledge", LevelObjectCategory.GROUND, g => Editable(g, 5, 1, true, true), g => Solid(g, 5, 1));
        Add("Cactus", LevelObjectCategory.OBSTACLE, g => Editable(g, 1, 3, true, false), g => Solid(g, 1, 3));
        Add("Palm", LevelObjectCategory.OBSTACLE, g => Editable(g, 2, 4, true, false), g => Solid(g, 2, 4));
        Add("Balloon", LevelObjectCategory.OBSTACLE, g =>
        {
            Editable(g, 1, 1.5f, true, false);
            // Cleared after Editable, leaving isGroundObject true and snapToGroundOrObject false
            // for the balloon.
            g.GetComponent<EditorLevelObject>().snapToGroundOnly = false;
        }, g => Solid(g, 1, 1.5f));
        Avatars.assetList.levelObjects = all.Select(o => new NamePath { name = o.name, path = Avatars.LevelObjectFolder }).ToArray();
    }

    /// <summary>
    /// First throws when no object has the name.
    /// </summary>
    public static LevelObject Named(string name) => all.First(o => o.name == name);
}
