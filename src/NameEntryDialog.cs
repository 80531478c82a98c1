using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for a name: Show opens it with a suggestion; closed turns true once OK or Cancel is
/// chosen, accepted holds which, and nameChanged whether the name differs from the suggestion.
/// </summary>
public class NameEntryDialog : MonoBehaviour
{
    public InputField inputText;
    public Button okButton;
    public Button cancelButton;

    [HideInInspector]
    public bool accepted;
    [HideInInspector]
    public bool closed;
    [HideInInspector]
    public bool nameChanged;

    private string shownName;

    void Awake()
    {
        okButton.onClick.AddListener(onOk);
        cancelButton.onClick.AddListener(onCancel);
    }

    public void Show(string placeholderName)
    {
        accepted = false;
        closed = false;
        nameChanged = false;
        shownName = placeholderName ?? string.Empty;
        inputText.text = shownName;
        gameObject.SetActive(true);
    }

    void onOk()
    {
        nameChanged = inputText.text != shownName;
        accepted = true;
        closed = true;
        gameObject.SetActive(false);
    }

    void onCancel()
    {
        accepted = false;
        closed = true;
        gameObject.SetActive(false);
    }
}
