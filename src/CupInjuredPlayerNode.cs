/*
 * One row in the injured player list. SetPlayerData fills the texts, quality stars, role and spec
 * from a PlayerData and wires the row's Button to open a player view. When that view closes, it
 * reports back to the CupInjuredPlayerPopup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CupInjuredPlayerNode : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI positionText;
    [SerializeField]
    private TextMeshProUGUI numberText;
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private QualityStarGroup qualityLevel;
    [Header("RoleAndSpec")]
    [SerializeField]
    private UINodeSpec uiSpec;
    [SerializeField]
    private UINodeRole uiRole;

    [SerializeField]
    private TextMeshProUGUI durationText;

    public PlayerData Player;

    public void SetPlayerData(PlayerData playerData)
    {
        this.Player = playerData;
        SetData(Player.GetBattingOrderOrRule(), playerData.ShirtNumber, playerData.FirstName, playerData.LastName, playerData.CA, playerData.RecoveryRemain);

        uiRole.Set(playerData);
        uiSpec.Set(playerData);
        SetupOnSelectPlayer();
    }

    public void SetData(string position, int number, string firstName, string lastName, float CA, int recoveryDays)
    {
        positionText.text = position;
        numberText.text = number.ToString();
        nameText.text = PlayerUtils.FormatName(firstName, lastName, 12);
        // TextMeshPro sprite tag before the count; 3 recovery days read "<sprite=1> 3 days".
        durationText.text = "<sprite=1> " + recoveryDays + " days";
        qualityLevel.SetQuality(CA);
    }

    void SetupOnSelectPlayer()
    {
        Button btn = GetComponent<Button>();
        // Cleared first so a row reused for another player keeps a single click handler.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {

            var popup = UIManager.inst.SpawnPopup("PlayerViewPopup").GetComponent<PlayerViewPopup>();
            // Player is read at click time, so the popup shows whichever player was last set on
            // this row.
            popup.LoadPlayerData(Player, Singleton<UserManager>.Instance.ClubData.ID);
            popup.SetOnClosedCallback(() =>
            {
                var injuryPopup = UIManager.inst.GetPopup("CupInjuredPlayerPopup");
                var cupInjuryPlayerPopup = injuryPopup.GetComponent<CupInjuredPlayerPopup>();
                cupInjuryPlayerPopup.OnPlayerOverviewClosed(Player);

            });
        });
    }


}
