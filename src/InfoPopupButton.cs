/*
 * Clicking the serialized button spawns the InfoPopup popup through UIManager, but only while
 * TopMenu's current page is one of the listed page names; on any other page the click does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPopupButton : MonoBehaviour
{
    [SerializeField]
    private Button infoButton;

    private void Start()
    {
        infoButton.onClick.AddListener(open);
    }

    public void open()
    {
        string currentPage = TopMenu.Instance.Menu.CurrentPage;
        // Names are matched exactly and case-sensitively.
        if (currentPage == "home" ||
            currentPage == "squad" ||
            currentPage == "training" ||
            currentPage == "fixture" ||
            currentPage == "club" ||
            currentPage == "finance" ||
            currentPage == "ground" ||
            currentPage == "club_shop" ||
            currentPage == "transfer" ||
            currentPage == "agency")
        {
            InfoPopup instance = (InfoPopup)UIManager.inst.SpawnPopup("InfoPopup");
        }
    }
}
