/*
 * Fills and animates one player's match-report card: a front face with name, shirt number, jersey,
 * status icon, MVP marks and two stats, and a back face listing comments in the CommentUI slots.
 * SetBTData or SetBLData fills the front from a data object, then SetComments lays out the back
 * and decides whether the card can flip. The flip buttons call OnFlipCard, which runs a chain of
 * iTween scale tweens whose completion callbacks are named by string, so those method names must
 * stay as they are. isShowFrontCard and maxComments are shared between setup, OnEnable and the
 * flip chain.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ReportPerformanceNode : MonoBehaviour
{
    public enum PLAYERTYPE
    {
        BT,
        BL
    }

    public enum STATUS
    {
        /// <summary>
        /// NONE hides the status icon; the other values pick a sprite in SetStatus.
        /// </summary>
        NONE = 0,
        INJURY = 1,
        EXHAUST = 2,
    }

    [SerializeField] private PLAYERTYPE playerType;
    [SerializeField] private STATUS status;

    [SerializeField] private GameObject content;

    [Header("Frame")]
    [SerializeField] private Image primaryColorImage;
    [SerializeField] private Image secondaryColorImage;

    [Header("Front card")]
    [SerializeField] private GameObject frontCard;
    [SerializeField] private TextMeshProUGUI nameTitleText;
    [SerializeField] private Image nameTitleBg;
    [SerializeField] private SetJerseyTemplate setJerseyTemplate;
    [SerializeField] private TextMeshProUGUI numberText;
    [SerializeField] private Image statusImage;

    [SerializeField] private Image mvpCrownImage;

    [SerializeField] private Image mvpBgImage;
    [SerializeField] private Button flipFrontCardButton;
    [SerializeField] private RectTransform flipFrontCardButtonIcon;
    [SerializeField] private bool isMVP;

    [SerializeField] private TextMeshProUGUI ratingText;
    [SerializeField] private TextMeshProUGUI titleValue1Text;
    [SerializeField] private TextMeshProUGUI value1Text;
    [SerializeField] private TextMeshProUGUI titleValue2Text;
    [SerializeField] private TextMeshProUGUI value2Text;

    [Header("Status")]
    [SerializeField] private Sprite exhaustIcon;
    [SerializeField] private Sprite injuryIcon;

    [Header("Color")]
    [SerializeField] private Color titleBgBTColor;
    [SerializeField] private Color titleBgBLColor;
    [SerializeField] private Color titleTextBTColor;
    [SerializeField] private Color titleTextBLColor;
    [SerializeField] private Color ratingMVPColor;
    /// <summary>
    /// Needs at least five entries, with indexes 0 to 4 matching rating bands that start at 5, 6,
    /// 7, 8 and 9.
    /// </summary>
    [SerializeField] private Color[] ratingColors; //ratingValue:5.0 to 10.0

    [Header("Comments")]
    [SerializeField] private Sprite positiveIcon;
    [SerializeField] private Sprite negativeIcon;
    [SerializeField] private Sprite neutralIcon;
    [SerializeField] private RectTransform commentContent;
    /// <summary>
    /// Recomputed by SetComments as the summed heights of the comment rows it shows.
    /// </summary>
    [SerializeField] private float commentHeight;
    [SerializeField] private GameObject noComment;
    [SerializeField] private CommentUI[] commentUIs;
    /// <summary>
    /// Count of comments last passed to SetComments; OnEnable reads it to decide whether the front
    /// button can flip the card.
    /// </summary>
    [SerializeField] private int maxComments;

    [SerializeField] private RectTransform commentView;
    //comment title
    [SerializeField] private TextMeshProUGUI commentText;
    [SerializeField] private VerticalLayoutGroup verticalLayoutGroupComment;
    [SerializeField] private ScrollRect scrollrectComment;
    [SerializeField] private ShowShadowScroll showshadowScroll;
    [SerializeField] private RectTransform shadowUp;
    [SerializeField] private RectTransform shadowDown;


    [Header("Back Card")]
    [SerializeField] private GameObject backCard;
    [SerializeField] private Button flipBackCardButton;
    [SerializeField] private RectTransform backCardContent;

    [Header("Check")]
    [SerializeField] private float contentViewHeight;
    [SerializeField] private bool isShowFrontCard = true;
    /// <summary>
    /// Serves both as the content height for a single comment and as the height above which the
    /// comment list scrolls.
    /// </summary>
    [SerializeField] private float minContentViewHeight = 264;

    public void SetBTData(BTData data)
    {
        // Unpacks the data object into the field-by-field overload, then lays out its comments on
        // the back face.
        SetBTData(data.clubJerseyData, data.firstName, data.lastName, data.numShirt, data.isMVP, data.rating, data.runs, data.sr, data.isBat, data.status);
        SetComments(data.comments);
    }
    public void SetBLData(BLData data)
    {
        SetBLData(data.clubJerseyData, data.firstName, data.lastName, data.numShirt, data.isMVP, data.rating, data.wicketTaken, data.runlost, data.econ, data.status);
        SetComments(data.comments);
    }
    public void SetBTData(ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int runs, float sr, bool isBat, STATUS status)
    {
        playerType = PLAYERTYPE.BT;
        SetTitleColor(true);
        this.status = status;
        SetStatus(status);

        // With null jersey data, the frame colours and shirt pattern keep whatever they showed
        // before.
        if (clubJerseyData != null)
        {
            SetFrameColor(clubJerseyData.GetTeamPrimaryColor(), clubJerseyData.GetTeamSecondaryColer());
            setJerseyTemplate.SetShirtPattern(clubJerseyData);
        }

        // isMVP must be stored before SetRatingTextColor runs, because an MVP gets ratingMVPColor
        // instead of a band colour.
        this.isMVP = isMVP;
        mvpBgImage.gameObject.SetActive(isMVP);
        mvpCrownImage.gameObject.SetActive(isMVP);

        // Batter names are upper-cased here; SetBLData shows names as given.
        nameTitleText.text = $"{firstName.ToUpper()} {lastName.ToUpper()}";
        numberText.text = numShirt.ToString();

        SetRatingTextColor(rating);
        // One decimal place, so a rating of 8 shows as 8.0.
        ratingText.text = $"{rating:0.0}";
        titleValue1Text.text = "Runs";
        titleValue2Text.text = "SR";
        // When isBat is false both stats show a dash; runs and sr use the format 0, so an sr of
        // 133.3 shows as 133.
        value1Text.text = isBat ? $"{runs:0}" : "-";
        value2Text.text = isBat ? $"{sr:0}" : "-";
    }
    public void SetBLData(ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int wicketTaken, int runlost, float econ, STATUS status)
    {
        playerType = PLAYERTYPE.BL;
        SetTitleColor(false);
        this.status = status;
        SetStatus(status);

        if (clubJerseyData != null)
        {
            SetFrameColor(clubJerseyData.GetTeamPrimaryColor(), clubJerseyData.GetTeamSecondaryColer());
            setJerseyTemplate.SetShirtPattern(clubJerseyData);
        }

        this.isMVP = isMVP;
        mvpBgImage.gameObject.SetActive(isMVP);
        mvpCrownImage.gameObject.SetActive(isMVP);

        nameTitleText.text = $"{firstName} {lastName}";
        numberText.text = numShirt.ToString();

        SetRatingTextColor(rating);
        ratingText.text = $"{rating:0.0}";
        titleValue1Text.text = "Score";
        titleValue2Text.text = "ECON";
        // Shows wickets and runs conceded as a pair, so 3 and 24 give 3-24; econ 6.5 shows as
        // 6.50.
        value1Text.text = $"{wicketTaken}-{runlost}";
        value2Text.text = $"{econ:0.00}";
    }

    /// <summary>
    /// Fills the back face and sizes its scroll content. The card is first reset to its front face.
    /// Null or empty input shows the no-comment placeholder and disables flipping; input that fits
    /// into commentUIs fills slots in order, hides the rest and enables flipping; more comments
    /// than slots only logs an error, leaving the rows and flip button as they were.
    /// </summary>
    public void SetComments(Comment[] comments)
    {
        maxComments = comments != null ? comments.Length : 0;
        // Scrolling starts off and is turned on below only when the rows are taller than
        // minContentViewHeight.
        scrollrectComment.enabled = false;
        SetActiveFrontOrBackCard(true);

        if (comments == null || comments.Length == 0)
        {
            //set "No comments available"
            for (int i = 0; i < commentUIs.Length; i++)
            {
                commentUIs[i].SetActive(false);
            }
            noComment.SetActive(true);
            flipFrontCardButton.interactable = false;
            flipFrontCardButtonIcon.gameObject.SetActive(false);
        }
        else if (comments.Length <= commentUIs.Length)
        {
            commentHeight = 0;
            noComment.SetActive(false);
            maxComments = comments.Length;
            for (int i = 0; i < commentUIs.Length; i++)
            {
                if (i < comments.Length)
                {
                    // A direction matching none of these three keeps the slot's previous icon and
                    // text, but the slot is still shown and counted.
                    if (comments[i].direction == CommentDirection.Positive)
                    {
                        commentUIs[i].SetData(positiveIcon, comments[i].comment);
                    }
                    else if (comments[i].direction == CommentDirection.Negative)
                    {
                        commentUIs[i].SetData(negativeIcon, comments[i].comment);
                    }
                    else if (comments[i].direction == CommentDirection.Neutral)
                    {
                        commentUIs[i].SetData(neutralIcon, comments[i].comment);
                    }
                    commentUIs[i].SetActive(true);
                    // GetHeight measures the text just set, so the sum matches the row heights
                    // SetData applied.
                    commentHeight += commentUIs[i].GetHeight();
                }
                else
                {
                    commentUIs[i].SetActive(false);
                }
            }
            contentViewHeight = commentView.sizeDelta.y;
            if (contentViewHeight < minContentViewHeight)
            {
                contentViewHeight = minContentViewHeight;
            }
            // A single comment gets the full minimum height and is centred vertically instead of
            // sitting at the top.
            if (comments.Length == 1)
            {
                commentContent.sizeDelta = new Vector2(0, minContentViewHeight);
                verticalLayoutGroupComment.childAlignment = TextAnchor.MiddleLeft;
            }
            else
            {
                // Example: rows of 70, 100 and 100 sum to 270, which is more than the default 264
                // and turns scrolling on; rows of 70 and 100 give 170 and leave it off.
                commentContent.sizeDelta = new Vector2(0, commentHeight);
                verticalLayoutGroupComment.childAlignment = TextAnchor.UpperLeft;
                //if content length is more than content view max length, enable scroll
                if (commentHeight > minContentViewHeight)
                {
                    scrollrectComment.enabled = true;
                }
            }

            flipFrontCardButton.interactable = true;
            flipFrontCardButtonIcon.gameObject.SetActive(true);
        }
        else
        {
            Debug.LogError("Over 5 comment can't show.");
        }
    }
    void Start()
    {
        showshadowScroll.enabled = false;
        // Both faces' buttons use the same handler, which picks the direction from
        // isShowFrontCard.
        flipFrontCardButton.onClick.AddListener(OnFlipCard);
        flipBackCardButton.onClick.AddListener(OnFlipCard);
    }
    void OnEnable()
    {
        // Each time the card is enabled it returns to the front face. The front button works only
        // if the last SetComments call had comments, and the back button stays off until a flip to
        // the back finishes.
        SetActiveFrontOrBackCard(true);

        if (maxComments == 0)
        {
            flipFrontCardButton.interactable = false;
        }
        else
        {
            flipFrontCardButton.interactable = true;
        }

        flipBackCardButton.interactable = false;
    }
    public void OnFlipCard()
    {
        if (isShowFrontCard)
        {
            AnimStartFilpToBack();
        }
        else
        {
            AnimStartFilpToFront();
        }
    }

    /// <summary>
    /// Picks the rating colour by band. Ratings from 5 up to below 6 use index 0, and each whole
    /// point adds one, so 7.4 uses index 2 and 9 or more uses index 4. Below 5, or with fewer than
    /// five colours, it logs an error and keeps the current colour.
    /// </summary>
    void SetRatingTextColor(float value)
    {
        if (isMVP)
        {
            ratingText.color = ratingMVPColor;
            return;
        }
        if (ratingColors.Length < 5)
        {
            Debug.LogError("Out of range. Check ratingColors Array!");
            return;
        }

        if (value >= 9f)
        {
            ratingText.color = ratingColors[4];
        }
        else if (value >= 8f)
        {
            ratingText.color = ratingColors[3];
        }
        else if (value >= 7f)
        {
            ratingText.color = ratingColors[2];
        }
        else if (value >= 6f)
        {
            ratingText.color = ratingColors[1];
        }
        else if (value >= 5f)
        {
            ratingText.color = ratingColors[0];
        }
        else
        {
            Debug.LogError("Rating Value should be 5.0 to 10.0");
        }

    }
    /// <summary>
    /// Parses HTML-style colour strings such as #RRGGBB; a string that fails to parse leaves that
    /// image's colour unchanged.
    /// </summary>
    void SetFrameColor(string primaryColorStr, string secondaryColorStr)
    {
        Color color;
        if (ColorUtility.TryParseHtmlString(primaryColorStr, out color))
        {
            primaryColorImage.color = color;
        }
        if (ColorUtility.TryParseHtmlString(secondaryColorStr, out color))
        {
            secondaryColorImage.color = color;
        }
    }
    /// <summary>
    /// Keeps isShowFrontCard in step with the active face, because OnFlipCard relies on it.
    /// </summary>
    void SetActiveFrontOrBackCard(bool isFront)
    {
        isShowFrontCard = isFront;
        frontCard.SetActive(isFront);
        backCard.SetActive(!isFront);
    }
    void SetTitleColor(bool isBT)
    {
        if (isBT)
        {
            nameTitleBg.color = titleBgBTColor;
            nameTitleText.color = titleTextBTColor;
        }
        else
        {
            nameTitleBg.color = titleBgBLColor;
            nameTitleText.color = titleTextBLColor;
        }
    }
    void SetStatus(STATUS status)
    {
        // The image is turned on first so INJURY and EXHAUST show even after NONE had hidden it;
        // NONE then turns it off again.
        statusImage.gameObject.SetActive(true);

        switch (status)
        {
            case STATUS.NONE:
                statusImage.gameObject.SetActive(false);
                break;
            case STATUS.INJURY:
                statusImage.sprite = injuryIcon;
                break;
            case STATUS.EXHAUST:
                statusImage.sprite = exhaustIcon;
                break;
        }
    }

    /// <summary>
    /// First half of the flip from back to front. The back stays visible while content shrinks
    /// horizontally to zero over 0.3 s, and the back button is disabled so a second tap can't start
    /// another flip midway.
    /// </summary>
    void AnimStartFilpToFront()
    {
        mvpCrownImage.gameObject.SetActive(isMVP);
        content.transform.localScale = new Vector3(1, 1, 1);

        SetActiveFrontOrBackCard(false);

        flipBackCardButton.interactable = false;

        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(0, 1, 1));
        ht.Add("easeType", iTween.EaseType.easeInSine);
        ht.Add("time", 0.3f);
        // iTween invokes this callback by name on oncompletetarget, so the string must match the
        // method name exactly.
        ht.Add("oncomplete", "AnimSwicthBackToFront");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(content, ht);
    }

    /// <summary>
    /// Second half: while the content is at zero width it swaps to the front face, then grows it
    /// back to full width. The crown stays hidden while the card turns.
    /// </summary>
    void AnimSwicthBackToFront()
    {
        //disable mvp crown
        mvpCrownImage.gameObject.SetActive(false);

        //switch content
        SetActiveFrontOrBackCard(true);

        // Sets the start of the growing tween explicitly at zero width.
        content.transform.localScale = new Vector3(0, 1, 1);

        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(1, 1, 1));
        ht.Add("easeType", iTween.EaseType.easeInSine);
        ht.Add("time", 0.3f);
        ht.Add("oncomplete", "AnimEndFilpToFront");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(content, ht);
    }

    /// <summary>
    /// Restores full scale and the crown for an MVP, and re-enables the front button that
    /// AnimStartFilpToBack disabled.
    /// </summary>
    void AnimEndFilpToFront()
    {
        //enable mvp crown
        mvpCrownImage.gameObject.SetActive(isMVP);
        content.transform.localScale = new Vector3(1, 1, 1);

        flipFrontCardButton.interactable = true;
    }

    /// <summary>
    /// Mirrors AnimStartFilpToFront in the other direction: the front stays shown while shrinking,
    /// and the front button is disabled until a later flip back to the front ends.
    /// </summary>
    void AnimStartFilpToBack()
    {
        mvpCrownImage.gameObject.SetActive(isMVP);
        content.transform.localScale = new Vector3(1, 1, 1);
        
        SetActiveFrontOrBackCard(true);

        flipFrontCardButton.interactable = false;

        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(0, 1, 1));
        ht.Add("easeType", iTween.EaseType.easeInSine);
        ht.Add("time", 0.3f);
        ht.Add("oncomplete", "AnimSwicthFrontToBack");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(content, ht);
    }

    void AnimSwicthFrontToBack()
    {
        //disable mvp crown
        mvpCrownImage.gameObject.SetActive(false);

        //switch content
        SetActiveFrontOrBackCard(false);

        content.transform.localScale = new Vector3(0, 1, 1);

        Hashtable ht = new Hashtable();
        ht.Add("scale", new Vector3(1, 1, 1));
        ht.Add("easeType", iTween.EaseType.easeInSine);
        ht.Add("time", 0.3f);
        ht.Add("oncomplete", "AnimEndFilpToBack");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(content, ht);
    }

    /// <summary>
    /// Enables the back button only now, so the user can flip back only after the turn completes.
    /// </summary>
    void AnimEndFilpToBack()
    {
        //enable mvp crown
        mvpCrownImage.gameObject.SetActive(isMVP);
        content.transform.localScale = new Vector3(1, 1, 1);

        flipBackCardButton.interactable = true;
    }

    /// <summary>
    /// One comment row on the back face; SetData and GetHeight size the row to its wrapped text.
    /// </summary>
    [System.Serializable]
    public class CommentUI
    {
        public Image icon_front;
        public Image icon_back;
        public TextMeshProUGUI info;
        public RectTransform commentGroup;

        float commentHeightMin = 70;
        float commentWidth = 270;
        float top = 10;

        public float GetHeight()
        {
            // Preferred text height at a fixed width of 270, plus 10 of padding above and below,
            // and never less than 70. Text measuring 30 gives 70; text measuring 80 gives 100.
            return Mathf.Max(info.GetPreferredValues(info.text, commentWidth, Mathf.Infinity).y + top * 2, commentHeightMin);
        }

        public void SetData(Sprite imageIcon, string commment)
        {
            icon_front.sprite = imageIcon;
            icon_back.sprite = imageIcon;
            info.text = commment;
            // Keeps the current width and sets the height from the new text.
            commentGroup.sizeDelta = new Vector2(commentGroup.rect.width, GetHeight());
        }

        public void SetActive(bool isActive)
        {
            // Toggles the row group and icon_front; icon_back is left as is.
            commentGroup.gameObject.SetActive(isActive);
            icon_front.gameObject.SetActive(isActive);
        }
    }

    #region Struct

    /// <summary>
    /// One comment text and the direction that picks its icon.
    /// </summary>
    [System.Serializable]
    public class Comment
    {
        public CommentDirection direction;
        public string comment;
    }

    /// <summary>
    /// Serializable holder unpacked by SetBTData; SetData fills every field, comments included.
    /// </summary>
    [System.Serializable]
    public class BTData
    {
        public ClubJerseyData clubJerseyData;
        public string firstName;
        public string lastName;
        public int numShirt;
        public bool isMVP;
        public float rating;
        public int runs;
        public float sr;
        public bool isBat;
        public STATUS status;

        public Comment[] comments;

        public void SetData(ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int runs, float sr, bool isBat, STATUS status, Comment[] comments)
        {
            this.clubJerseyData = clubJerseyData;
            this.firstName = firstName;
            this.lastName = lastName;
            this.numShirt = numShirt;
            this.isMVP = isMVP;
            this.rating = rating;
            this.runs = runs;
            this.sr = sr;
            this.isBat = isBat;
            this.status = status;
            this.comments = comments;
        }
    }

    [System.Serializable]
    public class BLData
    {
        public ClubJerseyData clubJerseyData;
        public string firstName;
        public string lastName;
        public int numShirt;
        public bool isMVP;
        public float rating;
        public int score;
        public int runlost;
        public float econ;
        public int wicketTaken;
        public STATUS status;

        public Comment[] comments;

        /// <summary>
        /// The parameter order here is score, runlost, wicketTaken, econ, which differs from
        /// SetBLData's wicketTaken, runlost, econ, so pass arguments in the order shown here.
        /// </summary>
        public void SetData(ClubJerseyData clubJerseyData, string firstName, string lastName, int numShirt, bool isMVP, float rating, int score, int runlost, int wicketTaken, float econ, STATUS status, Comment[] comments)
        {
            this.clubJerseyData = clubJerseyData;
            this.firstName = firstName;
            this.lastName = lastName;
            this.numShirt = numShirt;
            this.isMVP = isMVP;
            this.rating = rating;
            this.score = score;
            this.runlost = runlost;
            this.wicketTaken = wicketTaken;
            this.econ = econ;
            this.status = status;
            this.comments = comments;
        }

    }

    #endregion

}
