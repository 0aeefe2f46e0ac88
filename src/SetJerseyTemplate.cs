/*
 * Draws the current club jersey onto either a preset group or a custom group of layered images. On
 * enable it applies the current jersey, waiting in a coroutine until the user's emblem and jersey
 * parts are loaded if needed. This is skipped when a caller has set a jersey directly through
 * SetShirtPattern.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetJerseyTemplate : MonoBehaviour
{
    [SerializeField] RectTransform CustomGroup;
    [SerializeField] RectTransform RegularPremiumGroup;

    [SerializeField] Image PrimaryShirt;
    [SerializeField] Image SecondaryShirt;
    [SerializeField] Image HighlightShirt;
    [SerializeField] Image ShadowShirt;
    [SerializeField] Image RegularPremiumPattern;
    /// <summary>
    /// SetShirtPattern clears this and UpdateJerseyData restores it. A jersey set by a caller is
    /// therefore not replaced by the current one on the next enable.
    /// </summary>
    private bool setOnStart = true;

    private void OnEnable()
    {
        if (!setOnStart) return;
        RefreshJerseyVisual();
    }

    public void RefreshJerseyVisual()
    {
        if (Singleton<UserManager>.Instance.EmblemAndJerseyPartsLoaded)
        {
            UpdateJerseyData();
        }
        else
        {
            StartCoroutine(UpdateJerseyRoutine());
        }
    }

    public void SetShirtPattern(ClubJerseyData data)
    {
        setOnStart = false;
        Dictionary<string, Sprite> result = new Dictionary<string, Sprite>();
        bool isPreset = data.IsPreset;
        // The groups are switched before the JerseyManager check, so with no manager the matching
        // group shows its old sprites.
        CustomGroup.gameObject.SetActive(!isPreset);
        RegularPremiumGroup.gameObject.SetActive(isPreset);

        if (JerseyManager.inst == null)
        {
            Debug.LogError("JerseyManager.inst==null");
            return;
        }
        if (isPreset)
        {
            result = JerseyManager.inst.GetUniqueJerseyImage(data);
            // Each sprite lookup throws KeyNotFoundException if the returned dictionary lacks that
            // key.
            RegularPremiumPattern.sprite = result["shirtPattern"];
        }
        else
        {
            result = JerseyManager.inst.GetJerseyImage(data);

            HighlightShirt.sprite = result["highlight"];
            ShadowShirt.sprite = result["shadow"];

            PrimaryShirt.sprite = result["primary"];
            SecondaryShirt.sprite = result["secondary"];

            // A colour string that fails to parse leaves the image's previous colour in place.
            if (ColorUtility.TryParseHtmlString(data.PrimaryColor, out Color primaryColor))
            {
                PrimaryShirt.color = primaryColor;
            }
            if (ColorUtility.TryParseHtmlString(data.SecondaryColor, out Color secondaryColor))
            {
                SecondaryShirt.color = secondaryColor;
            }
        }
        result.Clear();
    }

    public void UpdateJerseyData()
    {
        SetShirtPattern(ClubJerseyHelper.GetCurrentJersey());
        setOnStart = true;
    }

    IEnumerator UpdateJerseyRoutine()
    {
        yield return new WaitUntil(() => Singleton<UserManager>.Instance.EmblemAndJerseyPartsLoaded);
        UpdateJerseyData();
    }

}
