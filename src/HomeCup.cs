/*
 * Sets the fixed "CUP" and "PLAY NOW" labels and makes the cup and trophy buttons both open the
 * "cup" page in the top menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using TMPro;

public class HomeCup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI cupText;
    [SerializeField] private TextMeshProUGUI playNowText;
    [SerializeField] private Button trophyButton;
    [SerializeField] private Button cupButton;

    /// <summary>
    /// Both buttons share one handler, so either opens the same page.
    /// </summary>
    private void Start()
    {
        cupButton.onClick.AddListener(OpenCup);
        trophyButton.onClick.AddListener(OpenCup);
        cupText.text = "CUP";
        playNowText.text = "PLAY NOW";

    }

    public void OpenCup()
    {
        TopMenu.Instance.Menu.OpenPage("cup");
    }
}
