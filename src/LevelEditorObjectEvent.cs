/*
 * UnityEvent subclass whose listeners receive one GameObject argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class LevelEditorObjectEvent : UnityEvent<GameObject> { }
