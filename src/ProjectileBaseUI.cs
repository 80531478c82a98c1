using System.Linq;
using UnityEngine;

/// <summary>
/// The row of start slots where a made level's turds wait their turn; slot 0 is the next to be
/// thrown.
/// </summary>
public class ProjectileBaseUI : MonoBehaviour
{
    public Transform[] slots;
    public GameObject baseObject;

    /// <summary>
    /// Shows the base and moves each waiting turd onto its slot.
    /// </summary>
    public void Show()
    {
        baseObject.SetActive(true);
        foreach (PlayableTurd turd in FindObjectsOfType<PlayableTurd>())
        {
            if (turd.positionIndex < 0 || turd.IsOnSlingshot)
            {
                continue;
            }
            turd.TargetPosition = slots[turd.positionIndex];
            turd.MoveToTargetPos(true);
        }
    }

    /// <summary>
    /// The turd in slot 0 has left for the sling; every other waiting turd moves one slot on.
    /// </summary>
    public void NextTurdReady()
    {
        foreach (PlayableTurd turd in FindObjectsOfType<PlayableTurd>().OrderBy(t => t.positionIndex))
        {
            if (turd.positionIndex < 0)
            {
                continue;
            }
            turd.positionIndex--;
            if (turd.positionIndex >= 0)
            {
                turd.TargetPosition = slots[turd.positionIndex];
                turd.MoveToTargetPos(true);
            }
        }
    }
}
