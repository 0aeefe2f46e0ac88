/*
 * Shows a reward's items one at a time. SetReward fills the labels and counts the positive
 * amounts. Play walks the chain token, money, health, morale, rest. Each Show method enables only
 * its own canvas. Its StartShow method then either tweens a value from 0 to 1 over timePerReward,
 * drawing each frame through PlayShowReward and calling the next Show on completion, or skips
 * ahead when the amount is not positive. After rest, EndShowReward hides everything and raises
 * OnPlayEnd.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using TMPro;

public class CupRewardPop : MonoBehaviour
{

    [SerializeField] private TextMeshProUGUI tokenText;
    [SerializeField] private TextMeshProUGUI moneyText;
    [SerializeField] private TextMeshProUGUI healthText;
    [SerializeField] private TextMeshProUGUI moraleText;
    [SerializeField] private TextMeshProUGUI restText;

    [SerializeField] private CanvasGroup tokenCanvas;
    [SerializeField] private CanvasGroup moneyCanvas;
    [SerializeField] private CanvasGroup healthCanvas;
    [SerializeField] private CanvasGroup moraleCanvas;
    [SerializeField] private CanvasGroup restCanvas;

    [SerializeField] private RectTransform tokenRect;
    [SerializeField] private RectTransform moneyRect;
    [SerializeField] private RectTransform healthRect;
    [SerializeField] private RectTransform moraleRect;
    [SerializeField] private RectTransform restRect;

    [SerializeField] private RectTransform rect;

    [SerializeField] private int token;
    [SerializeField] private decimal money;
    [SerializeField] private int health;
    [SerializeField] private int morale;
    [SerializeField] private int rest;

    [SerializeField] private bool isGiving;
    [SerializeField] private int iCount;

    [SerializeField] private int iReward;
    

    [SerializeField] private int endTime = 10;
    [SerializeField] private bool isSetting = false;
    private int countReward = 0;





    /// <summary>
    /// Each shown item takes 0.6 seconds; GetTotalTime depends on this.
    /// </summary>
    private float timePerReward = 0.6f;
    public event Action OnPlayEnd;
    /// <summary>
    /// The easing reshapes the 0-to-1 value, so the fade and rise in PlayShowReward follow this
    /// curve rather than a linear one.
    /// </summary>
    private iTween.EaseType easeType = iTween.EaseType.easeOutCirc;

    void Start()
    {
        // The rects are fetched here, replacing serialized ones, so Play before Start would use
        // whatever was serialized.
        rect = GetComponent<RectTransform>();
        tokenRect = tokenCanvas.GetComponent<RectTransform>();
        moneyRect = moneyCanvas.GetComponent<RectTransform>();
        healthRect = healthCanvas.GetComponent<RectTransform>();
        moraleRect = moraleCanvas.GetComponent<RectTransform>();
        restRect = restCanvas.GetComponent<RectTransform>();

    }

    public void SetPosition(Vector2 pos)
    {
        rect.anchoredPosition = pos;
    }

    /// <summary>
    /// Example: token 5, money 0 and health 2 count two items, which gives 1.2 seconds.
    /// </summary>
    public float GetTotalTime()
    {
        return countReward * timePerReward;
    }


    public void SetReward(int token = 0, decimal money = 0, int health = 0, int morale = 0, int rest = 0)
    {
        tokenText.text = "" + token;
        moneyText.text = "" + money.FormatNumberToMillions();
        healthText.text = "" + health;
        moraleText.text = "" + morale;
        restText.text = "" + rest;

        this.token = token;
        this.money = money;
        this.health = health;
        this.morale = morale;
        this.rest = rest;

        countReward = 0;
            // Only strictly positive amounts are counted, matching the tests in the StartShow
            // methods, so zero and negative items are skipped and take no time.
            if (token > 0)
            {
                countReward++;
            }
            if (money > 0)
            {
                countReward++;
            }
            if (health > 0)
            {
                countReward++;
            }
            if (morale > 0)
            {
                countReward++;
            }
            if (rest > 0)
            {
                countReward++;
            }

    }

    /// <summary>
    /// The chain runs synchronously up to the first tween; if every amount is zero, OnPlayEnd is
    /// raised before Play returns.
    /// </summary>
    public void Play()
    {
        HideAll();
        iCount = 0;
        iReward = 0;
        ShowToken();
    }

    /// <summary>
    /// Returns isGiving, which EndGiving clears when it deactivates the object.
    /// </summary>
    public bool GetIsEndAnim()
    {
        return isGiving;
    }

    private void EndGiving()
    {
        HideAll();
        isGiving = false;
        gameObject.SetActive(false);

    }

    private void ResetCount()
    {
        iCount = 0;
        isSetting = false;
    }

    private void ShowToken()
    {
        tokenCanvas.gameObject.SetActive(true);
        moneyCanvas.gameObject.SetActive(false);
        healthCanvas.gameObject.SetActive(false);
        moraleCanvas.gameObject.SetActive(false);
        restCanvas.gameObject.SetActive(false);

        StartShowToken(timePerReward);
    }

    private void ShowMoney()
    {
        tokenCanvas.gameObject.SetActive(false);
        moneyCanvas.gameObject.SetActive(true);
        healthCanvas.gameObject.SetActive(false);
        moraleCanvas.gameObject.SetActive(false);
        restCanvas.gameObject.SetActive(false);

        StartShowMoney(timePerReward);
    }

    private void ShowHealth()
    {
        tokenCanvas.gameObject.SetActive(false);
        moneyCanvas.gameObject.SetActive(false);
        healthCanvas.gameObject.SetActive(true);
        moraleCanvas.gameObject.SetActive(false);
        restCanvas.gameObject.SetActive(false);

        StartShowHealth(timePerReward);
    }

    private void ShowMorale()
    {
        tokenCanvas.gameObject.SetActive(false);
        moneyCanvas.gameObject.SetActive(false);
        healthCanvas.gameObject.SetActive(false);
        moraleCanvas.gameObject.SetActive(true);
        restCanvas.gameObject.SetActive(false);

        StartShowMorale(timePerReward);
    }

    private void ShowRest()
    {
        tokenCanvas.gameObject.SetActive(false);
        moneyCanvas.gameObject.SetActive(false);
        healthCanvas.gameObject.SetActive(false);
        moraleCanvas.gameObject.SetActive(false);
        restCanvas.gameObject.SetActive(true);

        StartShowRest(timePerReward);
    }


    private void HideAll()
    {
        tokenCanvas.gameObject.SetActive(false);
        moneyCanvas.gameObject.SetActive(false);
        healthCanvas.gameObject.SetActive(false);
        moraleCanvas.gameObject.SetActive(false);
        restCanvas.gameObject.SetActive(false);
    }

    private void StartShowToken(float time)
    {
        if (token > 0)
        {
            tokenCanvas.alpha = 0;
            // iTween finds PlayShowToken and ShowMoney by name on this GameObject, so renaming
            // either method breaks the chain without a compile error.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", easeType, "onUpdate", ("PlayShowToken"), "oncomplete", ("ShowMoney")));
        }
        else
        {
            ShowMoney();
        }
    }

    private void StartShowMoney(float time)
    {
        if (money > 0)
        {
            moneyCanvas.alpha = 0;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", easeType, "onUpdate", ("PlayShowMoney"), "oncomplete", ("ShowHealth")));
        }
        else
        {
            ShowHealth();
        }

    }

    private void StartShowHealth(float time)
    {
        if (health > 0)
        {
            healthCanvas.alpha = 0;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", easeType, "onUpdate", ("PlayShowHealth"), "oncomplete", ("ShowMorale")));
        }
        else
        {
            ShowMorale();
        }
    }

    private void StartShowMorale(float time)
    {
        if (morale > 0)
        {
            moraleCanvas.alpha = 0;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", easeType, "onUpdate", ("PlayShowMorale"), "oncomplete", ("ShowRest")));
        }
        else
        {
            ShowRest();
        }
    }

    private void StartShowRest(float time)
    {
        if (rest > 0)
        {
            restCanvas.alpha = 0;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", time, "easetype", easeType, "onUpdate", ("PlayShowRest"), "oncomplete", ("EndShowReward")));
        }
        else
        {
            EndShowReward();
        }
    }

    

    private void PlayShowToken(float value)
    {
        PlayShowReward(value,tokenCanvas,tokenRect);
    }

    private void PlayShowMoney(float value)
    {
        PlayShowReward(value,moneyCanvas,moneyRect);
    }

    private void PlayShowHealth(float value)
    {
        PlayShowReward(value,healthCanvas,healthRect);
    }
    private void PlayShowMorale(float value)
    {
        PlayShowReward(value,moraleCanvas,moraleRect);
    }

    private void PlayShowRest(float value)
    {
        PlayShowReward(value,restCanvas,restRect);
    }

    private void PlayShowReward(float value,CanvasGroup canvas,RectTransform rect)
    {
        // Fades in over the first tenth, holds full opacity, then fades out over the last tenth.
        // Example: a value of 0.05 or 0.95 gives alpha 0.5.
        if(value >= 0.9f)
                canvas.alpha = (1 - value) * 10;
            else if(value >= 0.1f)
                canvas.alpha = 1;
            else
                canvas.alpha = value * 10;
            // This rect is the parameter, so the item moves, not the pop. Y runs from 60 at value
            // 0 to 160 at value 1.
            rect.anchoredPosition = new Vector2(0, 110f + (value - 0.5f) * 2f * 50f);


    }


    /// <summary>
    /// Hides the items and raises OnPlayEnd, but unlike EndGiving it leaves the GameObject active.
    /// </summary>
    private void EndShowReward()
    {
        HideAll();
        if (OnPlayEnd != null)
        {
            OnPlayEnd();
        }
    }

}
