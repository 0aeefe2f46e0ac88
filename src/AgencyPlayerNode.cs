/*
 * Shows one player's card in an agency list. SetData fills the texts, the quality stars, the fame
 * badge and the role and spec widgets from a PlayerData, and stores both that data and its fame.
 * SetMaxFame and IsMaxFame compare that stored fame with a cap, so SetData should run first. The
 * background methods and SetState only restyle the card; none of them read the player data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class AgencyPlayerNode : PlayerNode
{
    public enum FieldRole
    {
        Inbound,
        Outbound,
        WicketKeeper,
        Bowler,
        None
    }

    public enum STATE
    {
        CAN_SELECT,
        IS_SELECT
    }

    [Header("PlayerNode")]
    [SerializeField]
    private Image headerBackground;
    [SerializeField]
    private Image playerNodeImage;
    [SerializeField]
    private Image ShadeImage;
    [SerializeField]
    private TextMeshProUGUI positionText;
    [SerializeField]
    private TextMeshProUGUI numberText;
    [SerializeField]
    private TextMeshProUGUI playerNameText;
    [SerializeField]
    private TextMeshProUGUI ageText;
    [SerializeField]
    private TextMeshProUGUI fameText;
    [SerializeField]
    private List<QualityStarGroup> qualityLevel;
    [SerializeField]
    private Color normalHeaderColor;
    [SerializeField]
    private Color resHeaderColor;
    [SerializeField]
    private Material highlightMaterial;
    [SerializeField]
    private Material darkerMaterial;
    [SerializeField]
    private Color DarkColor;
    [SerializeField]
    private Color BrightColor;
    [SerializeField]
    private Color NormalColor;
    [Header("Fame")]
    [SerializeField]
    private GameObject goldfame;
    [SerializeField]
    private GameObject silverfame;
    [SerializeField]
    private Image fameImage;
    [SerializeField]
    private Image fameUpImage;
    [SerializeField]
    private Color goldColor;
    [SerializeField]
    private Color siverColor;
    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color fameTextColor;
    [SerializeField]
    private Color fameUpTextColor;
    [SerializeField]
    private bool isMaxFame;

    [SerializeField]
    private int playerFame;
    [SerializeField]
    private int maxFame;


    [Header("RoleAndSpec")]
    [SerializeField]
    private UINodeSpec uiSpec;
    [SerializeField]
    private UINodeRole uiRole;


    [Header("For Check Data")]
    [SerializeField]
    private PlayerData playerData;
    [SerializeField]
    private STATE state;
    bool isOver = false;

    /// <summary>
    /// The fame badge tier comes from fixed thresholds: 701 or more shows gold, 301 to 700 shows
    /// silver, and anything lower hides both. For example, a fame of 500 gives silver and 300 gives
    /// no badge.
    /// </summary>
    public void SetData(PlayerData playerData)
    {
        // The position label shows the batting order or rule, not the result of GetPositionText.
        positionText.text = playerData.GetBattingOrderOrRule();
        numberText.text = playerData.ShirtNumber.ToString();
        playerNameText.text = PlayerUtils.FormatName(playerData.FirstName, playerData.LastName, 12);
        ageText.text = playerData.Age.ToString();

        setStarQuality(playerData.CA);
        fameText.text = playerData.PlayerFame.ToString();
        playerFame = playerData.PlayerFame;
        if (playerData.PlayerFame >= 701)
        {
            SetFameColor(AgencyPlayerNode.FAMECOLOR.GOLD);
        }
        else if (playerData.PlayerFame >= 301)
        {
            SetFameColor(AgencyPlayerNode.FAMECOLOR.SIVER);
        }
        else
        {
            SetFameColor(AgencyPlayerNode.FAMECOLOR.NONE);
        }

        uiRole.Set(playerData);
        uiSpec.Set(playerData);

        this.playerData = playerData;
    }

    /// <summary>
    /// A lineup position from the squad takes priority and is turned into its position key through
    /// the position data. When the lineup returns null or empty, the player's own position text is
    /// used.
    /// </summary>
    private string GetPositionText(PlayerData playerData)
    {
        string playerPos = Singleton<UserManager>.Instance.SquadData.GetLineUpPosition(playerData.ID, false);
        if (!string.IsNullOrEmpty(playerPos))
        {
            return Singleton<DataManager>.Instance.GetPositionDataByName(playerPos).PositionKey;
        }

        return playerData.GetPositionText();
    }
    /// <summary>
    /// Reaching the cap exactly counts as max, so a fame of 800 against a cap of 800 sets the flag.
    /// </summary>
    public void SetMaxFame(int maxFame)
    {
        this.maxFame = maxFame;
        if (playerFame >= maxFame)
        {
            isMaxFame = true;
        }
        else
        {
            isMaxFame = false;
        }
    }
    /// <summary>
    /// The flag is recalculated from the current fame and cap rather than read back. This keeps the
    /// result correct if SetData changed the fame after SetMaxFame ran.
    /// </summary>
    public bool IsMaxFame()
    {
        if (playerFame >= maxFame)
        {
            isMaxFame = true;
        }
        else
        {
            isMaxFame = false;
        }
        return isMaxFame;
    }

    public enum FAMECOLOR
    {
        NONE,
        SIVER,
        GOLD
    }
    /// <summary>
    /// Each branch sets both badge objects, so at most one badge is visible at a time.
    /// </summary>
    public void SetFameColor(AgencyPlayerNode.FAMECOLOR fame)
    {
        if (fame == AgencyPlayerNode.FAMECOLOR.NONE)
        {
            goldfame.SetActive(false);
            silverfame.SetActive(false);
        }
        else if (fame == AgencyPlayerNode.FAMECOLOR.SIVER)
        {
            goldfame.SetActive(false);
            silverfame.SetActive(true);
        }
        else if (fame == AgencyPlayerNode.FAMECOLOR.GOLD)
        {
            goldfame.SetActive(true);
            silverfame.SetActive(false);
        }
    }

    /// <summary>
    /// Every star group gets the same CA value, and each one decides how it displays it.
    /// </summary>
    private void setStarQuality(float CA)
    {
        foreach (QualityStarGroup qualityStar in qualityLevel)
        {
            qualityStar.SetQuality(CA);
        }
    }
    /// <summary>
    /// Only the material changes here; the shade colour is left as it is. SetDefaultBackground is
    /// the method that clears the material and resets the shade, while SetDarkerBackground changes
    /// only the shade.
    /// </summary>
    public void SetHilightBackground()
    {
        playerNodeImage.material = highlightMaterial;

    }
    public void SetDefaultBackground()
    {
        playerNodeImage.material = null;
        ShadeImage.color = NormalColor;
    }
    public void SetDarkerBackground()
    {
        ShadeImage.color = DarkColor;
    }
    public STATE GetState()
    {
        return this.state;
    }
    /// <summary>
    /// CAN_SELECT hides the fame-up image and uses the normal fame text colour. Any other state,
    /// such as IS_SELECT, shows the image and uses the fame-up colour.
    /// </summary>
    public void SetState(STATE state)
    {
        this.state = state;
        switch (state)
        {
            case STATE.CAN_SELECT:
                this.fameUpImage.gameObject.SetActive(false);
                this.fameText.color = fameTextColor;
                break;
            default:
                this.fameUpImage.gameObject.SetActive(true);
                this.fameText.color = fameUpTextColor;
                break;
        }
    }
}
