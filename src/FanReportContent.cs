/*
 * Builds a supporter report panel that shows how much support each side has, in either a normal
 * layout or a final-round layout chosen by isFinalRound. SetFanAttendance starts a report: it
 * clears every supporter container, resets the per-side totals and seeds them with a
 * stadium-attendance share. Manager and fan nodes are then added to a side, and each one raises
 * that side's total. calculateNewPercentSupport turns the gap between the totals into a leading
 * side and a percentage. Update then eases the displayed percentage toward that value over ten
 * frames, using the anim fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FanReportContent : MonoBehaviour {
    /// <summary>
    /// Normal-layout widgets, shown under NormalContent when isFinalRound is false.
    /// </summary>
    [SerializeField] SetEmblemTemplate homeBadge;
    [SerializeField] SetEmblemTemplate awayBadge;
    [SerializeField] TextMeshProUGUI homeSupporterTitle;
    [SerializeField] TextMeshProUGUI awaySupporterTitle;
    [SerializeField] TextMeshProUGUI totalPercent;
    [SerializeField] TextMeshProUGUI teamText;
    [SerializeField] RectTransform homeSupporterContent;
    [SerializeField] RectTransform awaySupporterContent;
    [SerializeField] GameObject NormalContent;


    /// <summary>
    /// Final-layout counterparts, plus the attendance readout that only this layout has, shown
    /// under FinalContent.
    /// </summary>
    [SerializeField] SetEmblemTemplate homeBadgeFinal;
    [SerializeField] SetEmblemTemplate awayBadgeFinal;
    [SerializeField] TextMeshProUGUI homeSupporterTitleFinal;
    [SerializeField] TextMeshProUGUI awaySupporterTitleFinal;
    [SerializeField] TextMeshProUGUI totalPercentFinal;
    [SerializeField] TextMeshProUGUI teamTextFinal;
    [SerializeField] RectTransform homeSupporterContentFinal;
    [SerializeField] RectTransform awaySupporterContentFinal;
    [SerializeField] TextMeshProUGUI attendenceDescFinal;
    [SerializeField] TextMeshProUGUI attendencePercentFinal;
    [SerializeField] Image attendenceImage;
    [SerializeField] GameObject FinalContent;

    [Header("SupporterNode")]
    [SerializeField] SupporterReportNode supporterNode;

    /// <summary>
    /// Points a manager adds to their side's total. It can be edited in the Inspector, unlike the
    /// fan and attendance weights below.
    /// </summary>
    [SerializeField] int managerPercentValue = 8;
    /// <summary>
    /// Points each fan node adds to its side's total.
    /// </summary>
    int fansPercentValue = 4;
    /// <summary>
    /// Attendance points for a full stadium. The attendance share scales linearly from 0 up to this
    /// value.
    /// </summary>
    int attendentPercentMaxValue = 10;

    enum SIDE { NONE, HOME, AWAY };
    bool homeHasSupport;
    bool awayHasSupport;
    bool isFinalRound;
    /// <summary>
    /// Current gap between the side totals, which is non-negative after calculateNewPercentSupport.
    /// It is the target of the percentage animation.
    /// </summary>
    int percentSupport;
    int homeTotalPercent;
    int awayTotalPercent;
    int attendentPercent;

    /// <summary>
    /// Nodes created by the Populate methods. Home and away both append to this one list.
    /// </summary>
    List<SupporterReportNode> supporterNodesList = new List<SupporterReportNode>();

    /// <summary>
    /// Shows exactly one of the two layouts each time the panel is enabled, based on isFinalRound
    /// at that moment.
    /// </summary>
    private void OnEnable() {
        NormalContent.SetActive(!isFinalRound);
        FinalContent.SetActive(isFinalRound);
    }

    #region Populate Functions
    /// <summary>
    /// Starts a new report. It passes no sprite, so the final-layout attendance image keeps its
    /// current sprite.
    /// </summary>
    public void SetFanAttendance(int fans, int capacity) {
        setAttendenceStarter(null, fans, capacity);
    }

    /// <summary>
    /// Creates a node only for positions at or past the number already tracked in
    /// supporterNodesList and appends each new one, so earlier nodes are reused rather than
    /// duplicated.
    /// </summary>
    public void PopulateHomeSupporter() {

        List<string> homeSupporters = new List<string>();

        int count = 0;
        int homeSupporterCount = supporterNodesList.Count;

        foreach (var supporter in homeSupporters) {

            if (count >= homeSupporterCount) {
                SupporterReportNode newSupporterNode = addHomeSupporterNode();
                supporterNodesList.Add(newSupporterNode);
            }

            count++;
        }
    }

    /// <summary>
    /// Same scheme as PopulateHomeSupporter, but new nodes go under the away container. The count
    /// it compares against also includes nodes added for the home side.
    /// </summary>
    public void PopulateAwaySupporter() {

        List<string> awaySupporters = new List<string>();

        int count = 0;
        int awaySupporterCount = supporterNodesList.Count;

        foreach (var supporter in awaySupporters) {

            if (count >= awaySupporterCount) {
                SupporterReportNode newSupporterNode = addAwaySupporterNode();
                supporterNodesList.Add(newSupporterNode);
            }

            count++;
        }
    }

    /// <summary>
    /// Instantiates the node prefab under the normal home container. SetParent with
    /// worldPositionStays false keeps the prefab's local values, and position and scale are then
    /// reset explicitly.
    /// </summary>
    SupporterReportNode addHomeSupporterNode() {
        var newSupporterNode = Instantiate(supporterNode);
        newSupporterNode.transform.SetParent(homeSupporterContent, false);
        newSupporterNode.transform.localPosition = Vector3.zero;
        newSupporterNode.transform.localScale = Vector3.one;
        return newSupporterNode;
    }

    /// <summary>
    /// Same as addHomeSupporterNode, but under the normal away container.
    /// </summary>
    SupporterReportNode addAwaySupporterNode() {
        var newSupporterNode = Instantiate(supporterNode);
        newSupporterNode.transform.SetParent(awaySupporterContent, false);
        newSupporterNode.transform.localPosition = Vector3.zero;
        newSupporterNode.transform.localScale = Vector3.one;
        return newSupporterNode;
    }

    void test() {
        StartCoroutine(testAdd());
    }

    /// <summary>
    /// Plays a scripted sequence one second apart and recalculates after each add. From zero
    /// totals, the normal branch ends at home 20 vs away 8, shown as +12% for home. The final
    /// branch ends at home 20 vs away 24, so the difference is negated and shown as +4% for away.
    /// </summary>
    IEnumerator testAdd() {

        yield return new WaitForSeconds(1);
        if (isFinalRound) {
            addFanNode(null, "fanName 0", fansPercentValue, SIDE.HOME);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addManagerNode(null, "Manager 1", managerPercentValue, SIDE.HOME, true);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 1", fansPercentValue, SIDE.HOME);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 2", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 3", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 4", fansPercentValue, SIDE.HOME);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 3", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 3", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 3", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 3", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
        }
        else {
            addFanNode(null, "fanName 0", fansPercentValue, SIDE.HOME);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 1", fansPercentValue, SIDE.HOME);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addManagerNode(null, "Manager1", managerPercentValue, SIDE.HOME, true);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 2", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 3", fansPercentValue, SIDE.AWAY);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
            addFanNode(null, "fanName 4", fansPercentValue, SIDE.HOME);
            calculateNewPercentSupport();
            yield return new WaitForSeconds(1);
        }

    }

    /// <summary>
    /// Eases by frame count: each frame adds one step until ten steps have run, then one more frame
    /// snaps to the exact target. The snap matters because float steps can land just below the
    /// target and the int cast truncates. For example, 0 to 7 steps by 0.7 and displays 0, 1, 2, 2,
    /// 3 and so on, and a final 6.9999 would read 6. Speed depends on frame rate, not time.
    /// </summary>
    void Update() {
        if (isAnimPercent) {

            if (animCount >= 10) {
                animPercentSupport = percentSupport;
                setSupportPercent(percentSupport);
                isAnimPercent = false;
                animCount = 0;
            } else {
                animSupportPerecent(diffAnimPercent);
                setSupportPercent((int)animPercentSupport);

            }
        }
    }

    /// <summary>
    /// Animation state: the displayed fractional value, whether easing is running, the steps taken
    /// so far and the per-frame step.
    /// </summary>
    float animPercentSupport;
    bool isAnimPercent;
    int animCount;
    float diffAnimPercent;
    #endregion

    /// <summary>
    /// Home minus away decides the side, and a tie counts as home. When away leads, the difference
    /// is negated so percentSupport stays positive: home 8 and away 20 give -12, shown as +12% for
    /// away. Call this after any change to the totals, because adding nodes does not refresh the
    /// display.
    /// </summary>
    void calculateNewPercentSupport() {
        var diff = homeTotalPercent - awayTotalPercent;

        if (diff >= 0)
            setSupportSide(SIDE.HOME);
        else {
            diff *= -1;
            setSupportSide(SIDE.AWAY);
        }

        percentSupport = diff;
        startAnimate(percentSupport);

    }

    /// <summary>
    /// Splits the distance from the currently displayed value into ten equal steps. A call made
    /// mid-animation therefore continues from wherever the display has reached instead of jumping.
    /// </summary>
    void startAnimate(float nextValue) {
        diffAnimPercent = (nextValue - animPercentSupport) / 10;
        animCount = 0;
        isAnimPercent = true;
    }

    void animSupportPerecent(float diff) {
        animCount += 1;
        animPercentSupport += diff;
    }

    #region Set API
    /// <summary>
    /// Stores the badge reference and title text in the fields selected by isFinalRound.
    /// </summary>
    void setHomeTeam(SetEmblemTemplate badge, string teamTitle) {

        if (isFinalRound) {
            awayBadge = badge;
            awaySupporterTitle.text = teamTitle;
        }
        else {
            homeBadge = badge;
            homeSupporterTitle.text = teamTitle;
        }
    }
    void setAwayTeam(SetEmblemTemplate badge, string teamTitle) {
        if (isFinalRound) {
            awayBadgeFinal = badge;
            awaySupporterTitleFinal.text = teamTitle;
        }
        else {
            homeBadgeFinal = badge;
            homeSupporterTitleFinal.text = teamTitle;
        }
    }

    /// <summary>
    /// Writes the magnitude with a leading plus. The side is shown separately by setSupportSide, so
    /// Mathf.Abs drops any sign in the argument.
    /// </summary>
    void setSupportPercent(int percentSupport) {

        if (isFinalRound) {
            totalPercentFinal.text = "+" + Mathf.Abs(percentSupport) + "%";

        }
        else {
            totalPercent.text = "+" + Mathf.Abs(percentSupport) + "%";

        }

    }

    /// <summary>
    /// Only HOME yields the home label. AWAY and NONE both fall through to the away label.
    /// </summary>
    void setSupportSide(SIDE sideSupport) {

        string teamSupportSide = string.Empty;

        if (sideSupport == SIDE.HOME)
            teamSupportSide = "for home";
        else
            teamSupportSide = "for away";

        if (isFinalRound) {
            teamTextFinal.text = teamSupportSide;
        }
        else {
            teamText.text = teamSupportSide;
        }
    }

    /// <summary>
    /// Resets all report state (nodes, HasSupport flags and totals) before seeding the report with
    /// attendance, then recalculates so the display reflects the seed.
    /// </summary>
    void setAttendenceStarter(Sprite attendenceImage, float fanNumber, float maximumFan) {
        clearAllFanNodes();
        homeHasSupport = false;
        awayHasSupport = false;
        homeTotalPercent = awayTotalPercent = 0;
        // The fan ratio is scaled to attendentPercentMaxValue and truncated. For example, 30000 of
        // 40000 gives 10 * 0.75 = 7.5, stored as 7.
        attendentPercent = (int)(attendentPercentMaxValue * fanNumber / maximumFan);
        setSupportPercent(0);

        // In the final layout, attendance only appears on its own readout and both sides start
        // with a placeholder. In the normal layout, it counts toward the home total and appears as
        // the first home node.
        if (isFinalRound == true) {
            addNoSupportNode(SIDE.HOME);
            addNoSupportNode(SIDE.AWAY);
            setAttendenceFinal(attendenceImage, fanNumber, maximumFan, attendentPercent);
        }
        else {
            // Added before the recalculation so it is included. The attendance node itself does
            // not touch the totals.
            homeTotalPercent += attendentPercent;

            addAttendenceNode(attendenceImage, fanNumber, maximumFan, attendentPercent, SIDE.HOME);
            addNoSupportNode(SIDE.AWAY);


        }

        calculateNewPercentSupport();

    }

    /// <summary>
    /// Keeps the existing sprite when none is supplied. The counts are shown as fans/capacity via
    /// FormatNumberToKilo, and the share as a whole percent.
    /// </summary>
    void setAttendenceFinal(Sprite attendenceImage, float fanNumber, float maximumFan, int attendentPercent) {

        if (attendenceImage != null) {
            this.attendenceImage.sprite = attendenceImage;
        }

        attendenceDescFinal.text = fanNumber.FormatNumberToKilo() + "/" + maximumFan.FormatNumberToKilo();
        attendencePercentFinal.text = attendentPercent + "%";
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so enumerating each container's children while
    /// destroying them still visits every child.
    /// </summary>
    void clearAllFanNodes() {
        foreach (Transform t in awaySupporterContentFinal.transform) {
            Destroy(t.gameObject);
        }

        foreach (Transform t in homeSupporterContentFinal.transform) {
            Destroy(t.gameObject);
        }

        foreach (Transform t in awaySupporterContent.transform) {
            Destroy(t.gameObject);
        }

        foreach (Transform t in homeSupporterContent.transform) {
            Destroy(t.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// The HasSupport flags make this clear happen once per side per report. setAttendenceStarter
    /// resets them, so the next report clears placeholders again.
    /// </summary>
    void checkSupporter(SIDE side) {
        // Clearing the no supporter node after adding some supporters or setting no supporter and adding supporter node in if(!isFinalRound)
        if (side == SIDE.HOME) {
            if (!homeHasSupport) {
                foreach (Transform t in homeSupporterContentFinal.transform) {
                    Destroy(t.gameObject);
                }

                foreach (Transform t in homeSupporterContent.transform) {
                    Destroy(t.gameObject);
                }

                homeHasSupport = true;
            }
        }
        else if (side == SIDE.AWAY) {
            if (!awayHasSupport) {
                foreach (Transform t in awaySupporterContentFinal.transform) {
                    Destroy(t.gameObject);
                }

                foreach (Transform t in awaySupporterContent.transform) {
                    Destroy(t.gameObject);
                }

                awayHasSupport = true;
            }
        }
    }

    #region Node Function

    /// <summary>
    /// Creates the placeholder that checkSupporter later removes. The target container follows the
    /// current layout, and SIDE.NONE leaves the node unparented.
    /// </summary>
    SupporterReportNode addNoSupportNode(SIDE side) {
        var supporterNode = Instantiate(this.supporterNode);
        if (isFinalRound) {
            if (side == SIDE.HOME)
                supporterNode.transform.SetParent(homeSupporterContentFinal, false);
            else if (side == SIDE.AWAY)
                supporterNode.transform.SetParent(awaySupporterContentFinal, false);
        }
        else {
            if (side == SIDE.HOME)
                supporterNode.transform.SetParent(homeSupporterContent, false);
            else if (side == SIDE.AWAY)
                supporterNode.transform.SetParent(awaySupporterContent, false);
        }
        supporterNode.transform.localPosition = Vector3.zero;
        supporterNode.transform.localScale = Vector3.one;
        supporterNode.SetNosupporter(true);

        return supporterNode;
    }

    /// <summary>
    /// Calls checkSupporter first so the side's placeholder is removed before this node arrives.
    /// The node is only parented in the normal layout.
    /// </summary>
    SupporterReportNode addAttendenceNode(Sprite profilePic, float fanNumber, float maximumFan, int attendentPercent, SIDE side) {
        checkSupporter(side);
        var supporterNode = Instantiate(this.supporterNode);
        if (!isFinalRound) {
            if (side == SIDE.HOME)
                supporterNode.transform.SetParent(homeSupporterContent, false);
            else if (side == SIDE.AWAY)
                supporterNode.transform.SetParent(awaySupporterContent, false);
        }
        supporterNode.transform.localPosition = Vector3.zero;
        supporterNode.transform.localScale = Vector3.one;
        supporterNode.SetAttendenceData(profilePic, fanNumber, maximumFan, attendentPercent);

        return supporterNode;
    }

    /// <summary>
    /// The side total grows by managerPercentValue; the percent argument only reaches the node's
    /// display. In the final layout, the manager counts only when isTop and is then moved to the
    /// first slot. In the normal layout, the manager always counts. There, isTop places the node at
    /// index 1 on the home side, behind the attendance node at index 0, and at index 0 on the away
    /// side.
    /// </summary>
    SupporterReportNode addManagerNode(Sprite profilePic, string name, float percent, SIDE side, bool isTop) {
        checkSupporter(side);
        var supporterNode = Instantiate(this.supporterNode);
        if (isFinalRound) {
            if (side == SIDE.HOME) {
                supporterNode.transform.SetParent(homeSupporterContentFinal, false);
                if (isTop) {
                    supporterNode.transform.SetSiblingIndex(0);
                    homeTotalPercent += managerPercentValue;

                }
            }
            else if (side == SIDE.AWAY) {
                supporterNode.transform.SetParent(awaySupporterContentFinal, false);
                if (isTop) {
                    supporterNode.transform.SetSiblingIndex(0);
                    awayTotalPercent += managerPercentValue;
                }
            }
        }
        else {
            if (side == SIDE.HOME) {
                supporterNode.transform.SetParent(homeSupporterContent, false);
                homeTotalPercent += managerPercentValue;
                if (isTop)
                    supporterNode.transform.SetSiblingIndex(1);
            }
            else if (side == SIDE.AWAY) {
                supporterNode.transform.SetParent(awaySupporterContent, false);
                awayTotalPercent += managerPercentValue;
                if (isTop)
                    supporterNode.transform.SetSiblingIndex(0);
            }
        }


        supporterNode.transform.localPosition = Vector3.zero;
        supporterNode.transform.localScale = Vector3.one;
        supporterNode.SetSupporterData(profilePic, name, /*Manager true*/ true, percent);

        return supporterNode;
    }

    /// <summary>
    /// Like addManagerNode, but it always adds fansPercentValue to the chosen side in either layout
    /// and leaves the node last in its container. The percent argument again only feeds the node's
    /// display, and SIDE.NONE changes no total and leaves the node unparented.
    /// </summary>
    SupporterReportNode addFanNode(Sprite profilePic, string name, float percent, SIDE side) {
        checkSupporter(side);
        var supporterNode = Instantiate(this.supporterNode);
        if (isFinalRound) {
            if (side == SIDE.HOME) {
                supporterNode.transform.SetParent(homeSupporterContentFinal, false);
                homeTotalPercent += fansPercentValue;

            }
            else if (side == SIDE.AWAY) {
                supporterNode.transform.SetParent(awaySupporterContentFinal, false);
                awayTotalPercent += fansPercentValue;
            }
        }
        else {
            if (side == SIDE.HOME) {
                supporterNode.transform.SetParent(homeSupporterContent, false);
                homeTotalPercent += fansPercentValue;

            }
            else if (side == SIDE.AWAY) {
                supporterNode.transform.SetParent(awaySupporterContent, false);
                awayTotalPercent += fansPercentValue;
            }
        }


        supporterNode.transform.localPosition = Vector3.zero;
        supporterNode.transform.localScale = Vector3.one;
        supporterNode.SetSupporterData(profilePic, name, /*Manager false*/ false, percent);

        return supporterNode;
    }
    #endregion
}
