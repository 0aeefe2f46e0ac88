/*
 * Fills a list of UI Text fields with localized strings at Start, refreshes them whenever
 * LocalizationManager raises OnLanguageChange, and unsubscribes on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

using Text = UnityEngine.UI.Text;

public class LocalizeTextHelper : MonoBehaviour
{
    [System.Serializable]
    public class LocalizeTextData
    {
        public Text text;
        public string key;

        public List<string> ArgumentKeyList;

        public override string ToString()
        {
            return key;
        }
    }

    public List<LocalizeTextData> textList;

    private bool isApplicationQuitting = false;

    private void Start()
    {
        UpdateText();
        Singleton<LocalizationManager>.Instance.OnLanguageChange += UpdateText;
    }

    private void UpdateText()
    {
        foreach (var t in textList)
        {
            if (t.ArgumentKeyList != null && t.ArgumentKeyList.Count > 0)
            {
                object[] values = new object[t.ArgumentKeyList.Count];

                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = Singleton<LocalizationManager>.Instance.GetText(t.ArgumentKeyList[i]);
                }

                // With arguments the key itself is not looked up but used as the format pattern,
                // so key "{0} - {1}" with two argument keys gives both looked-up texts joined by "
                // - ".
                t.text.text = string.Format(t.key, values);
                LocalizeUtil.UpdateFont(t.text);
            }
            else
            {
                LocalizeUtil.Localize(t.text, t.key);
            }
        }
    }

    private void OnDestroy()
    {
        // Unity calls OnApplicationQuit before objects are destroyed at shutdown, so the flag is
        // already set then and the handler is left attached.
        if (isApplicationQuitting)
            return;
        Singleton<LocalizationManager>.Instance.OnLanguageChange -= UpdateText;
    }

    private void OnApplicationQuit()
    {
        isApplicationQuitting = true;
    }
}
