/*
 * Drives the tutorial's screen layer and its progress. It reads and writes the tutorial checkpoint
 * through UserManager and NetworkController. It highlights targets by swapping their images'
 * material and adding pointer arrows, masks the rest of the screen with block panels, loops a
 * drag-cursor animation, and shows text bubbles and popups. Other code reaches it through the
 * static Instance and passes tags or names that are looked up with GameObject.Find. Highlights,
 * block panels and arrows build up until DisableHilightedObjects clears them, and the cursor loop
 * runs until ClearCursor. While the tutorial is unfinished, the lifecycle callbacks report the
 * checkpoint and the active PlayMaker state to analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and nulled in OnDestroy, so it is null before this component wakes and after it
    /// is destroyed.
    /// </summary>
    public static TutorialManager Instance;
    [SerializeField] RectTransform tutorialBasePlaymaker;
    [SerializeField] RectTransform tutorialArrow;
    [SerializeField] Material hilightMaterial;
    [SerializeField] private RectTransform tutorialObjectCanvas;
    [SerializeField] private RectTransform colliderObjectCanvas;
    [SerializeField] private RectTransform arrowGroup;
    [SerializeField] private RectTransform cursorGroup;
    [SerializeField] private RectTransform blockInputObject;
    [SerializeField] private RectTransform blockHighlightObject;
    [SerializeField] public RectTransform cursorDrag;
    [SerializeField] public BlockScreen blockScreen;

    [Serializable]
    public class TutorialPlayMakerEvent : UnityEvent<String>{}

    /// <summary>
    /// Awake replaces this with a new instance, so listeners must be added from code after Awake.
    /// </summary>
    public TutorialPlayMakerEvent TutorialEvent;
    public bool PauseLiveMatch;

    /// <summary>
    /// Created on demand by ShowText, ShowTextWithButton or ShowTutorial. GetButton,
    /// HideTutorialPopup and HideBubblePopup read it directly, so one of those three must have run
    /// first.
    /// </summary>
    private RectTransform tutorialBase;
    private RectTransform blockObject;
    /// <summary>
    /// Holds only the most recently created block panel; each CreateBlockHighLight call overwrites
    /// it.
    /// </summary>
    private RectTransform blockHighlight;
    /// <summary>
    /// Created once by the first drag animation and reused afterwards; ClearCursor hides it instead
    /// of destroying it.
    /// </summary>
    private RectTransform cursor;
    private string tutorialDoneCheckpointKey = "Tutorial Done";
    private string tutorialSquadDoneCheckpointKey = "Squad Done";
    /// <summary>
    /// Every RectTransform passed to HilightObject is appended with no duplicate check.
    /// DisableHilightedObjects empties it, which turns IsHilightActive false.
    /// </summary>
    private List<RectTransform> hilightedObjects = new List<RectTransform>();

    public Guid buyTutorialTransferPlayerID;
    
    // Settings flags
    public bool ShowTutorialTransferList
    {
        // Also true when CheckPoint is null or empty, because only an exact match with "Tutorial
        // Done" hides the list.
        get { return CheckPoint != tutorialDoneCheckpointKey; }
    }
    
    public bool ShowTutorialMatch
    {
        // False once either the squad checkpoint or the final checkpoint has been reached; true
        // for null, empty and every other checkpoint value.
        get { return CheckPoint != tutorialSquadDoneCheckpointKey && CheckPoint != tutorialDoneCheckpointKey; }
    }

    public bool AlwaysAllowEditSquad
    {
        get { return CheckPoint != tutorialDoneCheckpointKey; }
    }

    public bool FirstTutorialMatchCompleted
    {
        // True only for an intermediate checkpoint: one that is set but is neither the squad key
        // nor the done key.
        get { return !String.IsNullOrEmpty(CheckPoint) && CheckPoint != tutorialSquadDoneCheckpointKey && CheckPoint != tutorialDoneCheckpointKey; }
    }

    public bool IsBlockingInput
    {
        // Uses activeInHierarchy, so the block counts as off when a parent of blockInputObject is
        // inactive, even if the object itself is active.
        get { return blockInputObject.gameObject.activeInHierarchy; }
    }

    public bool IsTutorialCompleted
    {
        get { return CheckPoint == tutorialDoneCheckpointKey; }
    }

    void Awake()
    {
        Instance = this;
        TutorialEvent = new TutorialPlayMakerEvent();
        // Any stored tutorial purchase ID is removed each time this component wakes, so it never
        // carries over into a new session.
        if (PlayerPrefs.HasKey(NetworkKeys.buyPlayerTutorialID))
        {
            PlayerPrefs.DeleteKey(NetworkKeys.buyPlayerTutorialID);
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    private string GetTutorialActiveStateName()
    {
        // Reads the PlayMakerFSM on this same GameObject; the analytics callbacks skip reporting
        // when it returns null or an empty name.
        var fsm = GetComponent<PlayMakerFSM>();
        return fsm.ActiveStateName;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Pause and focus reports are skipped in the editor, but OnApplicationQuit below has no
        // such check and reports there too.
        if (Application.isEditor) return;
        if (IsTutorialCompleted) return;

        var analyticManager = AnalyticManager.Instance;
        if (analyticManager == null) return;

        // A null checkpoint is sent as an empty string, so analytics always gets a non-null value.
        var checkpoint = CheckPoint ?? string.Empty;
        var activeStateName = GetTutorialActiveStateName();
        if (string.IsNullOrEmpty(activeStateName)) return;
        Debug.Log($"TutorialManager: Report analytic OnApplicationPause({pauseStatus}), checkpoint: {checkpoint}, activeStateName: {activeStateName}");
        analyticManager.TutorialPause(checkpoint, pauseStatus, activeStateName);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (Application.isEditor) return;
        if (IsTutorialCompleted) return;

        var analyticManager = AnalyticManager.Instance;
        if (analyticManager == null) return;

        var checkpoint = CheckPoint ?? string.Empty;
        var activeStateName = GetTutorialActiveStateName();
        if (string.IsNullOrEmpty(activeStateName)) return;
        Debug.Log($"TutorialManager: Report analytic OnApplicationFocus({hasFocus}), checkpoint: {checkpoint}, activeStateName: {activeStateName}");
        analyticManager.TutorialFocus(checkpoint, hasFocus, activeStateName);

    }

    /// <summary>
    /// Sends the same checkpoint and state fields as the pause and focus reports, but with no
    /// status flag.
    /// </summary>
    void OnApplicationQuit()
    {
        if (IsTutorialCompleted) return; // Note: we will not spam multiple Tutorial Quit events
        var analyticManager = AnalyticManager.Instance;
        if (analyticManager == null) return;
        
        var checkpoint = CheckPoint ?? string.Empty;
        var activeStateName = GetTutorialActiveStateName();
        if (string.IsNullOrEmpty(activeStateName)) return;
        Debug.Log($"TutorialManager: Report analytic OnApplicationQuit(), checkpoint: {checkpoint}, activeStateName: {activeStateName}");
        analyticManager.TutorialQuit(checkpoint, activeStateName);
    }

    public string CheckPoint
    {
        // Reads the live value from UserManager on every access, so all the flag properties above
        // follow UpdateCheckPoint at once.
        get { return UserManager.Instance.UserData.TutorialCheckPoint; }
    }

    public void UpdateCheckPoint(string checkPoint)
    {
        // The local value changes before the network call, so the flag properties reflect the new
        // checkpoint even while the request is still pending.
        UserManager.Instance.UserData.TutorialCheckPoint = checkPoint;
        NetworkController.Instance.UpdateTutorialCheckPoint(checkPoint, (success, data) =>
        {
            Debug.Log(data);
            // The callback checks this itself and runs whatever success reports. Reaching the done
            // key resets training progress, starts the compensation and daily reward check, and
            // reloads fixtures.
            if (checkPoint == tutorialDoneCheckpointKey)
            {
                UserManager.Instance.SquadData.TrainingCount = 0;
                UserManager.Instance.SquadData.TrainingRewardReadyToClaimed = false;
                Home.CheckCompensateAndThenDailyReward();
                MatchDataManager.Instance.ReloadFixtures();
            }
        });
    }

    public void UpdateSquadTrainingCountToFitWithRewardRequirement()
    {
        // Sets the training count to the daily minimum and flags the reward as claimable. The
        // screen is then refreshed through the object named "TrainingMainContent", which must
        // exist in the scene.
        UserManager.Instance.SquadData.TrainingCount = DataManager.Instance.TrainingSettings.MinimumTrainPerDay;
        UserManager.Instance.SquadData.TrainingRewardReadyToClaimed = true;

        string sTrainingMainContent = "TrainingMainContent";
        GameObject trainingMainContentObj = GameObject.Find(sTrainingMainContent);
        TrainingMainContent trainingMainContent = trainingMainContentObj.GetComponent<TrainingMainContent>();
        trainingMainContent.UpdateTrainingRewardState();

    }

    public void HilightObjectByTag(string buttonTag, int pointerAngle, float delayShowArrow, float alphaCutValue = 0.462f)
    {
        // Returns quietly when no object has the tag. A found object is cast to RectTransform, so
        // it must be a UI element.
        GameObject targetObject = GameObject.FindWithTag(buttonTag);
        if (targetObject == null)
        {
            return;
        }

        HilightObject((RectTransform)targetObject.transform, pointerAngle, delayShowArrow, alphaCutValue);
    }

    public void HilightObjectByName(string buttonName, int pointerAngle, float delayShowArrow, float alphaCutValue = 0.462f)
    {
        // Same as the tag lookup, but by GameObject name; a missing object just skips the
        // highlight.
        GameObject targetObject = GameObject.Find(buttonName);
        if (targetObject == null)
        {
            return;
        }

        HilightObject((RectTransform)targetObject.transform, pointerAngle, delayShowArrow, alphaCutValue);
    }

    private void HilightObject(RectTransform obj, int pointerAngle, float delayShowArrow, float alphaCutValue = 0.462f)
    {
        // GetWorldCorners fills corners in the order bottom-left, top-left, top-right,
        // bottom-right, so index 0 and index 2 are opposite corners.
        Vector3[] worldCorners = new Vector3[4];
        obj.GetWorldCorners(worldCorners);

        Vector2 objectSizeInHightlightBlockScreen_MinPoint = Camera.main.WorldToViewportPoint(worldCorners[0]);
        Vector2 objectSizeInHightlightBlockScreen_MaxPoint = Camera.main.WorldToViewportPoint(worldCorners[2]);

        // Averages the two viewport corners to get the target's centre, then maps it back to world
        // space for the arrow. For example, corners at (0.2,0.3) and (0.6,0.5) give a centre of
        // (0.4,0.4).
        Vector2 viewportCenter = new Vector2((objectSizeInHightlightBlockScreen_MinPoint.x + objectSizeInHightlightBlockScreen_MaxPoint.x) / 2, (objectSizeInHightlightBlockScreen_MinPoint.y + objectSizeInHightlightBlockScreen_MaxPoint.y) / 2);
        Vector2 worldObjPosition = Camera.main.ViewportToWorldPoint(viewportCenter);

        // Every Image under the target gets the highlight material. DisableHilightedObjects later
        // sets these back to null.
        Image[] imgList = obj.GetComponentsInChildren<Image>();

        foreach (var img in imgList)
        {
            img.material = hilightMaterial;

            // The alpha cut is set only when the shared highlight material uses this stencil
            // shader.
            if (img.material.shader.name == "Custom/UI/UIStencilRect_Highlight_MaskRect2D")
            {
                img.material.SetFloat("_AlphaCut", alphaCutValue);
            }
        }

        hilightedObjects.Add(obj);

        // With a positive delay the arrow is built later by CreateArrow, using the centre worked
        // out now. A ClearCursor call before the delay ends stops that coroutine, and the arrow is
        // never created.
        if (delayShowArrow > 0)
        {
            // Slightly delay the arrow for now, since show arrow immediately sometimes cause icons to be mispositioned
            StartCoroutine(StartCteateArrow(obj, pointerAngle, worldObjPosition, delayShowArrow));
        }
        else
        {
            var arrow = Instantiate(tutorialArrow, arrowGroup, true);
            // A pointerAngle of exactly 22 still creates the arrow but leaves it inactive.
            if (pointerAngle == 22)
            {
                arrow.gameObject.SetActive(false);
            }
            else
            {
                arrow.gameObject.SetActive(true);
            }

            arrow.SetPositionAndRotation(new Vector3(worldObjPosition.x, worldObjPosition.y), Quaternion.Euler(new Vector3(0, 0, pointerAngle)));
            arrow.localScale = Vector3.one;
            float targetLength;
            // Arrow length is based on the target's height for vertical angles and on its width
            // otherwise. For example, angle 90 with a rect height of 80 gives sizeDelta (120 + 40,
            // 100) = (160, 100).
            if (pointerAngle == 90 || pointerAngle == 270)
            {
                targetLength = obj.rect.height;
            }
            else
            {
                targetLength = obj.rect.width;
            }
            arrow.sizeDelta = new Vector2((120 + (targetLength / 2)), 100);
        }
    }

    IEnumerator Wait(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
       
    }

    /// <summary>
    /// Waits the given number of seconds, then builds the arrow at the position captured when the
    /// highlight was requested.
    /// </summary>
    IEnumerator StartCteateArrow(RectTransform obj, int pointerAngle, Vector2 worldObjPosition, float delay)
    {
        yield return StartCoroutine(Wait(delay));
        CreateArrow(obj, pointerAngle, worldObjPosition);
    }

    /// <summary>
    /// Builds the arrow exactly as the immediate branch of HilightObject does: the same inactive
    /// case for angle 22, the same rotation and the same length rule.
    /// </summary>
    public void CreateArrow(RectTransform obj, int pointerAngle, Vector2 worldObjPosition)
    {
        var arrow = Instantiate(tutorialArrow, arrowGroup, true);
        if (pointerAngle == 22)
        {
            arrow.gameObject.SetActive(false);
        }
        else
        {
            arrow.gameObject.SetActive(true);
        }

        arrow.SetPositionAndRotation(new Vector3(worldObjPosition.x, worldObjPosition.y), Quaternion.Euler(new Vector3(0, 0, pointerAngle)));
        arrow.localScale = Vector3.one;

        float targetLength; 
        if (pointerAngle == 90 || pointerAngle == 270)
        {
            targetLength = obj.rect.height;
        }
        else
        {
            targetLength = obj.rect.width;
        }
        arrow.sizeDelta = new Vector2((120 + (targetLength / 2)), 100);
    }

    public void PlayDragSampleAnimationByName(string objFromName, string objToName)
    {
        // Both names must resolve to objects that have a RectTransform; no null check is made
        // here.
        GameObject objFrom = GameObject.Find(objFromName);
        GameObject objTo = GameObject.Find(objToName);
        PlayDragSampleAnimation(objFrom.GetComponent<RectTransform>(), objTo.GetComponent<RectTransform>());
    }

    public void PlayDragSampleAnimationByTag(string objFromTag, string objToTag)
    {
        GameObject objFrom = GameObject.FindWithTag(objFromTag);
        GameObject objTo = GameObject.FindWithTag(objToTag);
        PlayDragSampleAnimation(objFrom.GetComponent<RectTransform>(), objTo.GetComponent<RectTransform>());
    }

    private void PlayDragSampleAnimation(RectTransform objFrom, RectTransform objTo)
    {
        // The first call creates the cursor. Later calls reactivate every child of cursorGroup,
        // undoing ClearCursor's hiding.
        if (cursor == null)
            cursor = Instantiate(cursorDrag, cursorGroup, true);
        else
            foreach (RectTransform child in cursorGroup)
            {
                child.gameObject.SetActive(true);
            }
        cursor.localScale = Vector3.one;
        Vector3[] worldCorners = new Vector3[4];
        objFrom.GetWorldCorners(worldCorners);

        Vector2 objFromSizeInHightlightBlockScreen_MinPoint = Camera.main.WorldToViewportPoint(worldCorners[0]);
        Vector2 objFromSizeInHightlightBlockScreen_MaxPoint = Camera.main.WorldToViewportPoint(worldCorners[2]);

        // Finds the start and end centres the same way HilightObject does: the average of the
        // viewport corners, mapped back to world space.
        Vector2 fromViewportCenter = new Vector2((objFromSizeInHightlightBlockScreen_MinPoint.x + objFromSizeInHightlightBlockScreen_MaxPoint.x) / 2, (objFromSizeInHightlightBlockScreen_MinPoint.y + objFromSizeInHightlightBlockScreen_MaxPoint.y) / 2);
        Vector2 worldObjFromPosition = Camera.main.ViewportToWorldPoint(fromViewportCenter);

        worldCorners = new Vector3[4];
        objTo.GetWorldCorners(worldCorners);

        Vector2 objToSizeInHightlightBlockScreen_MinPoint = Camera.main.WorldToViewportPoint(worldCorners[0]);
        Vector2 objToSizeInHightlightBlockScreen_MaxPoint = Camera.main.WorldToViewportPoint(worldCorners[2]);

        Vector2 toViewportCenter = new Vector2((objToSizeInHightlightBlockScreen_MinPoint.x + objToSizeInHightlightBlockScreen_MaxPoint.x) / 2, (objToSizeInHightlightBlockScreen_MinPoint.y + objToSizeInHightlightBlockScreen_MaxPoint.y) / 2);
        Vector2 worldObjToPosition = Camera.main.ViewportToWorldPoint(toViewportCenter);
        // Each call starts another endless loop; only StopAllCoroutines, as in ClearCursor, ends
        // it.
        StartCoroutine(PlayAnimation(worldObjFromPosition, worldObjToPosition));

    }

    /// <summary>
    /// Moves the cursor from the start to the end over one second, then jumps back and repeats.
    /// With a deltaTime of 0.25, the lerp factor steps through 0, 0.25, 0.5 and 0.75 before the
    /// loop restarts at 0.
    /// </summary>
    IEnumerator PlayAnimation(Vector2 worldObjFromPosition, Vector2 worldObjToPosition)
    {
        while (true)
        {
            float time = 1;
            float elapsedTime = 0;
            Vector3 startingPos = transform.position;

            while (elapsedTime < time)
            {
                cursor.SetPositionAndRotation(Vector2.Lerp(worldObjFromPosition, worldObjToPosition, (elapsedTime / time)), Quaternion.Euler(new Vector3(0, 0, 0)));
                elapsedTime += Time.deltaTime;

                yield return null;
            }
        }
    }

    public void ClearCursor()
    {
        // Stops every coroutine on this component, including cursor loops and any delayed arrows
        // not yet created.
        StopAllCoroutines();
        if (cursorGroup == null)
        {
            return;
        }

        foreach (RectTransform child in cursorGroup)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void ShowTextWithButton(string text, string textKey, float xPos, float yPos, bool isEnablebackdrop, bool isFullCharacter = false)
    {
        if (tutorialBase == null)
        {
            // Created only once and kept; later calls reuse the same bubble instance.
            tutorialBase = Instantiate(tutorialBasePlaymaker, tutorialObjectCanvas);
        }


        // Only the button flag and the text are passed; the position, backdrop and full-character
        // arguments take no part here.
        tutorialBase.GetComponent<TutorialBasePlaymaker>().SetButton(true, text);
    }

    public Button GetButton()
    {
        return tutorialBase.GetComponent<TutorialBasePlaymaker>().GetButton();
    }

    public void ShowText(string textKey, float xPos, float yPos, bool isEnablebackdrop, bool isFullCharacter = false)
    {
        if (tutorialBase == null)
        {
            tutorialBase = Instantiate(tutorialBasePlaymaker, tutorialObjectCanvas);
        }

        tutorialBase.GetComponent<TutorialBasePlaymaker>().SetTutorialText(textKey, isEnablebackdrop, xPos, yPos, isFullCharacter);
        // Turns the button off, so text shown through this path has no button.
        tutorialBase.GetComponent<TutorialBasePlaymaker>().SetButton(false, String.Empty);
    }

    public void ShowTutorial()
    {
        if (tutorialBase == null)
        {
            tutorialBase = Instantiate(tutorialBasePlaymaker, tutorialObjectCanvas);
        }

        tutorialBase.GetComponent<TutorialBasePlaymaker>().ShowTutorial();
    }

    public void BlockInput(bool enable)
    {
        blockInputObject.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Covers the viewport around one target with block panels anchored on colliderObjectCanvas,
    /// leaving a hole over the target. For example, with min (0.2,0.3) and max (0.6,0.5) it creates
    /// four panels: top (0,0.5)-(1,1), bottom (0,0)-(1,0.3), left (0,0.3)-(0.2,0.5) and right
    /// (0.6,0.3)-(1,0.5).
    /// </summary>
    public void BlockHighLight(RectTransform obj)
    {
        List<Vector2> hightlightBlockScreen = new List<Vector2>();

        Vector3[] worldCorners = new Vector3[4];
        obj.GetWorldCorners(worldCorners);

        Vector2 objectSizeInHightlightBlockScreen_MinPoint = Camera.main.WorldToViewportPoint(worldCorners[0]);
        Vector2 objectSizeInHightlightBlockScreen_MaxPoint = Camera.main.WorldToViewportPoint(worldCorners[2]);

        // The max corner comes first, so index 0 takes the even branch that builds the top band
        // and index 1 takes the odd branch that builds the rest.
        hightlightBlockScreen.Add(objectSizeInHightlightBlockScreen_MaxPoint);
        hightlightBlockScreen.Add(objectSizeInHightlightBlockScreen_MinPoint);

        Vector2 prevPoint = Vector2.zero;

        foreach (Vector2 corner in hightlightBlockScreen)
        {
            Vector2 newAnchorMin = Vector2.zero;
            Vector2 newAnchorMax = Vector2.one;

            // Parity is taken from IndexOf, which returns the first matching entry.
            if (hightlightBlockScreen.IndexOf(corner) % 2 == 0)
            {
                newAnchorMin = new Vector2(0, corner.y);

                if (hightlightBlockScreen[0] != corner)
                {
                    newAnchorMax = new Vector2(1, prevPoint.y);
                }

                CreateBlockHighLight(newAnchorMin, newAnchorMax);
            }
            //ODD
            else
            {
                // Only the last corner adds the full-width band down to the bottom edge.
                if (hightlightBlockScreen[hightlightBlockScreen.Count - 1] == corner)
                {
                    newAnchorMax = new Vector2(1, corner.y);
                    CreateBlockHighLight(newAnchorMin, newAnchorMax);
                }

                newAnchorMin = new Vector2(0, corner.y);
                newAnchorMax = new Vector2(corner.x, (prevPoint.y));
                CreateBlockHighLight(newAnchorMin, newAnchorMax);

                newAnchorMin = new Vector2(prevPoint.x, corner.y);
                newAnchorMax = new Vector2(1, prevPoint.y);
                CreateBlockHighLight(newAnchorMin, newAnchorMax);
            }

            // The next corner's bands are bounded by this corner's coordinates.
            prevPoint = corner;
        }

        // Menu scrolling is turned off so the masked layout stays still; DisableHilightedObjects
        // turns it back on.
        TopMenu.Instance.Menu.SetScrollEnable(false);
    }

    public bool IsObjectHilighted(RectTransform obj)
    {
        return hilightedObjects.Contains(obj);
    }

    public bool IsHilightActive()
    {
        return hilightedObjects.Count > 0;
    }

    public void BlockHighLight(List<RectTransform> objList)
    {
        // Sorts in place by right edge, largest first, which changes the caller's list.
        objList.Sort(delegate (RectTransform a, RectTransform b) { return b.GetWorldRect().xMax.CompareTo(a.GetWorldRect().xMax); });

        bool interX = false;

        // If the rightmost object overlaps any other object vertically, the objects sit side by
        // side, and the mask is cut in vertical strips along X; otherwise it is cut in horizontal
        // bands along Y.
        if (objList.Count > 1)
        {
            for (int i = 1; i < objList.Count; i++)
            {
                if (IntersectY(objList[0], objList[i]))
                {
                    interX = true;
                }
            }
            
        }
        
        if (interX == true)
        {
            BlockHighLightAxisX(objList);
        }
        else
        {
            BlockHighLightAxisY(objList);
        }
    }

    public bool IntersectY(RectTransform rec1, RectTransform rec2)
    {
        Rect rect1 = rec1.GetWorldRect();
        Rect rect2 = rec2.GetWorldRect();


        // The ranges are closed, so touching edges count. For example, y ranges 0–10 and 10–20
        // intersect.
        if (rect2.yMin >= rect1.yMin && rect2.yMin <= rect1.yMax || rect1.yMin >= rect2.yMin && rect1.yMin <= rect2.yMax)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    public bool IntersectX(RectTransform rec1, RectTransform rec2)
    {
        Rect rect1 = rec1.GetWorldRect();
        Rect rect2 = rec2.GetWorldRect();


        // The same closed-range test as IntersectY, applied to the x ranges.
        if (rect2.xMin >= rect1.xMin && rect2.xMin <= rect1.xMax || rect1.xMin >= rect2.xMin && rect1.xMin <= rect2.xMax)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    public void BlockHighLightAxisX(List<RectTransform> objList)
    {
        List<Vector2> hightlightBlockScreen = new List<Vector2>();
        Vector3[] worldCorners = new Vector3[4];

        foreach (var obj in objList)
        {
            obj.GetWorldCorners(worldCorners);

            MonoBehaviour.print(obj.name);

            Vector2 objectSizeInHightlightBlockScreen_MinPoint = Camera.main.WorldToViewportPoint(worldCorners[0]);
            Vector2 objectSizeInHightlightBlockScreen_MaxPoint = Camera.main.WorldToViewportPoint(worldCorners[2]);

            hightlightBlockScreen.Add(objectSizeInHightlightBlockScreen_MaxPoint);
            hightlightBlockScreen.Add(objectSizeInHightlightBlockScreen_MinPoint);

            // Each object's max and min viewport corners are added, and the list is kept sorted by
            // x, largest first.
            hightlightBlockScreen.Sort(delegate (Vector2 a, Vector2 b) { return b.x.CompareTo(a.x); });
        }

        Vector2 prevPoint = Vector2.zero;

        foreach (Vector2 corner in hightlightBlockScreen)
        {
            Vector2 newAnchorMin = Vector2.zero;
            Vector2 newAnchorMax = Vector2.one;

            MonoBehaviour.print(corner.ToString());

            // Even entries start a full-height strip from their x to the previous entry's x, or to
            // the right edge for the first entry. Odd entries add strips above and below the gap
            // between their x and the previous entry's x, bounded by those two corners' y values.
            if (hightlightBlockScreen.IndexOf(corner) % 2 == 0)
            {
                newAnchorMin = new Vector2(corner.x, 0);

                if (hightlightBlockScreen[0] != corner)
                {
                    newAnchorMax = new Vector2(prevPoint.x, 1);
                }

                CreateBlockHighLight(newAnchorMin, newAnchorMax, "Even index");
            }
            else
            {
                // Only the last entry, which has the smallest x, adds the strip out to the left
                // edge.
                if (hightlightBlockScreen[hightlightBlockScreen.Count - 1] == corner)
                {
                    newAnchorMax = new Vector2(corner.x, 1);
                    CreateBlockHighLight(newAnchorMin, newAnchorMax, "Left");
                }

                newAnchorMin = new Vector2(corner.x, prevPoint.y);
                newAnchorMax = new Vector2(prevPoint.x, 1);
                CreateBlockHighLight(newAnchorMin, newAnchorMax, "Top");

                newAnchorMin = new Vector2(corner.x, 0);
                newAnchorMax = new Vector2(prevPoint.x, corner.y);
                CreateBlockHighLight(newAnchorMin, newAnchorMax, "Bottom");
            }

            prevPoint = corner;
        }

        TopMenu.Instance.Menu.SetScrollEnable(false);
    }

    public void BlockHighLightAxisY(List<RectTransform> objList)
    {
        List<Vector2> hightlightBlockScreen = new List<Vector2>();
        Vector3[] worldCorners = new Vector3[4];

        foreach (var obj in objList)
        {
            obj.GetWorldCorners(worldCorners);

            MonoBehaviour.print(obj.name);

            Vector2 objectSizeInHightlightBlockScreen_MinPoint = Camera.main.WorldToViewportPoint(worldCorners[0]);
            Vector2 objectSizeInHightlightBlockScreen_MaxPoint = Camera.main.WorldToViewportPoint(worldCorners[2]);

            hightlightBlockScreen.Add(objectSizeInHightlightBlockScreen_MaxPoint);
            hightlightBlockScreen.Add(objectSizeInHightlightBlockScreen_MinPoint);

            // The list is kept sorted by y, largest first, so bands are built from the top of the
            // screen down.
            hightlightBlockScreen.Sort(delegate (Vector2 a, Vector2 b) { return b.y.CompareTo(a.y); });
        }

        Vector2 prevPoint = Vector2.zero;

        foreach (Vector2 corner in hightlightBlockScreen)
        {
            Vector2 newAnchorMin = Vector2.zero;
            Vector2 newAnchorMax = Vector2.one;

            MonoBehaviour.print(corner.ToString());

            // Even entries start a full-width band from their y to the previous entry's y, or to
            // the top for the first entry. Odd entries add left and right bands beside the gap,
            // using their own x and the previous entry's x.
            if (hightlightBlockScreen.IndexOf(corner) % 2 == 0)
            {
                newAnchorMin = new Vector2(0, corner.y);

                if (hightlightBlockScreen[0] != corner)
                {
                    newAnchorMax = new Vector2(1, prevPoint.y);
                }

                CreateBlockHighLight(newAnchorMin, newAnchorMax, "Even index");
            }
            //ODD
            else
            {
                // Only the last entry, which has the smallest y, adds the band down to the bottom
                // edge.
                if (hightlightBlockScreen[hightlightBlockScreen.Count - 1] == corner)
                {
                    newAnchorMax = new Vector2(1, corner.y);
                    CreateBlockHighLight(newAnchorMin, newAnchorMax, "Bottom");
                }

                newAnchorMin = new Vector2(0, corner.y);
                newAnchorMax = new Vector2(corner.x, (prevPoint.y));
                CreateBlockHighLight(newAnchorMin, newAnchorMax, "Left");

                newAnchorMin = new Vector2(prevPoint.x, corner.y);
                newAnchorMax = new Vector2(1, prevPoint.y);
                CreateBlockHighLight(newAnchorMin, newAnchorMax, "Right");
            }

            prevPoint = corner;
        }

        TopMenu.Instance.Menu.SetScrollEnable(false);
    }

    void CreateBlockHighLight(Vector2 newAnchorMin, Vector2 newAnchorMax)
    {
        // Panels are anchored in viewport fractions on colliderObjectCanvas, so each panel
        // stretches over its anchor rectangle.
        blockHighlight = Instantiate(blockHighlightObject, colliderObjectCanvas);
        blockHighlight.anchorMin = newAnchorMin;
        blockHighlight.anchorMax = newAnchorMax;
    }

    void CreateBlockHighLight(Vector2 newAnchorMin, Vector2 newAnchorMax, string name)
    {
        blockHighlight = Instantiate(blockHighlightObject, colliderObjectCanvas);
        // The label is only the GameObject name, which marks which band a panel is.
        blockHighlight.name = name;
        blockHighlight.anchorMin = newAnchorMin;
        blockHighlight.anchorMax = newAnchorMax;
    }

    public void ShowFinishMileStone(string descText, string buttonText, bool isConfettiEnable, bool isClickOverlayToClose)
    {
        // Spawns the popup by its registered name and casts it; the spawn must yield a
        // FinishedTutorialPopup.
        FinishedTutorialPopup finishedPopup = UIManager.inst.SpawnPopup("FinishedTutorialPopup") as FinishedTutorialPopup;
        finishedPopup.SetButtonText(buttonText);
        finishedPopup.SetDescriptionText(descText);
        finishedPopup.isClickCloseByOverlay(isClickOverlayToClose);
        finishedPopup.EnableConfetti(isConfettiEnable);
    }

    public bool GetFinishedClose()
    {
        // Reads the first FinishedTutorialPopup found in the scene, so ShowFinishMileStone must
        // have spawned one.
        var finshedTutorialPopup = FindObjectOfType(typeof(FinishedTutorialPopup)) as FinishedTutorialPopup;
        return finshedTutorialPopup.isClose;
    }

    public void OpenMainMenu(string btnName)
    {
        TopMenu.Instance.Menu.ShowMainMenu();
        // Shows the main menu first, then snaps to the named button.
        TopMenu.Instance.Menu.SnapTo(btnName);
    }

    /// <summary>
    /// Undoes every highlight. It clears the images' material, destroys all block panels and
    /// arrows, empties the tracked list and turns menu scrolling back on. Unity's Destroy takes
    /// effect at the end of the frame.
    /// </summary>
    public void DisableHilightedObjects()
    {
        foreach (var obj in hilightedObjects)
        {
            Image[] imgList = obj.GetComponentsInChildren<Image>();

            if (imgList != null)
            {
                foreach (var img in imgList)
                {
                    img.material = null;
                }
            }
        }

        foreach (RectTransform child in colliderObjectCanvas)
        {
            Destroy(child.gameObject);
        }

        foreach (RectTransform child in arrowGroup)
        {
            Destroy(child.gameObject);
        }

        hilightedObjects.Clear();
        TopMenu.Instance.Menu.SetScrollEnable(true);
    }

    public void HideTutorialPopup()
    {
        tutorialBase.GetComponent<TutorialBasePlaymaker>().HideTutorial();
    }

    public void HideBubblePopup()
    {
        tutorialBase.GetComponent<TutorialBasePlaymaker>().HideBubble();
    }

    public void BroadcastFSMEvent(string eventName)
    {
        // Sends the event to every PlayMaker FSM, whereas TriggerTutorialEvent reaches only the
        // listeners on TutorialEvent.
        PlayMakerFSM.BroadcastEvent(eventName);
    }

    public void TriggerTutorialEvent(string eventName)
    {
        TutorialEvent.Invoke(eventName);
    }
}
