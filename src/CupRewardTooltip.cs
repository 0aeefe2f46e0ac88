/*
 * Shows a reward summary at a given anchored position as one TextMeshPro rich-text line of sprite
 * tags and amounts, and hides itself on the next left mouse press.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupRewardTooltip : MonoBehaviour
{
    [SerializeField] private Image rewardImage;
    [SerializeField] private RectTransform tokenIcon;
    [SerializeField] private RectTransform moneyIcon;
    [SerializeField] private RectTransform healthIcon;
    [SerializeField] private RectTransform moraleIcon;
    [SerializeField] private RectTransform restIcon;
    [SerializeField] private TextMeshProUGUI tokenText;
    [SerializeField] private TextMeshProUGUI moneyText;
    [SerializeField] private TextMeshProUGUI healthText;
    [SerializeField] private TextMeshProUGUI moraleText;
    [SerializeField] private TextMeshProUGUI restText;
    [SerializeField] private string str_token;
    [SerializeField] private string str_money;
    [SerializeField] private string str_health;
    [SerializeField] private string str_morale;
    [SerializeField] private string str_rest;
    [SerializeField] private TextMeshProUGUI rewardText;
    [SerializeField] private RectTransform rect;

    // Use this for initialization
    void Start()
    {
        // Replaces the serialized rect with this object's own RectTransform; a SetPosition call
        // before Start uses the serialized reference.
        rect = GetComponent<RectTransform>();
    }

    public void SetPosition(Vector2 pos)
    {
        rect.anchoredPosition = pos;
    }

    public void SetReward(Vector2 pos, int token = 0, decimal money = 0, int health = 0, int morale = 0, int rest = 0)
    {
        SetPosition(pos);
        SetReward(token, money, health, morale, rest);
    }


    /// <summary>
    /// Each non-zero amount becomes a sprite tag followed by its number, and zero amounts are left
    /// out. Example: token 5, health 2, rest 0 gives "&lt;sprite=0&gt;5 &lt;sprite=1&gt;2 ". Money
    /// is formatted with FormatNumberToMillions; negative amounts still appear.
    /// </summary>
    public void SetReward(int token = 0, decimal money = 0, int health = 0, int morale = 0, int rest = 0)
    {
        if (token != 0)
        {
            // The str_ fields are overwritten on every call, so values set in the inspector never
            // reach the text.
            str_token = "<sprite=0>" + token + " ";
        }
        else
        {
            str_token = string.Empty;
        }
        if (money != 0)
        {
            str_money = "<sprite=2>" + money.FormatNumberToMillions() + " ";
        }
        else
        {
            str_money = string.Empty;
        }
        if (health != 0)
        {
            str_health = "<sprite=1>" + health + " ";
        }
        else
        {
            str_health = string.Empty;
        }
        if (morale != 0)
        {
            str_morale = "<sprite=3>" + morale + " ";
        }
        else
        {
            str_morale = string.Empty;
        }
        if (rest != 0)
        {
            // Rest comes last, so it gets no trailing space.
            str_rest = "<sprite=4>" + rest;
        }
        else
        {
            str_rest = string.Empty;
        }

        rewardText.text = str_token + str_money + str_health + str_morale + str_rest;
    }

    private void Update()
    {
        // Any left press anywhere hides the tooltip.
        if (Input.GetMouseButtonDown(0) && gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
