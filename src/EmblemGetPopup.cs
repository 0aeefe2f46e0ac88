/*
 * Shows a given emblem with a congratulation sound, and each time the popup is disabled asks the
 * top menu to show a backdrop message. The message is a purchase notice unless SetBackDropText
 * replaces it beforehand.
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json.Linq;

public class EmblemGetPopup : BasePopup
{
    #region Inspector
    [SerializeField]
    private SetEmblemTemplate Emblem;
    [SerializeField]
    private TextMeshProUGUI TitleText;
    [SerializeField]
    private UnityEngine.UI.Button facebookShareButton;
    #endregion

    private string BackDropText = "Item purchased successfully";

    private void Start()
    {
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    public void SetEmblemData(ClubEmblemData data)
    {
        SoundManager.Instance.Play("congrat");
        Emblem.SetEmblemPattern(data);
    }

    public void SetBackDropText(string backDropText)
    {
        BackDropText = backDropText;
    }

    public void SetTitleText(string titleText)
    {
        TitleText.text = titleText;
    }

    private void OnDisable()
    {
        // Runs on every disable, so the message appears each time the popup closes.
        TopMenu.Instance.Menu.SetBackDropPopupText(BackDropText);
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
    }

    public void OnFacebookShareButtonClicked()
    {
    }
}
