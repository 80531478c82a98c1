// The campaign's assets in their plainest form: the four projectile kinds with their prefabs and
// buttons, the closet data, the pooled effects, the obstacles and the 30 levels' data.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the campaign assets once at startup and keeps them in static fields that scenes read.
/// Register makes the closet data and effect prefabs, then the four projectile kinds and the
/// obstacles, and last the 30 levels, whose projectile lists index into kinds, so that order
/// matters. Prefab is the shared way to build a named GameObject asset, and Avatars and
/// LevelObjects use it too. Pool reads the dot, particle and fill prefabs, so it is only useful
/// after Register.
/// </summary>
public static class Campaign
{
    public static ProjectileDataObject[] kinds;
    public static ClosetDataObject closetData;
    /// <summary>
    /// Indexed [theme - 1, level - 1]: three themes of ten levels.
    /// </summary>
    public static LevelDataObject[,] levels = new LevelDataObject[3, 10];
    public static GameObject dot, collisionParticle, closetFillFX, splatter, groundSplatter, closetUI;
    public static GameObject[] obstacles;
    public const int ProjectileLayer = 8;

    public static GameObject Prefab(string name, Action<GameObject> build) => Engine.MakeAsset(() =>
    {
        var g = new GameObject(name);
        build(g);
        return g;
    });

    /// <summary>The pool of dots, collision particles and closet fill effects a level scene holds.</summary>
    public static void Pool() => Make.Add<PoolManager>("PoolManager").poolItems = new[]
    {
        new PoolManager.PoolItem { prefab = dot, count = 20 },
        new PoolManager.PoolItem { prefab = collisionParticle, count = 5 },
        new PoolManager.PoolItem { prefab = closetFillFX, count = 3 },
    };

