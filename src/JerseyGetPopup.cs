/*
 * Shows a purchased jersey with a congratulation sound. When the popup closes, it passes its
 * backdrop text to the top menu and plays the backdrop popup. The text defaults to a
 * purchase-success message, and a value set through SetBackDropText stays for later openings.
 */
using UnityEngine;
using UnityEngine.UI;

public class JerseyGetPopup : BasePopup
{
    [SerializeField]
    private SetJerseyTemplate Jersey;
    [SerializeField]
    private TMPro.TextMeshProUGUI TitleText;

    [SerializeField]
    private Button facebookShareButton;
    private string BackDropText = "Item purchased successfully";

    // Start is called before the first frame update
    void Start()
    {
        facebookShareButton.onClick.AddListener(OnFacebookShareButtonClicked);
    }

    public void SetJerseyData(ClubJerseyData data)
    {
        SoundManager.Instance.Play("congrat"); 
        Jersey.SetShirtPattern(data);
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
        // This runs on every disable, so the backdrop appears however the popup is closed.
        TopMenu.Instance.Menu.SetBackDropPopupText(BackDropText);
        TopMenu.Instance.Menu.PlayShowBackDropPopup();
    }

    public void OnFacebookShareButtonClicked()
    {
    }
}
