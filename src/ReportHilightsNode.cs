/*
 * Renders one highlight row with a home half and an away half. The caller fills a side through
 * SetHomeHilightNodeData or SetAwayHilightNodeData and shows or hides each half with the enable
 * methods. SetHilightNode writes the over and ball numbers, then, depending on the HilightState,
 * picks icons and fills one or two name slots located by child path, hiding the groups the state
 * does not use. Inning keeps the inning from the most recent fill of either side.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReportHilightsNode : MonoBehaviour
{
    /// <summary>
    /// Every value here has its own case in SetHilightNode.
    /// </summary>
    public enum HilightState
    {
        BallFour,
        BallSix,
        WicketOut,
        CatcherBowler,
        StumpOut,
        BowlOut,
        Injury,
        Substution,
        RunsOut,
        StartCoinHead,
        StartCoinTail,
    }
    /// <summary>
    /// Each half is expected to contain the child paths used in SetHilightNode, such as
    /// "OverGroup/OverButton/OverText", "IconGroup1/Icon" and "NameGroup2/NameText". A missing path
    /// makes Find return null and the call throws.
    /// </summary>
    [SerializeField] private RectTransform homeHilightNode = null;
    [SerializeField] private RectTransform awayHilightNode = null;
    [SerializeField] private Sprite ballFourSprite = null;
    [SerializeField] private Sprite ballSixSprite = null;
    [SerializeField] private Sprite wicketOutSprite = null;
    [SerializeField] private Sprite catchSprite = null;
    [SerializeField] private Sprite injurySprite = null;
    [SerializeField] private Sprite substutionSprite = null;
    [SerializeField] private Sprite ballSprite = null;
    [SerializeField] private Sprite runOutSprite = null;
    [SerializeField] private Sprite startSpriteHead = null;
    [SerializeField] private Sprite startSpriteTail = null;

    /// <summary>
    /// Overwritten on every fill, so after filling both sides it holds the inning passed in the
    /// last call.
    /// </summary>
    public int Inning { get; private set; }

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetHomeHilightNodeEnable(bool isEnable)
    {
        this.homeHilightNode.gameObject.SetActive(isEnable);
    }

    public void SetAwayHilightNodeEnable(bool isEnable)
    {
        this.awayHilightNode.gameObject.SetActive(isEnable);
    }

    /// <summary>
    /// The vs argument reaches SetHilightNode as substituteName and is only displayed for the
    /// Substution state. When state is omitted, it defaults to BallFour.
    /// </summary>
    public void SetHomeHilightNodeData(int inning, int over, int ball, string firstName, string secondName = null,
        string vs = null, HilightState state = HilightState.BallFour)
    {
        SetHilightNode(this.homeHilightNode, inning, over, ball, firstName, secondName, vs, state);
    }

    public void SetAwayHilightNodeData(int inning, int over, int ball, string firstName, string secondName = null,
        string vs = null, HilightState state = HilightState.BallFour)
    {
        SetHilightNode(this.awayHilightNode, inning, over, ball, firstName, secondName, vs, state);
    }

    /// <summary>
    /// When there is no second name, or the two names are equal, both names are returned untouched
    /// and untrimmed. Otherwise each is shortened to at most 12 characters by
    /// PlayerUtils.TrimNameIfTooLong. firstName must be non-null whenever secondName is set,
    /// because Equals is called on it.
    /// </summary>
    private void GetProperDisplayedNameForPlayers(string firstName, string secondName,
        out string displayedFirstName, out string displayedSecondName)
    {
        if (secondName == null || firstName.Equals(secondName))
        {
            displayedFirstName = firstName;
            displayedSecondName = secondName;
            return;
        }

        int maxCharacters = 12;
        displayedFirstName = PlayerUtils.TrimNameIfTooLong(firstName, maxCharacters);
        displayedSecondName = PlayerUtils.TrimNameIfTooLong(secondName, maxCharacters);
    }

    private void SetHilightNode(RectTransform hilightNode, int inning, int over, int ball,
        string firstName, string secondName, string substituteName, HilightState state)
    {
        Inning = inning;

        // Over and ball are written the same way for every state.
        hilightNode.Find("OverGroup/OverButton/OverText").GetComponent<Text>().text = over.ToString();
        hilightNode.Find("OverGroup/OverButton/BallText").GetComponent<Text>().text = ball.ToString();

        string properFirstName = null;
        string properSecondName = null;

        switch(state)
        {
            // Single-player states show one icon and one name, and hide the second icon and name
            // group. The TransferNameText under NameGroup2 is also turned off, so it stays off if
            // that group is shown later.
            case HilightState.BallFour:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = ballFourSprite;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = firstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            case HilightState.BallSix:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = ballSixSprite;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = firstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            case HilightState.WicketOut:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = wicketOutSprite;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = firstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            // Uses the catch icon. The second icon group is hidden, but NameGroup2's text is still
            // filled. This case does not change whether NameGroup2 is active.
            case HilightState.BowlOut:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = catchSprite;
                // The string != operator compares values. When both names match, the first name
                // group is hidden and the single name appears only through NameGroup2.
                hilightNode.Find("NameGroup1").gameObject.SetActive(firstName != secondName);
                GetProperDisplayedNameForPlayers(firstName, secondName, out properFirstName, out properSecondName);
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = properFirstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/NameText").GetComponent<Text>().text = properSecondName;
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            // The names are swapped relative to the argument order. For first name X and second
            // name Y, the row shows the catch icon with Y, then the ball icon with X.
            case HilightState.CatcherBowler:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = catchSprite;
                hilightNode.Find("NameGroup1").gameObject.SetActive(firstName != secondName);
                GetProperDisplayedNameForPlayers(firstName, secondName, out properFirstName, out properSecondName);
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = properSecondName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2/Icon").GetComponent<Image>().sprite = ballSprite;
                hilightNode.Find("NameGroup2/NameText").GetComponent<Text>().text = properFirstName;
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            // Keeps the argument order: the catch icon with the first name, then the run-out icon
            // with the second name.
            case HilightState.StumpOut:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = catchSprite;
                hilightNode.Find("NameGroup1").gameObject.SetActive(firstName != secondName);
                GetProperDisplayedNameForPlayers(firstName, secondName, out properFirstName, out properSecondName);
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = properFirstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2/Icon").GetComponent<Image>().sprite = runOutSprite;
                hilightNode.Find("NameGroup2/NameText").GetComponent<Text>().text = properSecondName;
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            case HilightState.Injury:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = injurySprite;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = firstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            // The only state that shows TransferNameText, filled with the substitute name. The
            // second icon and name group are hidden.
            case HilightState.Substution:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = substutionSprite;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = firstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(true);
                hilightNode.Find("NameGroup1/TransferNameText").GetComponent<Text>().text = substituteName;
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                break;
            case HilightState.RunsOut:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = runOutSprite;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = firstName;
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            // Coin-start states ignore the player names and show the localized "started" text. The
            // head or tail icon reflects the state.
            case HilightState.StartCoinHead:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = startSpriteHead;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.started);
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
            case HilightState.StartCoinTail:
                hilightNode.Find("IconGroup1/Icon").GetComponent<Image>().sprite = startSpriteTail;
                hilightNode.Find("NameGroup1/NameText").GetComponent<Text>().text = LocalizationManager.Instance.GetText(LocalizationKeys.Match.started);
                hilightNode.Find("NameGroup1/TransferNameText").gameObject.SetActive(false);
                hilightNode.Find("IconGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2").gameObject.SetActive(false);
                hilightNode.Find("NameGroup2/TransferNameText").gameObject.SetActive(false);
                break;
        }
    }
}
