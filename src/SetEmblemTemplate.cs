/*
 * Draws a club emblem in one of two layouts. A preset emblem shows a single unique pattern, and a
 * custom one stacks frame, highlight, shadow, two tinted emblems and an optional symbol. When the
 * emblem and jersey parts are not loaded yet, RefreshEmblemVisual waits for them in a coroutine.
 * The setOnStart flag decides whether OnEnable redraws the user's current emblem.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SetEmblemTemplate : MonoBehaviour 
{
    [SerializeField] private RectTransform CustomGroup;
    [SerializeField] private RectTransform UniqueGroup;
    [SerializeField] private Image Frame;
    [SerializeField] private Image Highlight;
    [SerializeField] private Image InnerShadow;
    [SerializeField] private Image PrimaryEmblem;
    [SerializeField] private Image SecondaryEmblem;
    [SerializeField] private Image Symbol;
    [SerializeField] private Image UniquePattern;

    /// <summary>
    /// Cleared by SetEmblemPattern and set again by UpdateEmblemData. After a caller shows specific
    /// emblem data, re-enabling the object keeps that data instead of switching to the current
    /// emblem.
    /// </summary>
    private bool setOnStart = true;

    #region MonoBehaviour
    private void OnEnable()
    {
        if (!setOnStart) return;

        RefreshEmblemVisual();
    }
    #endregion

    /// <summary>
    /// Draws at once when the parts are loaded. Otherwise it starts a coroutine, which needs this
    /// GameObject to be active.
    /// </summary>
    public void RefreshEmblemVisual()
    {
        if(Singleton<UserManager>.Instance.EmblemAndJerseyPartsLoaded)
        {
            UpdateEmblemData();
        }
        else
        {
            StartCoroutine(UpdateEmblemRoutine());
        }
    }

    /// <summary>
    /// The dictionary from EmblemManager must hold the keys used here, or the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public void SetEmblemPattern(ClubEmblemData data)
    {
        setOnStart = false;
        Dictionary<string, Sprite> emblemDict = null;
        bool useUnique = data.IsPreset;
        CustomGroup.gameObject.SetActive(!useUnique);
        UniqueGroup.gameObject.SetActive(useUnique);

        if(useUnique)
        {
            emblemDict = EmblemManager.inst.GetUniqueEmblemImage(data);
            UniquePattern.sprite = emblemDict["uniquePattern"];
        }
        else
        {
            emblemDict = EmblemManager.inst.GetEmblemImage(data);
            Frame.sprite = emblemDict["frame"];
            Highlight.sprite = emblemDict["highlight"];
            InnerShadow.sprite = emblemDict["shadow"];
            PrimaryEmblem.sprite = emblemDict["primary"];
            SecondaryEmblem.sprite = emblemDict["secondary"];

            Color color;
            // A colour string that fails to parse leaves that image's previous colour in place.
            if (ColorUtility.TryParseHtmlString(data.PrimaryColor, out color)) PrimaryEmblem.color = color;
            if (ColorUtility.TryParseHtmlString(data.SecondaryColor, out color)) SecondaryEmblem.color = color;

            Symbol.gameObject.SetActive(emblemDict["symbol"] != null);
            Symbol.sprite = emblemDict["symbol"];
        }

        // The sprites are already assigned, so clearing the dictionary does not change the images.
        emblemDict.Clear();
    }

    public void UpdateEmblemData()
    {
        SetEmblemPattern(ClubEmblemHelper.GetCurrentEmblem());

        setOnStart = true;
    }

    private IEnumerator UpdateEmblemRoutine()
    {
        yield return new WaitUntil(() => (Singleton<UserManager>.Instance.EmblemAndJerseyPartsLoaded));
        UpdateEmblemData();
    }
}
