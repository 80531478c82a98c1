/*
 * Inspector-serializable Unity event that passes an array of avatar parts to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[Serializable]
public class AvatarCreatorEvent : UnityEvent<AvatarPart[]>
{
}
