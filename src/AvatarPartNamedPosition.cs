using System;
using UnityEngine;

/// <summary>
/// Where a part of the named category sits on this part.
/// </summary>
[Serializable]
public class AvatarPartNamedPosition
{
    public AvatarPartCategory name;
    public Vector3 position;
}
