/*
 * Only holds an inspector-set array of LevelObjects; it has no behaviour.
 */
using UnityEngine;

public class LevelObjectButtonToggleWRTBg : MonoBehaviour
{
	public LevelObject[] showForBackgroundObjects;
}
