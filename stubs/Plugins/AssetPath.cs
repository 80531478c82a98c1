// Stand-in for the AssetPath plug-in: a field attribute naming the asset type of a path string, and
// loading through Resources from an asset path ("Assets/.../Resources/X/Y.prefab" gives "X/Y").
using System;
using UnityEngine;

public static class AssetPath
{
    [AttributeUsage(AttributeTargets.Field)]
    public class Attribute : PropertyAttribute
    {
        public readonly Type type;
        public Attribute(Type type) { this.type = type; }
    }

    public static string ConvertToResourcesPath(string projectPath)
    {
        if (string.IsNullOrEmpty(projectPath)) return "";
        const string folder = "Resources/";
        int i = projectPath.LastIndexOf(folder, StringComparison.Ordinal);
        var p = i >= 0 ? projectPath.Substring(i + folder.Length) : projectPath;
        int dot = p.LastIndexOf('.');
        return dot > p.LastIndexOf('/') && dot >= 0 ? p.Substring(0, dot) : p;
    }

    public static T LoadResource<T>(string projectPath) where T : UnityEngine.Object =>
        Resources.Load<T>(ConvertToResourcesPath(projectPath));

    public static ResourceRequest LoadResourceAsync<T>(string projectPath) where T : UnityEngine.Object =>
        Resources.LoadAsync<T>(ConvertToResourcesPath(projectPath));
}
