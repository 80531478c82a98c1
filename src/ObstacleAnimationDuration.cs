using System;
using UnityEngine;

/// <summary>
/// An obstacle animation and how long it plays.
/// </summary>
[Serializable]
public class ObstacleAnimationDuration
{
    public AnimationClip clip;
    public float time;
}
