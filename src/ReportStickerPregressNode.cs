/*
 * Shows one achievement sticker with its localized name and a progress bar, and animates the bar
 * when progress was just added. SetAchievementNodeData loads the sprite and name through
 * StickerManager and LocalizationManager. It then either draws the final state through UpdateUI,
 * or starts an iTween value tween whose per-frame and completion callbacks redraw through
 * UpdateUI. The _temp fields hold the tween's values for those callbacks, and isUnlock, set by
 * UpdateUI, drives the ray rotation in FixedUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReportStickerPregressNode : MonoBehaviour
{
    [SerializeField] private Image achievementImage;
    [SerializeField] private Image progessBar;
    [SerializeField] private Image rayImage;

    [SerializeField] private TextMeshProUGUI achiementNameText;
    [SerializeField] private TextMeshProUGUI progessBarText;
    [SerializeField] private TextMeshProUGUI addValueText;
    [SerializeField] private TextMeshProUGUI unlockText;

    [SerializeField] private Material greyscale;

    [SerializeField] private bool isUnlock;

    [Header("Temp value")]
    [SerializeField] private float currentProgressValue_run;
    [SerializeField] private int currentProgressValue_temp;
    [SerializeField] private int targetProgressValue_temp;
    [SerializeField] private int addValue_temp;

    public void SetAchievementNodeData(int achievementId, string achievementName, int current_progress_value, int target_progress_value, int addValue)
    {

		// Both singletons must exist; otherwise the sticker image and name keep their previous
		// content and only an error is logged, while progress is still drawn.
		if (StickerManager.Instance != null && LocalizationManager.Instance != null)
        {
            Sprite sprite = StickerManager.Instance.GetAchievementStickerSprite(achievementId);
            if (sprite != null)
            {
                achievementImage.sprite = sprite;
            }
            else
            {
                Debug.LogError("StickerManager.Instance.GetAchievementStickerSprite(achievementId:" + achievementId + ") == null");
            }
            achiementNameText.text = LocalizationManager.Instance.GetText(achievementName);
        }
        else
        {
            Debug.LogError("(StickerManager.Instance != null && LocalizationManager.Instance != null)");
        }

        // Zero or negative addValue draws the final state at once with an empty add label.
        if (addValue > 0)
        {
            StartAnimUpdateProgress(current_progress_value, target_progress_value, addValue);
        }
        else
        {
            UpdateUI(current_progress_value, target_progress_value, addValue);
        }
    }

    void FixedUpdate()
    {
        if (isUnlock && rayImage.gameObject.activeSelf)
        {
            // Turns the ray one degree per fixed step, about 50 degrees a second at Unity's
            // default 0.02 s step.
            rayImage.rectTransform.Rotate(0, 0, 1);
        }
    }

    void UpdateUI(float current_progress_value, int target_progress_value, int addValue)
    {

        // During a tween this can switch midway: current 11, addValue 3 and target 10 start at 8,
        // locked, and become unlocked as the value passes 10.
        isUnlock = current_progress_value >= target_progress_value;

        // Float division because current is a float, so 3 of 10 fills 0.3.
        progessBar.fillAmount = (current_progress_value / target_progress_value);

        if (isUnlock)
        {
            achievementImage.material = null;
            rayImage.gameObject.SetActive(true);

            unlockText.gameObject.SetActive(true);

            progessBarText.gameObject.SetActive(false);
        }
        else
        {
            achievementImage.material = greyscale;
            rayImage.gameObject.SetActive(false);
            unlockText.gameObject.SetActive(false);
            progessBarText.gameObject.SetActive(true);
            // The count is truncated to an int, so a tweened value of 6.8 out of 10 reads 6/10.
            progessBarText.text = string.Format("{0}/{1}", (int)current_progress_value, target_progress_value);
        }

        if (addValue > 0)
        {
            addValueText.text = $"+{addValue}";
        }
        else
        {
            addValueText.text = string.Empty;
        }
    }


    void StartAnimUpdateProgress(int current_progress_value, int target_progress_value, int addValue)
    {
        currentProgressValue_run = currentProgressValue_temp = current_progress_value;
        targetProgressValue_temp = target_progress_value;
        addValue_temp = addValue;

        // Draws the starting point, current minus addValue, before the tween begins; current 7
        // with addValue 3 shows 4 of the target.
        UpdateUI(currentProgressValue_run - addValue, targetProgressValue_temp, addValue_temp);

        // Coroutines can't start on an inactive object, so the delayed add label is skipped in
        // that case.
        if (gameObject.gameObject.activeInHierarchy)
        {
            StartCoroutine(StartDelayShowAddValue());
        }

        Hashtable ht = new Hashtable();
        ht.Add("from", currentProgressValue_run - addValue);
        ht.Add("to", currentProgressValue_temp);
        ht.Add("time", 1f);
        ht.Add("easetype", iTween.EaseType.easeInOutExpo);
        ht.Add("onupdate", "PlayAnimUpdateProgress");
        ht.Add("oncomplete", "EndAnimUpdateProgress");
        ht.Add("oncompletetarget", gameObject);

        // Over one second, iTween calls PlayAnimUpdateProgress by name with each interpolated
        // value, then EndAnimUpdateProgress.
        iTween.ValueTo(gameObject, ht);
    }

    /// <summary>
    /// Hides the +value label so it appears 0.3 s into the bar animation.
    /// </summary>
    IEnumerator StartDelayShowAddValue()
    {
        addValueText.gameObject.SetActive(false);
        yield return StartCoroutine(WaitDelayShowAddValue(0.3f));
        addValueText.gameObject.SetActive(true);
    }

    IEnumerator WaitDelayShowAddValue(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
    }

    void PlayAnimUpdateProgress(float value)
    {
        currentProgressValue_run = value;

        UpdateUI(currentProgressValue_run, targetProgressValue_temp, addValue_temp);
    }

    /// <summary>
    /// Redraws at the exact integer end value the tween was heading to.
    /// </summary>
    void EndAnimUpdateProgress()
    {
        UpdateUI(currentProgressValue_temp, targetProgressValue_temp, addValue_temp);
    }
}
