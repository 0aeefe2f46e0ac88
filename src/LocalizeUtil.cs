using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts texts on UI Text through LocalizationManager and gives them the current language's font
/// (GlobalSettings holds one font per language ID).
/// </summary>
public static class LocalizeUtil
{
    public static void Localize(Text text, string key)
    {
        text.text = Singleton<LocalizationManager>.Instance.GetText(key);
        UpdateFont(text);
    }

    /// <summary>
    /// For text that is not a key, such as names the player typed; only the font follows the language.
    /// </summary>
    public static void SetText(Text text, string value)
    {
        text.text = value;
        UpdateFont(text);
    }

    /// <summary>
    /// Leaves the font alone until a language is loaded or when the language has no font of its own.
    /// </summary>
    public static void UpdateFont(Text text)
    {
        LocalizationManager localization = Singleton<LocalizationManager>.Instance;
        GlobalSettings settings = GlobalSettings.Instance;
        if (!localization.IsInitialized || settings == null)
            return;

        Font font = settings.GetFont(localization.CurrentLangID);
        if (font != null)
            text.font = font;
    }

    /// <summary>
    /// Labels option i with the text of keyOfOption(i) and refreshes the caption.
    /// </summary>
    public static void Localize(Dropdown dropdown, Func<int, string> keyOfOption)
    {
        for (int i = 0; i < dropdown.options.Count; i++)
        {
            dropdown.options[i].text = Singleton<LocalizationManager>.Instance.GetText(keyOfOption(i));
        }

        if (dropdown.captionText != null)
        {
            if (dropdown.value >= 0 && dropdown.value < dropdown.options.Count)
                dropdown.captionText.text = dropdown.options[dropdown.value].text;
            UpdateFont(dropdown.captionText);
        }
    }
}
