/*
 * Places pooled position pawns on a FieldArea for the union of home and away position names, then
 * shows a filtered subset for one team or both with staggered show animations. SetData reuses or
 * instantiates pawns from pawnPool, puts each on its position and keeps only the first inUsedPawn
 * of them active. UpdateDisplayList then picks a team from the slider, or the last shown team, and
 * rebuilds displayList. The show sequence is stored as a coroutine so the next update can stop it,
 * or so OnEnable can start it later when the object was inactive at the time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FieldArea))]
public class CricketField : MonoBehaviour
{
    [SerializeField]
    PlayerPositionPawn playerPosition;
    [SerializeField]
    RectTransform viewPort;
    [SerializeField]
    private Slider fieldSlider;

    FieldArea field;

    /// <summary>
    /// Pawns shown for the selected team, rebuilt on every team change; the hide pass runs over its
    /// old contents before it is cleared.
    /// </summary>
    readonly List<PlayerPositionPawn> displayList = new List<PlayerPositionPawn>();
    /// <summary>
    /// Only ever added to; only the first inUsedPawn entries are active and considered for display.
    /// </summary>
    readonly List<PlayerPositionPawn> pawnPool = new List<PlayerPositionPawn>();
    PlayerPositionPawn.PlayerTeam showingTeam = PlayerPositionPawn.PlayerTeam.Both;
    List<string> home;
    List<string> away;

    Color homeColor = new Color(60f / 255, 189f / 255, 219f / 255);
    Color awayColor = new Color(219f / 255, 70f / 255, 60f / 255);

    int inUsedPawn;

    /// <summary>
    /// Copied from the slider flag in UpdateDisplayList; when true, the show coroutine first waits
    /// the length of the first pawn's current animator state.
    /// </summary>
    bool _hasWaitTime;
    bool _skip;

    void Awake()
    {
        field = GetComponent<FieldArea>();
    }

    public void SetData(List<string> homePosList, List<string> awayPosList)
    {
        // SetData can run before Awake, which Unity does not call on inactive objects, so the
        // FieldArea is fetched here while still unset.
        if(!field)
        {
            field = GetComponent<FieldArea>();
        }

        _SetData(homePosList, awayPosList);
    }

    void _SetData(List<string> homePosList, List<string> awayPosList)
    {
        home = homePosList;
        away = awayPosList;

        // Distinct keeps one pawn per position name even when both teams use it; home [A,B] and
        // away [B,C] give A, B, C and three pawns.
        var positions = home.Concat(away).Distinct();

        var index = 0;
        foreach (var item in positions)
        {
            PlayerPositionPawn pawn;

            if (index >= pawnPool.Count)
            {
                pawn = Instantiate(playerPosition);
                pawnPool.Add(pawn);
            }
            else
            {
                pawn = pawnPool[index];
            }

            field.TryPutOnPosition(item, pawn.transform);

            // Colours are read here, so SetPrimaryColor must be called before SetData to affect
            // these pawns.
            pawn.SetPlayerColor(homeColor, awayColor);
            pawn.gameObject.SetActive(true);
            index++;
        }

        Debug.Log("Position count : " + index);

        // Pawns left over from an earlier, larger data set are deactivated, not destroyed, and
        // stay in the pool for reuse.
        for (int i = index; i < pawnPool.Count; i++)
        {
            pawnPool[i].gameObject.SetActive(false);
        }

        // Bounds the loops in _UpdateDisplayList, HideAllPositionPawn and ShowAllPositionPawn.
        inUsedPawn = index;

        UpdateDisplayList(false);
    }

    public void SetPrimaryColor(string home, string away)
    {
        ColorUtility.TryParseHtmlString(home, out homeColor);
        ColorUtility.TryParseHtmlString(away, out awayColor);
    }

    public void UpdateDisplayList(bool slider)
    {
        // A pending SkipHidingWaitTime is consumed here: _skip is cleared and _hasWaitTime keeps
        // the false it was given, so this one update shows without waiting.
        if (_skip)
            _skip = false;
        else
            _hasWaitTime = slider;

        if (fieldSlider == null)
        {
            _UpdateDisplayList(showingTeam);
        }
        else
        {
            // A slider value within 0.1 of 0 shows home, within 0.1 of 1 shows both, and anything
            // else shows away; 0.05 is home, 0.95 both, 0.5 away.
            if (Math.Abs(fieldSlider.value) < .1)
            {
                _UpdateDisplayList(PlayerPositionPawn.PlayerTeam.Home);
            }
            else if (Math.Abs(fieldSlider.value - 1) < .1)
            {
                _UpdateDisplayList(PlayerPositionPawn.PlayerTeam.Both);
            }
            else
            {
                _UpdateDisplayList(PlayerPositionPawn.PlayerTeam.Away);
            }
        }

    }

    public void SkipHidingWaitTime()
    {
        _skip = true;
        _hasWaitTime = false;
    }

    public void ShowHome()
    {
        _UpdateDisplayList(PlayerPositionPawn.PlayerTeam.Home);
    }

    public void ShowAway()
    {
        _UpdateDisplayList(PlayerPositionPawn.PlayerTeam.Away);
    }

    void _UpdateDisplayList(PlayerPositionPawn.PlayerTeam team)
    {
        Debug.Log("Update field for : " + team);

        showingTeam = team;

        // Stops a show sequence still running, so it does not keep animating the list being
        // rebuilt below.
        if (_showing != null)
        {
            StopCoroutine(_showing);
            _skip = false;
        }

        // An inactive object gets the instant hide on every in-use pawn instead of the hide
        // animation on the old display list.
        if(gameObject.activeInHierarchy)
        {
            PlayHideAllPositionPawn();
        }
        else
        {
            HideAllPositionPawn();
        }

        List<string> _teamList = null;
        switch (team)
        {
            case PlayerPositionPawn.PlayerTeam.Away:
                _teamList = away;
                break;
            case PlayerPositionPawn.PlayerTeam.Both:
                _teamList = home.Concat(away).Distinct().ToList();
                break;
            case PlayerPositionPawn.PlayerTeam.Home:
                _teamList = home;
                break;
        }

        displayList.Clear();

        for (int i = 0; i < inUsedPawn; i++)
        {
            PlayerPositionPawn pawn = pawnPool[i];

            // The position is read from the parent's name, so pawns with no parent cannot be
            // matched and are skipped.
            if (pawn.transform.parent == null)
            {
                continue;
            }

            string position = pawn.transform.parent.name;


            if (!_teamList.Contains(position))
            {
                continue;
            }

            displayList.Add(pawn);

            bool homeContain = home.Contains(position);
            bool awayContain = away.Contains(position);

            // In Both mode a position on both lists is marked Both; a home position is Home unless
            // Away is shown; all else is Away. A home-only position shown for Both is Home.
            if (homeContain && awayContain && team == PlayerPositionPawn.PlayerTeam.Both)
            {
                pawn.Team = PlayerPositionPawn.PlayerTeam.Both;
            }
            else if (homeContain && team != PlayerPositionPawn.PlayerTeam.Away)
            {
                pawn.Team = PlayerPositionPawn.PlayerTeam.Home;
            }
            else
            {
                pawn.Team = PlayerPositionPawn.PlayerTeam.Away;
            }
        }

        Debug.Log("Display list count : " + displayList.Count);

        PlayShowAllPositionPawn();
    }

    public void PlayHideAllPositionPawn()
    {
        foreach (var item in displayList)
        {
            item.HideAnimation();
        }
    }

    public void PlayShowAllPositionPawn()
    {
        // Stored before the active check so OnEnable can start it later if the object is inactive
        // now.
        _showing = _PlayShowAllPositionPawn();
        if (gameObject.activeInHierarchy)
        {
            Debug.Log("Show field on UpdateDisplayList");
            StartCoroutine(_showing);
        }
    }
    /// <summary>
    /// Keeps OnEnable from starting _showing while it is already marked as running.
    /// </summary>
    bool isShowing = false;
    IEnumerator _showing;

    public IEnumerator _PlayShowAllPositionPawn()
    {
        isShowing = true;
        
        if(_hasWaitTime && displayList.Count > 0)
        {
            // Requires an Animator on the first displayed pawn; the wait equals its layer 0
            // current state length.
            float wait = displayList[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(wait);
        }

        Debug.Log("Start playing show animation");

        foreach (var pawn in displayList)
        {
            pawn.SetPlayerStatusTeam();
            pawn.ShowAnimation();
            // Staggers pawns by 0.1 s; eleven pawns take about 1.1 s after any wait.
            yield return new WaitForSeconds(.1f);
        }

        // Clearing _showing stops OnEnable from starting a sequence that has already finished.
        _skip = false;
        _showing = null;
        isShowing = false;
    }

    public void HideAllPositionPawn()
    {
        for (int i = 0; i < inUsedPawn; i++)
        {
            var pawn = pawnPool[i];
            pawn.HidePawn();
        }
    }

    public void ShowAllPositionPawn()
    {
        for (int i = 0; i < inUsedPawn; i++)
        {
            var pawn = pawnPool[i];
            pawn.ShowPawn();
        }
    }

    void OnEnable()
    {
        // Starts a stored show sequence when enabled, unless it is marked as running.
        if(_showing != null && !isShowing)
        {
            Debug.Log("Show field on Enable");
            StartCoroutine(_showing);
        }
    }

    void OnDisable()
    {
        // Displayed pawns jump to their final team look and shown state; isShowing is reset so
        // OnEnable can start _showing again.
        foreach (var item in displayList)
        {
            item.SetPlayerStatusTeam();
            item.ShowPawn();
        }
        _skip = false;
        isShowing = false;
    }
}