    /// <summary>
    /// The sprite takes the object's name and is w by h pixels, which at 100 pixels a unit is w/100
    /// by h/100 units.
    /// </summary>
    static SpriteRenderer Sprite(GameObject g, int w, int h, int order = 0)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = Make.Sprite(g.name, w, h);
        r.sortingOrder = order;
        return r;
    }

    /// <summary>
    /// A 100x50 sprite drawn at order 5 that an AutoFadeAndDestroy removes after delay seconds; the
    /// splatters use 5 and the dropper's effect 1.
    /// </summary>
    static GameObject Fading(string name, float delay) => Prefab(name, g =>
    {
        Sprite(g, 100, 50, 5);
        g.AddComponent<AutoFadeAndDestroy>().delay = delay;
    });

    public static void Register()
    {
        closetData = ScriptableObject.CreateInstance<ClosetDataObject>();
        closetData.hitSound = Make.Clip("closetHit");
        closetData.dropSound = Make.Clip("closetDrop");
        dot = Prefab("Dot", g => Sprite(g, 20, 20, 10));
        collisionParticle = Prefab("CollisionParticle", g =>
        {
            g.AddComponent<ParticleSystem>();
            g.AddComponent<ParticleSystemRenderer>();
            g.AddComponent<AutoDestroy>();
        });
        closetFillFX = Prefab("ClosetFillFX", g => { Sprite(g, 200, 200, 6); g.AddComponent<AutoDestroy>(); });
        splatter = Fading("Splatter", 5f);
        groundSplatter = Fading("GroundSplatter", 5f);
        closetUI = Engine.MakeAsset(() =>
        {
            var bar = Make.Image(null, "ClosetUI", 0, 0, 120, 30);
            var fill = Make.Image(bar.transform, "Fill", 0, 0, 110, 20);
            fill.type = Image.Type.Filled;
            // Starts at fillAmount 0, so a new closet bar shows empty.
            fill.fillAmount = 0;
            bar.gameObject.AddComponent<ClosetUI>();
            return bar.gameObject;
        });

        var names = new[] { "Normal", "Speeder", "Dropper", "Splitter" };
        var colors = new[] { new Color32(120, 80, 30, 255), new Color32(200, 120, 20, 255), new Color32(90, 140, 40, 255), new Color32(150, 60, 120, 255) };
        // The index i becomes the kind passed to Kind, so Normal is 0, Speeder 1, Dropper 2 and
        // Splitter 3, each with the colour at the same index.
        kinds = names.Select((n, i) => Kind(n, i, colors[i])).ToArray();
        obstacles = Obstacles();
        // Must come after kinds is set, since Level picks its projectiles from it.
        for (int t = 1; t <= 3; t++)
            for (int l = 1; l <= 10; l++) levels[t - 1, l - 1] = Level(t, l);
    }

    /// <summary>
    /// kind selects which ProjectileBase subclass the prefab gets; the prefab's DataContainer
    /// points back at the same data object, so the data and its prefab refer to each other.
    /// </summary>
    static ProjectileDataObject Kind(string name, int kind, Color32 color)
    {
        var data = ScriptableObject.CreateInstance<ProjectileDataObject>();
        data.name = name;
        data.id = name.ToLowerInvariant();
        data.speedMultiplier = 15f;
        data.icon = Make.Sprite(name + "Icon", 100, 100);
        data.splatColor = color;
        data.throwSound = Make.Clip(name + "Throw");
        data.powerSound = Make.Clip(name + "Power");
        data.splatSound = Make.Clip(name + "Splat");
        data.stretchSound = Make.Clip(name + "Stretch");
        data.prefab = Prefab(name, g =>
        {
            g.layer = ProjectileLayer;
            var body = g.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.mass = 2f;
            g.AddComponent<CircleCollider2D>().radius = 0.5f;
            Sprite(g, 100, 100, 20);
            g.AddComponent<Animator>();
            var particles = new GameObject("Particles");
            particles.transform.SetParent(g.transform, false);
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<ParticleSystemRenderer>();
            g.AddComponent<DataContainer>().data = data;
            g.AddComponent<ProjectileMoveToCatapult>();
            var dragging = g.AddComponent<ProjectileDragging>();
            dragging.LineSortingLayerName = "Foreground";
            dragging.enabled = false;
            g.AddComponent<RotateToMoveDirection>().enabled = false;
            g.AddComponent<Splat>();
            g.AddComponent<ProjectileCollidedMarker>();
            ProjectileBase projectile;
            // Case 1 adds Speeder with its power sprite, 2 DropDown with its sprite and a
            // one-second fading DropFX prefab, 3 Splitter with a child prefab; 0 gets the plain
            // ProjectileBase. The idle, drag and throw sprites below go on whichever was chosen.
            switch (kind)
            {
                case 1: var s = g.AddComponent<Speeder>(); s.powerSprite = Make.Sprite("SpeederPower", 100, 100); projectile = s; break;
                case 2:
                    var d = g.AddComponent<DropDown>();
                    d.powerSprite = Make.Sprite("DropperPower", 100, 100);
                    d.dropSpriteFxPrefab = Fading("DropFX", 1f);
                    projectile = d;
                    break;
                case 3: var sp = g.AddComponent<Splitter>(); sp.splitPrefab = SplitterChild(data); projectile = sp; break;
                default: projectile = g.AddComponent<ProjectileBase>(); break;
            }
            projectile.idleSprite = Make.Sprite(name + "Idle", 100, 100);
            projectile.dragSprite = Make.Sprite(name + "Drag", 100, 100);
            projectile.throwSprite = Make.Sprite(name + "Throw", 100, 100);
        });
        data.buttonPrefab = Engine.MakeAsset(() =>
        {
            var b = Make.Button(null, name + "Button", 0, 0, 120, 120);
            b.gameObject.AddComponent<Animator>();
            var ui = b.gameObject.AddComponent<ProjectileButtonUI>();
            ui.tapSounds = new[] { Make.Clip("tap") };
            b.onClick.AddPersistentListener(ui.OnClick);
            b.image.color = new Color(1, 1, 1, 0.5f);
            return b.gameObject;
        });
        return data;
    }

    /// <summary>
    /// The prefab set as Splitter.splitPrefab: a 0.3 radius collider and a dynamic body of mass 1,
    /// against the parent's kinematic body of mass 2, sharing the parent's data object.
    /// </summary>
    static GameObject SplitterChild(ProjectileDataObject data) => Prefab("SplitterChild", g =>
    {
        g.layer = ProjectileLayer;
        g.AddComponent<Rigidbody2D>().mass = 1f;
        g.AddComponent<CircleCollider2D>().radius = 0.3f;
        Sprite(g, 60, 60, 20);
        var particles = new GameObject("Particles");
        particles.transform.SetParent(g.transform, false);
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<ParticleSystemRenderer>();
        g.AddComponent<DataContainer>().data = data;
        g.AddComponent<SplitterChild>();
        g.AddComponent<Splat>();
        g.AddComponent<ProjectileCollidedMarker>();
    });

    /// <summary>One prefab for each obstacle script, with what it looks up.</summary>
    static GameObject[] Obstacles()
    {
        // Shared shape of an obstacle: sprite at order 4, a box collider sized to the sprite in
        // units, Rock's 200x300 pixels giving 2 by 3, an Animator, the script T, then any extra
        // setup in more.
        GameObject Obstacle<T>(string name, int w, int h, Action<GameObject> more = null) where T : Component => Prefab(name, g =>
        {
            Sprite(g, w, h, 4);
            g.AddComponent<BoxCollider2D>().size = new Vector2(w / 100f, h / 100f);
            g.AddComponent<Animator>();
            g.AddComponent<T>();
            more?.Invoke(g);
        });
        void Waypoints(GameObject g, params Vector3[] points)
        {
            // Each point becomes an empty child named Waypoint at that local position, in the
            // order given.
            foreach (var p in points) { var w = new GameObject("Waypoint"); w.transform.SetParent(g.transform, false); w.transform.localPosition = p; }
        }
        return new[]
        {
            Obstacle<BasicCollider>("Rock", 200, 300),
            Obstacle<Balloon>("Balloon", 150, 200, g => Waypoints(g, new Vector3(0, 2), new Vector3(0, -2))),
            Obstacle<Bg1Balloon>("SkyBalloon", 150, 200),
            Obstacle<Camel>("Camel", 300, 250),
            Obstacle<Giraffe>("Giraffe", 150, 500),
            Obstacle<Goat>("Goat", 150, 150),
            Obstacle<HangingMonkey>("HangingMonkey", 150, 200),
            Obstacle<Snake>("Snake", 300, 100),
            Obstacle<Parrot>("Parrot", 100, 100, g => Waypoints(g, new Vector3(-8, 4))),
            Obstacle<AnimatedObstacle>("Windmill", 200, 400, g =>
            {
                g.GetComponent<AnimatedObstacle>().animations = new[]
                {
                    new ObstacleAnimationDuration { clip = new AnimationClip { name = "spin" }, time = 2f },
                    new ObstacleAnimationDuration { clip = new AnimationClip { name = "rest" }, time = 1f },
                };
            }),
            Prefab("Cactus", g =>
            {
                // Built without the Obstacle helper, so the cactus gets no BoxCollider2D;
                // AnimatedCollider gets two sprites, the second 50 pixels shorter.
                Sprite(g, 200, 300, 4);
                g.AddComponent<Animator>();
                g.AddComponent<BasicCollider>();
                var ac = g.AddComponent<AnimatedCollider>();
                ac.allImages = new[] { Make.Sprite("Cactus1", 200, 300), Make.Sprite("Cactus2", 200, 250) };
            }),
        };
    }

    /// <summary>The plain rule of the level data: 3 to 5 projectiles growing with the level, 1 to 3
    /// closets, each closet filled by one drop (two on the last levels of a theme), stars at one,
    /// two and three drops' worth; the first level throws only the normal kind.</summary>
    static LevelDataObject Level(int theme, int level)
    {
        var data = ScriptableObject.CreateInstance<LevelDataObject>();
        data.name = "Level" + theme + "_" + level;
        data.theme = (LevelDataObject.Theme)theme;
        data.level = level;
        // n counts levels across themes, 1 to 30: theme 2 level 3 is 13.
        int n = (theme - 1) * 10 + level;
        // Levels 1 to 4 get 3 projectiles, 5 to 8 get 4, and 9 and 10 get 5.
        int count = 3 + (level - 1) / 4;
        // Outside the first level the kinds rotate from n: theme 1 level 2, n = 2, gets kinds 2,
        // 3, 0, that is Dropper, Splitter, Normal.
        data.projectiles = Enumerable.Range(0, count).Select(i => n == 1 ? kinds[0] : kinds[(n + i) % 4]).ToArray();
        // Cycles 1, 2, 3 by level: levels 1, 4, 7 and 10 have one target.
        data.numberOfTargets = 1 + (level - 1) % 3;
        // Always three fill counts, whatever numberOfTargets is; levels 9 and 10 need 2 each.
        data.targetFillCounts = Enumerable.Repeat(level >= 9 ? 2 : 1, 3).ToArray();
        // Rounded up: 3 projectiles give 34 and markers 34, 68, 102; 4 give 25, 50, 75; 5 give 20,
        // 40, 60.
        int perDrop = Mathf.CeilToInt(100f / count);
        data.starScoreMarkers = new[] { perDrop, 2 * perDrop, 3 * perDrop };
        return data;
    }
}
