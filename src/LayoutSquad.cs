/*
 * Splits the squad screen between a table page, a tactic page and a formation block by the
 * width-to-height ratio of squadContent. Update keeps calling UpdateLayout until a call succeeds
 * and sets isAlready, and OnEnable clears that flag so each enable recomputes once. A call made
 * while squadContent still has zero width or height returns without setting the flag, so the next
 * frame retries. Below the 16:9 content ratio the tactic page gets min_height and the formation
 * block may be raised; otherwise both pages take the container height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class LayoutSquad : MonoBehaviour
{
    [SerializeField] RectTransform squadContent;
    [SerializeField] RectTransform container;
    [SerializeField] RectTransform tablePage;
    [SerializeField] RectTransform tacticPage;
    [SerializeField] RectTransform formation_container;

    [Tooltip("RealtimeUpdate Only in Editor")]
    [Header("Show in Editor")]
    [SerializeField] bool isUpdateEditor;
    [SerializeField] bool isTop;

    [Header("For Checking")]
    [SerializeField] float width;
    [SerializeField] float height;
    [SerializeField] float ratio;
    [SerializeField] bool isLess16x9;
    [SerializeField] bool isAlready;

    [Header("Setting SquadContent")]
    [SerializeField] float min_height = 877f;//min of tablePage, tacticPage
    [SerializeField, Range(0.0f, 1.0f)] float field_pos = 0.42f;

    #region Mono
    void Start()
    {
       
    }

    void OnEnable()
    { 
        isAlready = false;
    }

    /// <summary>
    /// Waits one frame at a time until squadContent has a nonzero size, then runs UpdateLayout
    /// once.
    /// </summary>
    IEnumerator WaitSetContentSize()
    {
        print("WaitSetContentSize "+ width +" "+ height +" "+ ratio + " "+ ratio);
        while (squadContent.rect.height== 0 || squadContent.rect.width == 0)
        {
            print("IEnumerator " + width + " " + height + " " + ratio + " " + ratio);
            yield return null;
        }
        UpdateLayout();
    }

    void Update()
    {
        if (!isAlready)
        {
            UpdateLayout();
        }
    }
    #endregion


    public void UpdateLayout()
    {
        // Cached before the zero check so the Inspector shows the current size even when the call
        // bails out.
        width = squadContent.rect.width;
        height = squadContent.rect.height;


        if(squadContent.rect.height== 0 || squadContent.rect.width == 0)
        {
            return;
        }

        ratio = width / height;
        isLess16x9 = LayoutRatio.IsLessThenRatio16x9(ratio);

        print("UpdateLayout " + width + " " + height + " " + ratio + " " + ratio);

        if (isLess16x9)
        {
            

            SetTablePage(container.rect.height);
            SetTacticPage(min_height);

            // tablePage was just resized, so this reads the new height. Example: table 1000 and
            // formation 400 gives 1000 > 600, so the block moves to 500 - 200 - 16 = 284.
            if(tablePage.rect.height > formation_container.rect.height * 1.5f)
            {
                SetFormation(tablePage.rect.height / 2 - formation_container.rect.height / 2 - 16);
            }
            else
            {
                SetFormation(0);
            }

            
        }
        else
        {
           

            SetTablePage(container.rect.height);
            SetTacticPage(container.rect.height);
            SetFormation(0);
        }

        // Set only after a layout was applied; early returns leave it false so Update tries again.
        isAlready = true;

    }

    void SetContainer(float height)
    {
        container.sizeDelta = new Vector2(container.sizeDelta.x, height);
    }

    void SetTablePage(float height)
    {
        tablePage.sizeDelta = new Vector2(tablePage.sizeDelta.x, height);
    }

    /// <summary>
    /// Anchor and pivot are pinned to the top centre, so the height set here grows downward from
    /// the top edge and sizeDelta.y equals the height.
    /// </summary>
    void SetTacticPage(float height)
    {
        tacticPage.pivot = new Vector2(0.5f, 1);
        tacticPage.anchorMin = new Vector2(0.5f, 1);
        tacticPage.anchorMax = new Vector2(0.5f, 1);
        tacticPage.sizeDelta = new Vector2(tacticPage.sizeDelta.x, height);
    }

    /// <summary>
    /// true anchors the block to the top edge and offsets it 415 down; false anchors it to the
    /// vertical middle at offset 0.
    /// </summary>
    void SetFormation(bool isTop)
    {
        //pos tactic
        if(isTop)
        {
            formation_container.pivot = new Vector2(0.5f, 0.5f);
            formation_container.anchorMin = new Vector2(0f, 1f);
            formation_container.anchorMax = new Vector2(1f, 1f);
            formation_container.anchoredPosition = new Vector2(0, -415);
        }
        else
        {
            formation_container.pivot = new Vector2(0.5f, 0.5f);
            formation_container.anchorMin = new Vector2(0f, 0.5f);
            formation_container.anchorMax = new Vector2(1f, 0.5f);
            formation_container.anchoredPosition = new Vector2(0, 0);
        }
    }

    void SetFormation(float posy)
    {
        formation_container.anchoredPosition = new Vector2(0, posy);
    }

    /// <summary>
    /// Offsets from the centre by half the height minus ratio times height. Example: ratio 0.42 and
    /// height 1000 give 500 - 420 = 80.
    /// </summary>
    void SetFormation(float ratio, float height)
    {
        float posy = (height/2) - (height*ratio);
        formation_container.anchoredPosition = new Vector2(0, posy);
       
    }
}
