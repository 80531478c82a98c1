using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the attached text to the prefix, the application version and the postfix, joined in that
/// order.
/// </summary>
public class VersionText : MonoBehaviour
{
    public string prefix;
    public string postfix;
    void Start()
    {
        GetComponent<Text>().text = prefix + Application.version + postfix;
    }
}
