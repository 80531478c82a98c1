using UnityEngine;

/// <summary>
/// Draws the selection box around an edited object as a closed line.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class OverlayUIDrawer : MonoBehaviour
{
    /// <summary>
    /// Outlines the rectangle of half-size (size.x, size.y) around center, at center's z plus
    /// size.z.
    /// </summary>
    public void Setup(Vector3 center, Vector3 size)
    {
        LineRenderer line = GetComponent<LineRenderer>();
        float z = center.z + size.z;
        line.useWorldSpace = true;
        line.positionCount = 5;
        line.SetPosition(0, new Vector3(center.x - size.x, center.y - size.y, z));
        line.SetPosition(1, new Vector3(center.x - size.x, center.y + size.y, z));
        line.SetPosition(2, new Vector3(center.x + size.x, center.y + size.y, z));
        line.SetPosition(3, new Vector3(center.x + size.x, center.y - size.y, z));
        line.SetPosition(4, new Vector3(center.x - size.x, center.y - size.y, z));
    }
}
