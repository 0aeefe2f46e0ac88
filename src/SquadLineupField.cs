/*
 * Drives a lineup screen where up to maxPlayer jersey widgets are pooled once, filled from a list
 * of PlayerData and placed into named FieldArea positions chosen by SquadManager for the current
 * power-play flag. Update turns a two-finger pinch into a clamped field zoom and otherwise snaps
 * the field back or lets the ScrollRect pan it. Buttons reset the view and toggle role/condition
 * display, each with an iTween animation. iTween calls the onupdate and oncomplete handlers by
 * their method name strings, so renaming any of those private methods silently breaks the
 * animation chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class SquadLineupField : MonoBehaviour
{
    public bool IsPowerPlay => isPowerPlay;

    public FieldArea fieldArea;
    public SquadPlayerInfoUI SquadPlayerInfoPopup;

    private RectTransform fieldAreaRect;

    [SerializeField] private Button switchPlayerViewModeButton;
    [SerializeField] private Button defaultFieldViewButton;
    [SerializeField] private ScrollRect scrollRect;

    /// <summary>
    /// Size of the jersey pool that CreatePlayers builds; lineups are written into this pool by
    /// index.
    /// </summary>
    [SerializeField] private int maxPlayer = 12;
    [SerializeField] private JerseyPlayerUI[] players;
    [SerializeField] private bool isPowerPlay;
    [SerializeField] private Color regularColor;
    [SerializeField] private Color powerPlayColor;
    [SerializeField] private Image fieldOutline;

    [Header("Scale/Move Filed")]
    [SerializeField][Range(1, 2)] private float scale = 1;

    [SerializeField] private JerseyPlayerUI.Mode playerViewMode;
    [Header("Player View Mode")]
    [SerializeField] private Sprite roleModeButtonSprite;
    [SerializeField] private Sprite conditionModeButtonSprite;
    [SerializeField] private TextMeshProUGUI roleModeText;
    [SerializeField] private TextMeshProUGUI conditionModeText;
    [SerializeField] private RectTransform roleModeTagRect;
    [SerializeField] private RectTransform conditionModeTagRect;
    [SerializeField] private Image switchPlayerViewModeImage;
    /// <summary>
    /// Guards CreatePlayers so the pool is built only once, whether Start or PopulateData runs
    /// first.
    /// </summary>
    [SerializeField] private bool isCreateAllPlayer;

    [Header("GrayScaleFilter")]
    [SerializeField] private GameObject grayScaleFilter;

    [Header("Material")]
    [SerializeField] private Material defaultMat;
    [SerializeField] private Material grayscaleMat;

    [Header("SelectPlayer")]
    [SerializeField] private JerseyPlayerUI selectPlayer;
    [Header("Instance")]
    [SerializeField] private JerseyPlayerUI jerseyPlayerUI;

    // Fields
    [SerializeField] private bool _isStart;

    public System.Action OnShowRoleMode;
    public System.Action OnShowConditionMode;
    private bool isDragingPlayer;
    /// <summary>
    /// Position and zoom captured when the reset tween starts, so each tween frame can lerp from
    /// them toward the default view.
    /// </summary>
    private Vector2 resetStartPosition;
    private float resetStartScale;

    void Start()
    {
        Debug.LogWarning("SquadLineupField start");
        defaultFieldViewButton.onClick.AddListener(OnResetView);
        switchPlayerViewModeButton.onClick.AddListener(OnSwitchPlayerViewMode);
        fieldAreaRect = fieldArea.GetComponent<RectTransform>();
        ResetField();

        CreatePlayers();
        playerViewMode = JerseyPlayerUI.Mode.ROLE_MODE;
        switchPlayerViewModeImage.sprite = roleModeButtonSprite;
        _isStart = true;
    }

    void Update()
    {
        // While a jersey is being dragged, pinch and pan handling are skipped entirely.
        if (!isDragingPlayer)
        {

            if (IsPitchingOnField())
            {
                var touchOne = Input.GetTouch(0);
                var touchTwo = Input.GetTouch(1);
                var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
                var touchTwoPrevPos = touchTwo.position - touchTwo.deltaPosition;

                var prevDist = (touchOnePrevPos - touchTwoPrevPos).magnitude;
                var currDist = (touchOne.position - touchTwo.position).magnitude;
                var change = currDist - prevDist;

                // Finger spread in pixels is scaled by 0.01, so fingers moving 50 px further apart
                // adds 0.5, e.g. 1.2 becomes 1.7, and the result is held in 1 to 2.
                var newScale = scale + (change * 0.01f);
                newScale = Mathf.Clamp(newScale, 1f, 2f);
                Zoom(newScale);

                // The ScrollRect is turned off during a pinch so both fingers zoom instead of also
                // panning.
                scrollRect.enabled = false;

                if (!defaultFieldViewButton.IsActive())
                {
                    defaultFieldViewButton.gameObject.SetActive(true);
                }
            }
            else if (scale == 1 && fieldAreaRect.anchoredPosition != Vector2.zero)
            {
                ResetField();
                scrollRect.enabled = false;
            }
            else
            {
                scrollRect.enabled = true;
            }

        }
    }

    public void UpdatePlayerDetail(PlayerData newplayerdata)
    {
        // Only the first jersey whose current data has the same ID gets the new data; slots
        // without data are skipped.
        foreach (var p in players)
        {
            if (p.GetData() != null && p.GetData().ID == newplayerdata.ID)

            {
                p.SetData(newplayerdata);
                break;
            }
        }
    }

    public bool IsPitchingOnField()
    {
        // A pinch counts only with exactly two touches and only when both report being over a UI
        // object, such as the field itself.
        bool isTouchOneOverUI;
        bool isTouchTwoOverUI;
        if (Input.touchCount == 2)
        {
            var touchOne = Input.GetTouch(0);
            var touchTwo = Input.GetTouch(1);
            isTouchOneOverUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touchOne.fingerId);
            isTouchTwoOverUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touchTwo.fingerId);
            return isTouchOneOverUI && isTouchTwoOverUI;
        }
        return false;
    }

    public void PopulateData(List<PlayerData> lineUp)
    {
        // Builds the pool if Start has not run yet, so data can arrive before the first frame.
        CreatePlayers();
        Debug.LogWarning($"{nameof(SquadLineupField)}.{nameof(PopulateData)}");
        SetAllPlayerDataAndPutOnField(lineUp);
    }
    public void UpdateField()
    {
    }

    public void SetAllPlayerDataAndPutOnField(List<PlayerData> lineUp)
    {
        // Every position is emptied first so no jersey from an earlier lineup or formation stays
        // assigned.
        foreach (var pos in fieldArea.AllFieldPositions())
        {
            pos.RemovePlayer();
        }
        // Lineup entries fill pool slots in order, so entry i always lands in players[i]; slots
        // past the lineup count keep their previous state.
        int i = 0;
        foreach (var player in lineUp)
        {
            players[i].SetData(player);
            SetPlayer(players[i]);
            players[i].gameObject.SetActive(true);
            i++;
        }
        // Positions left without a jersey are hidden once all placements are done.
        HideAllFieldPositions();
    }

    public void ShowAllFieldPositions()
    {
        foreach (var pos in fieldArea.AllFieldPositions())
        {
            pos.SetPositionVisual(false, true);
            pos.gameObject.SetActive(true);
        }
    }

    public void HideAllFieldPositions(bool onlyEmpty = false)
    {
        foreach (var pos in fieldArea.AllFieldPositions())
        {
            bool hasPlayer = (pos.JerseyPlayer != null);
            // With onlyEmpty the visual flag follows occupancy; otherwise it is always false.
            // Either way only occupied positions stay active.
            pos.SetPositionVisual(false, onlyEmpty ? hasPlayer : false);
            pos.gameObject.SetActive(hasPlayer);

        }
    }

    public void SetActivePlayers(bool active)
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].gameObject.SetActive(active);
        }
    }

    private void CreatePlayers()
    {
        if (isCreateAllPlayer) return;
        // A fresh array is made each time, so every slot is null and gets a new inactive instance
        // of the jerseyPlayerUI template.
        players = new JerseyPlayerUI[maxPlayer];
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i] == null)
            {
                JerseyPlayerUI ui = Instantiate(jerseyPlayerUI);
                ui.gameObject.SetActive(false);
                players[i] = ui;
            }
        }
        isCreateAllPlayer = true;
    }

    private void ClearAllPlayer()
    {
        if (isCreateAllPlayer)
        {
            for (int i = 0; i < players.Length; i++)
            {
                Destroy(players[i].gameObject);
                players[i] = null;
            }
            players = null;
            isCreateAllPlayer = false;
        }
    }

    /// <summary>
    /// Pushes the current playerViewMode to every pooled jersey.
    /// </summary>
    private void UpdatePlayerViewMode()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SwitchMode(playerViewMode);
        }
    }

    public void SetPlayerViewMode(JerseyPlayerUI.Mode mode)
    {
        playerViewMode = mode;
        UpdatePlayerViewMode();
    }

    public JerseyPlayerUI.Mode GetPlayerViewMode()
    {
        return playerViewMode;
    }

    public void SetPowerPlay(bool isPowerPlay)
    {
        // The flag is stored before the animation starts because the mid-animation reload calls
        // SetPlayer, which asks SquadManager for positions using this flag.
        this.isPowerPlay = isPowerPlay;
        if (isPowerPlay)
        {
            fieldOutline.color = powerPlayColor;
        }
        else
        {
            fieldOutline.color = regularColor;
        }
        StartAnimSwitchPowerPlay();
    }

    public void SetPlayer(JerseyPlayerUI player)
    {
        // The target position name comes from SquadManager for this player's ID and the current
        // power-play flag.
        PutOnField(player, SquadManager.ManipulateSquadData.GetLineUpPosition(player.GetPlayerID(), isPowerPlay));
    }

    public void PutOnField(JerseyPlayerUI entity, string posName)
    {
        Debug.Log(posName);
        FieldPosition pos = fieldArea.GetPositionBase(posName);
        pos.AddPlayer(entity);
    }

    public void MoveToEmptyPos(FieldPosition srcPos, FieldPosition desPos)
    {
        // The jersey is read before removal so it can be handed to the destination position.
        var player = srcPos.JerseyPlayer;
        srcPos.RemovePlayer();
        desPos.AddPlayer(player);
    }

    public void Zoom(float scale)
    {
        this.scale = scale;
        // Stores the zoom level that Update and the reset logic compare against, then animates the
        // field to it over 0.25 s.
        fieldArea.Scale(this.scale, 0.25f);
    }

    public void SetDragingPlayer(bool isOn)
    {
        isDragingPlayer = isOn;
        // Panning is disabled while dragging so moving a jersey does not scroll the field.
        scrollRect.enabled = !isOn;
    }

    private void ResetField()
    {
        defaultFieldViewButton.gameObject.SetActive(false);
        // Sets the stored zoom back to 1 and the offset to zero; the field's own scale is set by
        // Zoom or the reset tween, not here.
        scale = 1;
        fieldAreaRect.anchoredPosition = new Vector2(0, 0);
    }

    public void OpenInfo(JerseyPlayerUI player)
    {
        SquadPlayerInfoPopup.OpenAndSetData(player.GetData(), player.GetRect());
        SquadPlayerInfoPopup.gameObject.SetActive(true);
    }

    public void CloseInfo()
    {
        SquadPlayerInfoPopup.gameObject.SetActive(false);
    }

    public void SetGrayScaleFilter(bool isOn)
    {
        if (isOn)
        {
            grayScaleFilter.SetActive(isOn);
            // Each call assigns a new Material copied from the chosen template.
            defaultFieldViewButton.image.material = new Material(grayscaleMat);
        }
        else
        {
            grayScaleFilter.SetActive(isOn);
            defaultFieldViewButton.image.material = new Material(defaultMat);
        }
    }

    private void OnClick()
    {
        Debug.Log("OnClick");
    }

    #region Callback Tween
    private void OnResetView()
    {
        StartAnimToResetView();
    }
    private void OnSwitchPlayerViewMode()
    {
        // Toggles between the two modes, swapping the button sprite, notifying listeners and
        // playing the tag animation for the mode just shown.
        if (playerViewMode == JerseyPlayerUI.Mode.ROLE_MODE)
        {
            switchPlayerViewModeImage.sprite = conditionModeButtonSprite;
            SetPlayerViewMode(JerseyPlayerUI.Mode.CONDITION_MODE);
            OnShowConditionMode?.Invoke();
            StartAnimShowTagConditionMode();
        }
        else
        {
            switchPlayerViewModeImage.sprite = roleModeButtonSprite;
            SetPlayerViewMode(JerseyPlayerUI.Mode.ROLE_MODE);
            OnShowRoleMode?.Invoke();
            StartAnimShowTagRoleMode();
        }
    }

    private void StartAnimToResetView()
    {
        // Start values are stored here because PlayAnimToResetView only receives the 0 to 1 tween
        // progress.
        resetStartPosition = fieldAreaRect.anchoredPosition;
        resetStartScale = scale;
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeInOutQuad,
            "onupdate", "PlayAnimToResetView", "onupdatetarget", gameObject,
            "oncomplete", "EndAnimToResetView", "oncompletetarget", gameObject
        ));
    }
    private void PlayAnimToResetView(float value)
    {
        // Lerps from the captured zoom and offset to 1 and the origin; at progress 0.5 a zoom of 2
        // becomes 1.5.
        fieldArea.Scale(Mathf.Lerp(resetStartScale, 1f, value));
        fieldAreaRect.anchoredPosition = new Vector2(Mathf.Lerp(resetStartPosition.x, 0, value), Mathf.Lerp(resetStartPosition.y, 0, value));
    }
    private void EndAnimToResetView()
    {
        // ResetField runs only after the tween, which brings the stored scale back to 1 and hides
        // the reset button.
        ResetField();
    }

    private void StartAnimSwitchPowerPlay()
    {
        // Every jersey starts fully visible at normal size so the fade-out begins from a known
        // state.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetAlpha(1);
            players[i].gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

        // First half of the power-play switch: a 0.1 s fade-out whose oncomplete reloads the
        // lineup and starts the fade-in.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", 0.1f,
            "easetype", iTween.EaseType.easeOutSine,
            "onupdate", "PlayAnimSwitchPowerPlay", "onupdatetarget", gameObject,
            "oncomplete", "SetSwitchPowerPlay", "oncompletetarget", gameObject
        ));
    }

    private void PlayAnimSwitchPowerPlay(float value)
    {
        for (int i = 0; i < players.Length; i++)
        {
            // Progress drives both size and alpha, so at 0 jerseys are 80 % size and fully
            // transparent, at 1 full size and opaque.
            players[i].gameObject.transform.localScale = new Vector3(Mathf.Lerp(0.8f, 1f, value), Mathf.Lerp(0.8f, 1f, value), 1);
            players[i].SetAlpha(value);
        }
    }

    private void SetSwitchPowerPlay()
    {
        // Reads the lineup again from SquadManager and re-places it while jerseys are invisible,
        // so they reappear at power-play positions.
        IEnumerable<PlayerData> lineUpPlayers = SquadManager.ManipulateSquadData.LineUpPlayers();
        SetAllPlayerDataAndPutOnField(new List<PlayerData>(lineUpPlayers));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.1f,
            "easetype", iTween.EaseType.easeOutSine,
            "onupdate", "PlayAnimSwitchPowerPlay", "onupdatetarget", gameObject,
            "oncomplete", "EndAnimSwitchPowerPlay", "oncompletetarget", gameObject
        ));
    }

    private void EndAnimSwitchPowerPlay()
    {
        // Restores exact alpha and scale in case the last tween frame stopped short of 1.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetAlpha(1);
            players[i].gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    private void StartAnimShowTagRoleMode()
    {
        // Both tags are reset to full size, then only the one for the new mode is shown.
        roleModeTagRect.localScale = new Vector3(1, 1, 1);
        conditionModeTagRect.localScale = new Vector3(1, 1, 1);

        roleModeTagRect.gameObject.SetActive(true);
        conditionModeTagRect.gameObject.SetActive(false);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", -1,
            "to", 1,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeInOutQuad,
            "onupdate", "PlayAnimSwitchPlayerViewMode", "onupdatetarget", gameObject,
            "oncomplete", "EndAnimSwitchTagMode", "oncompletetarget", gameObject
        ));
    }
    private void StartAnimShowTagConditionMode()
    {
        roleModeTagRect.localScale = new Vector3(1, 1, 1);
        conditionModeTagRect.localScale = new Vector3(1, 1, 1);

        roleModeTagRect.gameObject.SetActive(false);
        conditionModeTagRect.gameObject.SetActive(true);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", -1,
            "to", 1,
            "time", 0.6f,
            "easetype", iTween.EaseType.easeInOutQuad,
            "onupdate", "PlayAnimSwitchPlayerViewMode", "onupdatetarget", gameObject,
            "oncomplete", "EndAnimSwitchTagMode", "oncompletetarget", gameObject
        ));
    }
    private void PlayAnimSwitchPlayerViewMode(float value)
    {
        // Maps tween progress -1..1 to 2..0, so it falls toward 0 as the tween ends; for progress
        // 0.8 the value is 0.2 and jersey alpha is 0.8.
        value = Mathf.Abs(value - 1);
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetAlpha(1 - value);
        }
        // Tags keep full width until the mapped value drops to 0.3 or below, then shrink
        // horizontally to 0 over the last part of the tween.
        if (value > 0.3)
        {
            value = 1;
        }
        roleModeTagRect.localScale = new Vector3(value, 1, 1);
        conditionModeTagRect.localScale = new Vector3(value, 1, 1);
    }

    private void EndAnimSwitchTagMode()
    {
        // Both tags are hidden and collapsed to zero scale, and every jersey is restored to full
        // alpha and normal size.
        roleModeTagRect.gameObject.SetActive(false);
        conditionModeTagRect.gameObject.SetActive(false);

        roleModeTagRect.localScale = new Vector3(0, 0, 1);
        conditionModeTagRect.localScale = new Vector3(0, 0, 1);

        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetAlpha(1);
            players[i].gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    #endregion
}
