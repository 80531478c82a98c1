/*
 * Holds a reference to any ScriptableObject asset assigned here.
 */
using UnityEngine;

public class DataContainer : MonoBehaviour
{
    public ScriptableObject data;
}
