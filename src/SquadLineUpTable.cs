/*
 * Switches between the batting order, bowler list and substitutes tables with three toggles. It
 * keeps the active table, the toggle that is on, the tab label colours and the stored page in
 * step. SetPage drives this from code, and toggle changes drive it through SetSwitchContent.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadLineUpTable : MonoBehaviour
{
	public enum PAGE
	{
		UNDEFINED,
		BATTING_ORDER,
		BOWLERLIST,
		SUBS
	}

	[SerializeField]
	public SquadBattingOrderTable battingOrderTable;

	[SerializeField]
	public SquadBowlerListTable bowlerListTable;

	[SerializeField]
	public SquadSubsTable subTable;

	[Header("ToggleTab")]
	[SerializeField]
	private ToggleGroup tableToggleGroup;

	[SerializeField]
	private Toggle batmanToggle;

	[SerializeField]
	private Toggle bowlerToggle;

	[SerializeField]
	private Toggle subsToggle;

	[SerializeField]
	private Color enableFontColor;

	[SerializeField]
	private Color disableFontColor;

	[SerializeField]
	private GameObject grayScaleFilter;

	[SerializeField]
	private PAGE page;

	private void Start()
	{
		batmanToggle.onValueChanged.AddListener(SetSwitchContent);
		bowlerToggle.onValueChanged.AddListener(SetSwitchContent);
		subsToggle.onValueChanged.AddListener(SetSwitchContent);
		// The batting order table is the starting page.
		SetPage(PAGE.BATTING_ORDER);
	}

	public PAGE GetPage()
	{
		return page;
	}

	/// <summary>
	/// Takes the first active table in batting, bowler, subs order. With none active, the stored
	/// page stays as it was.
	/// </summary>
	public void UpdatePage()
	{
		if (battingOrderTable.gameObject.activeSelf)
		{
			page = PAGE.BATTING_ORDER;
		}
		else if (bowlerListTable.gameObject.activeSelf)
		{
			page = PAGE.BOWLERLIST;
		}
		else if (subTable.gameObject.activeSelf)
		{
			page = PAGE.SUBS;
		}
	}

	/// <summary>
	/// Assigning isOn can raise onValueChanged and run SetSwitchContent partway through. The last
	/// line then sets the stored page to the requested one regardless.
	/// </summary>
	public void SetPage(PAGE page)
	{
		battingOrderTable.gameObject.SetActive(page == PAGE.BATTING_ORDER);
		bowlerListTable.gameObject.SetActive(page == PAGE.BOWLERLIST);
		subTable.gameObject.SetActive(page == PAGE.SUBS);
		batmanToggle.isOn = (page == PAGE.BATTING_ORDER);
		bowlerToggle.isOn = (page == PAGE.BOWLERLIST);
		subsToggle.isOn = (page == PAGE.SUBS);
		this.page = page;
	}

	public void SetGrayScaleFilter(bool isOn)
	{
		grayScaleFilter.SetActive(isOn);
	}

	/// <summary>
	/// The argument is not read. State comes from all three toggles, so any toggle change re-syncs
	/// every table.
	/// </summary>
	public void SetSwitchContent(bool isOn)
	{
		battingOrderTable.gameObject.SetActive(batmanToggle.isOn);
		bowlerListTable.gameObject.SetActive(bowlerToggle.isOn);
		subTable.gameObject.SetActive(subsToggle.isOn);
		SetTabContentStatus();
		UpdatePage();
	}

	private void SetTabContentStatus()
	{
		SetToggleState(batmanToggle);
		SetToggleState(bowlerToggle);
		SetToggleState(subsToggle);
	}

	/// <summary>
	/// Colours the first TextMeshPro label found under the toggle.
	/// </summary>
	private void SetToggleState(Toggle contentToggle)
	{
		if (contentToggle.isOn)
		{
			contentToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = enableFontColor;
		}
		else
		{
			contentToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = disableFontColor;
		}
	}
}
