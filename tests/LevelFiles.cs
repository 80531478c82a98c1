/*
 * Builds saved-level JSON by string concatenation in the shape the level creator writes, and
 * stores it in a data path's levels folder so that list and play tests can start from known
 * levels. Json always puts a Desert object at (27, 2) first, then one Toilet on the ground at y -2
 * for each given x, then an optional crate, and ends with the given turd JSON strings in order.
 */
using System.IO;
using System.Linq;

/// <summary>Test data: saved levels written as the level creator writes them.</summary>
public static class LevelFiles
{
    public const string Turd = "{\"builtIn\":true,\"avatarName\":\"normal\",\"displayName\":\"Normal\",\"data\":[{\"category\":0,\"avatarPartName\":\"ShapeRound\"}," +
        "{\"category\":1,\"avatarPartName\":\"EyesRound\"}],\"properties\":\"Normal\",\"imageb64\":\"\"}";
    public const string Speeder = "{\"builtIn\":true,\"avatarName\":\"speeder\",\"displayName\":\"Speeder\",\"data\":[{\"category\":0,\"avatarPartName\":\"ShapeTall\"}]," +
        "\"properties\":\"Speeder\",\"imageb64\":\"\"}";

    /// <summary>
    /// Coordinates are written with the float's own text form, so 45f becomes 45 and not 45.0.
    /// </summary>
    static string Object(int category, string name, float x, float y) =>
        "{\"levelObjectJson\":{\"category\":" + category + ",\"levelObjectName\":\"" + name + "\"},\"position\":{\"x\":" + x + ",\"y\":" + y + ",\"z\":0.0}}";

    /// <summary>The desert with toilets at the given x on the ground, an optional crate, and the turds.</summary>
    public static string Json(string name, float[] toilets, string[] turds, float crate = 0)
    {
        var objects = new[] { Object(0, "Desert", 27, 2) }.Concat(toilets.Select(x => Object(1, "Toilet", x, -2)));
        // A crate value of 0 means no crate, so a crate cannot be placed at x 0.
        if (crate != 0) objects = objects.Append(Object(2, "Crate", crate, -2));
        return "{\"canPlayLevel\":false,\"levelName\":\"" + name + "\",\"displayName\":\"" + name + " level\",\"addedLevelObjects\":[" +
            string.Join(",", objects) + "],\"selectedTurds\":[" + string.Join(",", turds) + "]}";
    }

    public static string Write(string dataPath, string name, float[] toilets, string[] turds, float crate = 0)
    {
        var dir = Path.Combine(dataPath, "levels");
        Directory.CreateDirectory(dir);
        // The file is named after the level, the same value Json writes as levelName.
        var file = Path.Combine(dir, name);
        File.WriteAllText(file, Json(name, toilets, turds, crate));
        return file;
    }
}
