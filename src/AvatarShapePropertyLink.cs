/*
 * Serializable hashtable that also carries one avatar part and its properties.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AvatarShapePropertyLink : Hashtable
{
    public AvatarPart part;
    public AvatarProperties properties;
}
