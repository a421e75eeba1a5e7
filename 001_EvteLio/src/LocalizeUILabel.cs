using UnityEngine;
using Game.Model;

/// <summary>
/// Puts the text for localizationKey, in the current language, on the label beside it.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class LocalizeUILabel : MonoBehaviour
{
    public string localizationKey = string.Empty;

    private void Start()
    {
        Invalidate();
    }

    /// <summary>
    /// A label hidden while the language changed takes the new one when it is shown again.
    /// </summary>
    private void OnEnable()
    {
        Invalidate();
    }

    /// <summary>
    /// Shows the text again, after the key or the language has changed.
    /// </summary>
    public void Invalidate()
    {
        GetComponent<UILabel>().text = Localizer.GetText(localizationKey);
    }
}
