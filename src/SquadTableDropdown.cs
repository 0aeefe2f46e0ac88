/*
 * Shows a UI Dropdown whose option labels are localized from the Mapping list of node types,
 * relabelling them on every language change, and passes a chosen index on to the squad content's
 * sub-table switch. The last instance to run Awake is reachable through the static Instance
 * accessor.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SquadTableDropdown : MonoBehaviour
{
    public Dropdown Dropdown;
    public List<TablePage.NodeType> Mapping;

    [SerializeField] private SquadTableContent squadContent;

    private static SquadTableDropdown instance;
    public static SquadTableDropdown Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        UpdateText();
        Singleton<LocalizationManager>.Instance.OnLanguageChange += UpdateText;
    }

    void OnDestroy()
    {
        Singleton<LocalizationManager>.Instance.OnLanguageChange -= UpdateText;
    }

    public void ChangePage(int n)
    {
        squadContent.ChangeSubTable(n);
    }

    void UpdateText()
    {
        LocalizeUtil.Localize(Dropdown, (i) =>
        {
            // The label key for option i is Mapping[i]'s enum name in lower case, so an index past
            // the end of Mapping throws.
            return Mapping[i].ToString().ToLower();
        });
    }

    public void ShowDropdown()
    {
        instance.gameObject.SetActive(true);
    }

    public void HideDropdown()
    {
        instance.gameObject.SetActive(false);
    }
}
