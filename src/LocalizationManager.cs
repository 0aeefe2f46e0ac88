/*
 * Loads a language's key-to-text table and serves lookups through GetText. The table comes from a
 * JSON file in persistent storage or, when that file is absent, from a bundled Resources text
 * asset. Start counts server replies and selects the language saved in PlayerPrefs, falling back
 * to EN. CheckUpdateFromServer asks the server about every language in LanguageList; each reply
 * may write a newer table to disk and raises OnLangUpdate. Once as many replies as languages have
 * arrived, the stored callback runs. OnLanguageChange fires when SetLanguage replaces the active
 * table or when the debug flag is set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public delegate void OnLanguageChangeCallBack();
    public event OnLanguageChangeCallBack OnLanguageChange;

    public delegate void OnLangUpdateCallBack(string langID);
    public event OnLangUpdateCallBack OnLangUpdate;

    public static readonly Dictionary<string, string> LanguageList = new Dictionary<string, string>()
    {
            { "EN" , "English" },
            { "TH" , "ภาษาไทย" },
    };

    #region Fields

    private LocalizationData currentLangData;
    private static bool isDebugging = false;
    private string languagePrefix = "localization_";

    #endregion

    #region Properties

    /// <summary>
    /// True once SetLanguage has loaded a table; until then GetText logs an error and returns null,
    /// and CurrentLangID cannot be read.
    /// </summary>
    public bool IsInitialized { get { return currentLangData != null; } }

    /// <summary>
    /// Counts replies in the current update round and resets to zero when it reaches
    /// LanguageList.Count.
    /// </summary>
    private int languageRepliesReceived = 0;
    private Action callBack;

    #endregion

    private void Start()
    {
        // Subscribed here so that every reply from UpdateLanguage advances the counter that
        // releases the CheckUpdateFromServer callback.
        OnLangUpdate += LocalizationManager_OnLangUpdate;

        var langid = PlayerPrefs.GetString("lang");
        SetLanguage(string.IsNullOrEmpty(langid) ? "EN" : langid);
    }

    #region Methods

    public string CurrentLangID
    {
        get { return currentLangData.LangID; }
    }

    public static bool IsDebugging
    {
        // Raising OnLanguageChange lets listeners fetch their text again with or without the "@"
        // prefix that GetText adds while debugging.
        set 
        {
            isDebugging = value;

            if (Singleton<LocalizationManager>.Instance && Singleton<LocalizationManager>.Instance.OnLanguageChange != null)
                Singleton<LocalizationManager>.Instance.OnLanguageChange();
        }
        get
        {
            return isDebugging;
        }
    }

    /// <summary>
    /// There are three outcomes: null when no table is loaded, "&lt;key&gt;" plus a warning when
    /// the key is absent (for example "&lt;league&gt;"), or else the stored text, prefixed with "@"
    /// while debugging.
    /// </summary>
    public string GetText(string key)
    {
        if (currentLangData == null)
        {
            Debug.LogError("Trying to get the localized text before initializing!");
            return null;
        }
        else if (!currentLangData.Localization.ContainsKey(key))
        {
            Debug.LogWarning("localization key [" + key + "] not found on langID '" + currentLangData.LangID + "'");
            return string.Format("<{0}>", key);
        }
        else
        {
            return string.Format("{0}{1}", IsDebugging ? "@" : string.Empty, currentLangData.Localization[key]);
        }
    }

    public string GetText(string key, params object[] args)
    {
        string value = GetText(key);
        // Formatting is skipped when the lookup gives null or empty text.
        return string.IsNullOrEmpty(value) ? value : string.Format(value, args);
    }

    /// <summary>
    /// Only the most recent callback is kept, and requests for all languages are sent at once.
    /// </summary>
    public void CheckUpdateFromServer(Action callBack)
    {
        this.callBack = callBack;
        foreach (var language in LanguageList)
        {
            UpdateLanguage(language.Key);
        }
    }

    private void LocalizationManager_OnLangUpdate(string langID)
    {
        // With two languages, the second reply (successful or not) brings the counter to 2, resets
        // it to 0 and runs callBack.
        if (++languageRepliesReceived >= LanguageList.Count)
        {
            languageRepliesReceived = 0;
            callBack();
        }
    }

    public void SetLanguage(string langID)
    {
        LocalizationData data = this.LoadLanguageData(langID);
        this.currentLangData = data;

        if (this.OnLanguageChange != null)
            this.OnLanguageChange();

        // The saved ID is the one read from the loaded data, not the argument, and it is what
        // Start restores next time.
        PlayerPrefs.SetString("lang", data.LangID);
    }

    private LocalizationData LoadLanguageData(string langID)
    {
        // A downloaded "localization_<ID>.json" in persistentDataPath takes precedence over the
        // bundled asset "Languages/<ID>".
        string filePath = Path.Combine(this.GetPath(), string.Format("{0}{1}.json", this.languagePrefix, langID));
        Debug.Log("Lang path : " + GetPath());
        string jsonStr = string.Empty;
        if (File.Exists(filePath))
            jsonStr = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
        else
            jsonStr = Resources.Load<TextAsset>(string.Format("Languages/{0}", langID)).text;

        return JsonConvert.DeserializeObject<LocalizationData>(jsonStr);
    }

    private void UpdateLanguageFile(LocalizationData data)
    {
        string filePath = Path.Combine(this.GetPath(), string.Format("{0}{1}.json", this.languagePrefix, data.LangID));
        File.WriteAllText(filePath, JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8);
        // Only the active language's table is swapped in memory, and OnLanguageChange is not
        // raised for it.
        if (this.currentLangData != null && this.currentLangData.LangID == data.LangID)
            this.currentLangData = data;
    }

    private void UpdateLanguage(string langID)
    {
        var data = this.LoadLanguageData(langID);
        // The locally available version is sent so the server can report through IsUpdate whether
        // a newer table exists.
        NetworkController.Instance.IsLangUpdate(data.LangID, data.Version, (success, netModel) =>
        {
            if (success)
            {
                if ((bool)netModel["IsUpdate"])
                {
                    LocalizationData newData = new LocalizationData
                    {
                        Localization = NetworkResponseHelper.GetData<Dictionary<string, string>>(NetworkKeys.data, netModel),
                        LangID = netModel["LangID"] + "",
                        Version = netModel["Version"] + ""
                    };

                    UpdateLanguageFile(newData);
                }
                else
                {
                    Debug.Log("No update for '" + langID + "'");
                }
            }
            else
            {
                Debug.LogError("Cannot check the version for '" + langID + "' : " + netModel["Error"].ToObject<Exception>().Message);
            }

            // Raised after both success and failure, so the reply counter still advances when a
            // check fails.
            if (OnLangUpdate != null)
                OnLangUpdate(langID);
        });
    }


    private string GetPath()
    {
        return Application.persistentDataPath;
    }

    private string GetiPhoneDocumentsPath()
    {
        string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        path = path.Substring(0, path.LastIndexOf('/'));
        return path + "/Documents";
    }

    #endregion

}
