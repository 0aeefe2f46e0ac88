/*
 * Places pooled jersey pawns on named field positions for the home and away lineups and animates
 * which of them are visible. SetData merges both position lists and gives each position one pawn,
 * growing the pool as needed. It then calls UpdateDisplayList, which picks a team from the slider
 * value or from the team last shown. _UpdateDisplayList hides the current set, rebuilds
 * displayList by matching each pawn's parent name with the chosen positions, and runs a coroutine
 * that shows the pawns one at a time, 0.1 s apart. If the object is inactive, the coroutine is
 * kept and started in OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(FieldArea))]
public class ClubCompareCricketField : MonoBehaviour
{
    [SerializeField]
    private JerseyPlayerPositionPawn playerPosition;
    [SerializeField]
    private RectTransform viewPort;
    [SerializeField]
    private Slider fieldSlider;


    private readonly List<JerseyPlayerPositionPawn> displayList = new List<JerseyPlayerPositionPawn>();
    private readonly List<JerseyPlayerPositionPawn> pawnPool = new List<JerseyPlayerPositionPawn>();

    private FieldArea field;

    private List<string> home;
    private List<string> away;

    private int inUsedPawn = 0;
    private JerseyPlayerPositionPawn.PlayerTeam showingTeam = JerseyPlayerPositionPawn.PlayerTeam.Both;

    private bool _hasWaitTime;
    private bool _skip;
    private bool isShowing;
    private IEnumerator _showing;

    private Color homeColor = new Color(0.235f, 0.741f, 0.858f, 1);
    private Color awayColor = new Color(0.858f, 0.274f, 0.235f, 1);

    void Awake()
    {
        field = GetComponent<FieldArea>();
    }

    public void SetData(Dictionary<string,int> homePosList, Dictionary<string, int> awayPosList, ClubCompareData data)
    {
        // SetData can run before Awake has set field, for example on an object that has not been
        // active yet, so the component is fetched here too.
        if (!field)
        {
            field = GetComponent<FieldArea>();
        }
        _SetData(homePosList,awayPosList,data);
    }

    void _SetData(Dictionary<string, int> homePosList, Dictionary<string, int> awayPosList, ClubCompareData data)
    {
        home = new List<string>(homePosList.Keys);
        away = new List<string>(awayPosList.Keys);
        // Positions are merged and deduplicated, so a position both teams use gets one pawn. For
        // example, home {A,B} and away {B,C} give A, B and C, which is three pawns.
        IEnumerable<string> positionEnum = new List<string>(home.Concat(away).Distinct());

        var posCount = 0;
        foreach (string pos in positionEnum)
        {
            JerseyPlayerPositionPawn pawn;
            if (posCount >= pawnPool.Count)
            {
                pawn = Instantiate(playerPosition);
                pawnPool.Add(pawn);
            }
            else
            {
                pawn = pawnPool[posCount];
            }
            // The result of TryPutOnPosition is ignored. A pawn that gets no parent is skipped
            // later in _UpdateDisplayList.
            field.TryPutOnPosition(pos, pawn.transform);
            pawn.SetPlayerJersey(data.ActiveJersey);
            int number;
            // For a position both teams use, the home shirt number is shown.
            if (!homePosList.TryGetValue(pos, out number))
            {
                number = awayPosList[pos];
            }
            pawn.SetPlayerNumber(number);
            pawn.gameObject.SetActive(true);

            posCount++;
        }
        Debug.Log("Position count : " + posCount);
        // The pool never shrinks, so spare pawns from an earlier, larger lineup are only
        // deactivated.
        for (int i = posCount; i < pawnPool.Count; i++)
        {
            pawnPool[i].gameObject.SetActive(false);
        }

        inUsedPawn = posCount;
        UpdateDisplayList(false);
    }

    public void SetPrimaryColor(string home,string away)
    {
        ColorUtility.TryParseHtmlString(home, out this.homeColor);
        ColorUtility.TryParseHtmlString(away, out this.awayColor);
    }

    public void UpdateDisplayList(bool slider)
    {
        // After SkipHidingWaitTime, one call ignores its slider argument and keeps the wait off,
        // then clears the flag.
        if (_skip)
        {
            _skip = false;
        }
        else
        {
            _hasWaitTime = slider;
        }

        if (fieldSlider == null)
        {
            _UpdateDisplayList(showingTeam);
            return;
        }

        // A value within 0.1 of 0 shows Home and a value within 0.1 of 1 shows Both. Any other
        // value, such as 0.5, shows Away.
        if (Mathf.Abs(fieldSlider.value) < 0.1)
        {
            _UpdateDisplayList(JerseyPlayerPositionPawn.PlayerTeam.Home);
        }
        else if (Mathf.Abs(fieldSlider.value - 1) < 0.1)
        {
            _UpdateDisplayList(JerseyPlayerPositionPawn.PlayerTeam.Both);
        }
        else
        {
            _UpdateDisplayList(JerseyPlayerPositionPawn.PlayerTeam.Away);
        }
    }

    public void SkipHidingWaitTime()
    {
        _skip = true;
        _hasWaitTime = false;
    }

    public void ShowHome()
    {
        _UpdateDisplayList(JerseyPlayerPositionPawn.PlayerTeam.Home);
    }

    public void ShowAway()
    {
        _UpdateDisplayList(JerseyPlayerPositionPawn.PlayerTeam.Away);
    }

    void _UpdateDisplayList(JerseyPlayerPositionPawn.PlayerTeam team)
    {
        Debug.Log("Update field for : " + team);

        showingTeam = team;
        if (_showing != null)
        {
            // Stopping a show that is still running keeps two coroutines from animating the same
            // pawns.
            StopCoroutine(_showing);
            _skip = false;
        }

        if (gameObject.activeInHierarchy)
        {
            // When active, only the previous displayList gets the animated hide. When inactive,
            // every pawn in use is hidden at once.
            PlayHideAllPositionPawn();
        }
        else
        {
            HideAllPositionPawn();
        }

        List<string> showingPosition = null;

        switch (team)
        {
            case JerseyPlayerPositionPawn.PlayerTeam.Away:
                showingPosition = away;
                break;
            case JerseyPlayerPositionPawn.PlayerTeam.Both:
                showingPosition = new List<string>(home.Concat(away).Distinct());
                break;
            case JerseyPlayerPositionPawn.PlayerTeam.Home:
                showingPosition = home;
                break;
        }

        displayList.Clear();

        for (int i = 0; i < inUsedPawn; i++)
        {
            JerseyPlayerPositionPawn pawn = pawnPool[i];
            if (pawn.transform.parent == null)
            {
                continue;
            }
            // A pawn's position is the name of its parent transform, so the FieldArea position
            // objects must be named like the dictionary keys.
            string positionString = pawn.transform.parent.name;
            if (!showingPosition.Contains(positionString))
            {
                continue;
            }
            displayList.Add(pawn);

            var isHome = home.Contains(positionString);
            var isAway = away.Contains(positionString);

            // A shared position is marked Both only in the Both view. In the Home view it counts
            // as Home, and in the Away view it counts as Away.
            if (isHome && isAway && team == JerseyPlayerPositionPawn.PlayerTeam.Both)
            {
                pawn.Team = JerseyPlayerPositionPawn.PlayerTeam.Both;
            }
            else if (isHome && team != JerseyPlayerPositionPawn.PlayerTeam.Away)
            {
                pawn.Team = JerseyPlayerPositionPawn.PlayerTeam.Home;
            }
            else
            {
                pawn.Team = JerseyPlayerPositionPawn.PlayerTeam.Away;
            }
        }

        Debug.Log("Display list count : "+ displayList.Count);

        PlayShowAllPositionPawn();
    }

    public void PlayHideAllPositionPawn()
    {
        foreach (JerseyPlayerPositionPawn pawn in displayList)
        {
            pawn.HideAnimation();
        }
    }

    public void PlayShowAllPositionPawn()
    {
        _showing = _PlayShowAllPositionPawn();
        if (gameObject.activeInHierarchy)
        {
            Debug.Log("Show field on UpdateDisplayList");
            // When the object is inactive, the enumerator stays in _showing and OnEnable starts
            // it.
            StartCoroutine(_showing);
        }
    }

    public IEnumerator _PlayShowAllPositionPawn()
    {
        isShowing = true;
        if (_hasWaitTime && displayList.Count > 0)
        {
            // Before the staggered show begins, this waits for the length of the current layer-0
            // animator state of the first pawn to be displayed.
            var wait = displayList[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
            yield return new WaitForSeconds(wait);
        }

        Debug.Log("Start playing show animation");
        foreach (JerseyPlayerPositionPawn pawn in displayList)
        {
            pawn.SetPlayerStatusTeam();
            pawn.ShowAnimation();
            yield return new WaitForSeconds(0.1f);

        }
        _skip = false;
        _showing = null;
        isShowing = false;
    }

    public void HideAllPositionPawn()
    {
        for (int i = 0; i < inUsedPawn; i++)
        {
            JerseyPlayerPositionPawn pawn = pawnPool[i];
            pawn.HidePawn();
        }
    }

    public void ShowAllPositionPawn()
    {
        for (int i = 0; i < inUsedPawn; i++)
        {
            JerseyPlayerPositionPawn pawn = pawnPool[i];
            pawn.ShowPawn();
        }
    }

    private void OnEnable()
    {
        // isShowing stops OnEnable from starting a second copy while a show is still running.
        if(_showing!=null && !isShowing)
        {
            Debug.Log("Show field on Enable");
            StartCoroutine(_showing);
        }
    }

    private void OnDisable()
    {
        // On disable, the displayed pawns jump straight to their shown state, so nothing is left
        // halfway through an animation.
        foreach (JerseyPlayerPositionPawn pawn in displayList)
        {
            pawn.SetPlayerStatusTeam();
            pawn.ShowPawn();
        }
        _skip = false;
        isShowing = false;
    }
}
