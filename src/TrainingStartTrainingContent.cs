/*
 * Plays the training session screen. OnEnable swaps the music, hides unused drill nodes, fills the
 * rest from TrainingManager's drill results and starts two coroutines: one plays each drill's
 * animation in turn, the other waits for the stopwatch to finish. Update moves the stopwatch so it
 * fills over the summed animation time. When it is full, or two seconds after a skip, the report
 * is shown, the tutorial gets "train_end", and the screen returns to the main page. The top menu
 * is disabled while the screen is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingStartTrainingContent : MonoBehaviour {

    #region SERIALIZABLES
    [SerializeField]
    Image stopWatchBackGround;

    [SerializeField]
    RectTransform stopWatchHand;

    [SerializeField]
    List<StartTrainingDrillNode> drillList;

    [SerializeField]
    RectTransform mainPage;
    #endregion

    #region VARIABLES
    bool isSkip;
    /// <summary>
    /// Stopwatch progress: 0 at start and 1 once duration seconds have passed; it can exceed 1.
    /// </summary>
    float t;
    /// <summary>
    /// Total seconds of the drill sequence, computed by SetDrillAvailable.
    /// </summary>
    float duration;

    #endregion

    #region UNITY FUNCTIONS

    void OnEnable() {
        SoundManager.Instance.Stop("bgm");
        SoundManager.Instance.Play("bgm_live");
        SoundManager.Instance.StartIntervalPlay("training_batting", 3.0f, 7.0f);

        isSkip = false;
        t = 0;

        foreach (StartTrainingDrillNode drill in drillList) {
            drill.InitAllSkill();
        }

        List<TrainingManager.DrillResult> trainingResults = TrainingManager.Instance.DrillResults;

        // Runs before filling so duration is known and nodes beyond the result count are hidden.
        SetDrillAvailable(trainingResults.Count);

        int i = 0;
        TrainingSelectDrillsContent selectDrillsContent = mainPage.GetComponent<TrainingMainContent>().SelectDrillsContent;

        // Results fill nodes in order, so there should be no more results than drillList entries.
        foreach (var drillResult in trainingResults) {
            Image drillImage = selectDrillsContent.GetDrillImageFromName(drillResult.DrillName);
            // Results without gained attributes use the overload that takes none.
            if (drillResult.AttributeGained != null) {
                drillList[i].SetAllSkillData(drillResult.DrillName, drillImage, drillResult.AttributeGained);
            }
            else {
                drillList[i].SetAllSkillData(drillResult.DrillName, drillImage);
            }

            i++;
        }

        PlayAllDrillAnimation();

        StartCoroutine(WaitAndCloseRoutine());

        TopMenu.Instance.RegisterOnBackButtonPressedCallback(OnBackButtonPressed);
        TopMenu.Instance.Menu.DisableMenu = true;
    }

    void OnDisable() {
        SoundManager.Instance.Stop("bgm_live");
        SoundManager.Instance.Play("bgm");
        SoundManager.Instance.StopIntervalPlay("training_batting");

        TopMenu.Instance.UnregisterOnbackButtonPressedCallback(OnBackButtonPressed);
        TopMenu.Instance.Menu.DisableMenu = false;
    }

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

        // Title and subtitle mode are set again every frame while this screen is active.
        TopMenu.Instance.SetSubtitleMode(false);
        TopMenu.Instance.SetTitleText(LocalizationManager.Instance.GetText(LocalizationKeys.Train.start_training));

        if (!isSkip) {
            PlayStopWatchAnimation();
        }
    }
    #endregion

    #region CUSTOM FUNCTIONS
    /// <summary>
    /// Stops both running coroutines, jumps the stopwatch to full, reveals all skills at once and
    /// starts the shorter close routine. Repeated calls do nothing.
    /// </summary>
    public void SkipAllAnimation() {

        if (isSkip) {
            return;
        }

        isSkip = true;
        StopAllCoroutines();
        SetStopWatchAngle(100f);

        foreach (var drill in drillList) {
            drill.ShowAllSkill();
        }

        SoundManager.Instance.Play("training_whistle_short");
        StartCoroutine(WaitAndCloseRoutineSkip());
    }

    void OnBackButtonPressed() {
        gameObject.SetActive(false);
        mainPage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Three active drills of 2 seconds each give 6 + (3 - 1) * 0.5 = 7 seconds; the half-second
    /// gaps match the pauses in PlayAllAnimation.
    /// </summary>
    public void SetDrillAvailable(int availableAmount) {
        duration = 0;
        for (int i = 0; i < drillList.Count; ++i) {
            drillList[i].gameObject.SetActive(i < availableAmount);
            if (drillList[i].gameObject.activeSelf) {
                duration += drillList[i].timeUsedAnimation();
            }
        }

        duration += (availableAmount - 1) * 0.5f;
    }

    public void PlayStopWatchAnimation() {
        // Lerp clamps t, so the stopwatch stays full once t passes 1.
        t += (Time.deltaTime / duration);
        SetStopWatchAngle(Mathf.Lerp(0, 100f, t));
    }

    public void PlayAllDrillAnimation() {
        StartCoroutine(PlayAllAnimation());
    }

    IEnumerator PlayAllAnimation() {
        for (int i = 0; i < drillList.Count; ++i) {
            // Active nodes form a prefix of the list, so the first inactive one ends the sequence.
            if (!drillList[i].gameObject.activeSelf) {
                break;
            }

            drillList[i].PlayAttributesAnimation();
            yield return new WaitForSeconds(drillList[i].timeUsedAnimation());

            SoundManager.Instance.Play("training_whistle_short");
            // No pause follows the last node in the list.
            if (i != (drillList.Count - 1)) {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    IEnumerator WaitAndCloseRoutine() {
        // Runs only on the normal path; after a skip it has already been stopped.
        yield return new WaitUntil(() => t >= 1.0f);
        yield return new WaitForSeconds(2);

        mainPage.GetComponent<TrainingMainContent>().ShowTrainingReport();
        TutorialManager.Instance.BroadcastFSMEvent("train_end");

        // Realtime wait, so it is not affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(1f);

        OnBackButtonPressed();
    }

    IEnumerator WaitAndCloseRoutineSkip() {

        yield return new WaitForSeconds(2);

        mainPage.GetComponent<TrainingMainContent>().ShowTrainingReport();
        TutorialManager.Instance.BroadcastFSMEvent("train_end");

        yield return new WaitForSecondsRealtime(1f);

        OnBackButtonPressed();
    }

    public void SetStopWatchAngle(float percent) {
        // A value of 25 gives a fill of 0.25 and a hand angle of 90 - 90 = 0 degrees; 0 gives 90
        // and 100 gives -270, so the hand turns clockwise.
        float filled = percent / 100;

        stopWatchBackGround.fillAmount = filled;
        stopWatchHand.rotation = Quaternion.Euler(0, 0, 90 - (filled * 360));
    }
    #endregion

}
