/*
 * Plays a ball-by-ball match replay on UI RectTransforms: player markers, the ball, a drop marker
 * and two wickets. Each ball's event list is sampled in fixed time steps. On each step,
 * VisualizeBall applies instant events whose start falls in the step window and interpolates moves
 * whose interval overlaps it. Player markers are pooled, reused when inactive, and found by their
 * GameObject name, which holds the player's ID string while shown. PlayMatchVisualization chains
 * every ball in order, while PlayBallVisualization replaces any single-ball run it started
 * earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchVisualizer : MonoBehaviour
{
    public RectTransform PlayerPrefab;

    public Color HomeColor;
    public Color AwayColor;

    public RectTransform Ball;
    public RectTransform BallDropLocation;

    public RectTransform TopWicket;
    public RectTransform BottomWicket;

    /// <summary>
    /// Pool of player markers. It never shrinks; AddPlayer reuses inactive entries.
    /// </summary>
    private readonly List<RectTransform> Players = new List<RectTransform>();

    /// <summary>
    /// Fraction from 0 to 1 of the current ball already played, updated each step.
    /// </summary>
    public float BallProgress { get; private set; }

    /// <summary>
    /// Per-ball counts of event types, recomputed at the start of each ball.
    /// </summary>
    public int WideBall { get; private set; }
    public int NoBall { get; private set; }
    public int WicketKeeperCaughtBall { get; private set; }
    public int FielderCatchAir { get; private set; }
    public int FielderCatchGround { get; private set; }

    /// <summary>
    /// Only routines started by PlayBallVisualization are tracked here; a full-match run is not, so
    /// it is not stopped by a new single-ball call.
    /// </summary>
    private IEnumerator CurrentBallRoutine;

    private void AddPlayer(Guid playerID, int number, Vector3 position, bool isHomePlayer)
    {
        // Reuses the first inactive marker. A new one is created only when all markers are active,
        // and it is parented beside the ball so both share local coordinates.
        foreach (var player in Players)
        {
            if (player.gameObject.activeInHierarchy) continue;

            player.gameObject.SetActive(true);
            player.localPosition = position;
            SetPlayerDetail(player, playerID, number, isHomePlayer);
            return;
        }

        var newPlayer = Instantiate(PlayerPrefab);
        newPlayer.SetParent(Ball.parent, false);
        newPlayer.localPosition = position;
        SetPlayerDetail(newPlayer, playerID, number, isHomePlayer);
        Players.Add(newPlayer);
    }

    private void RemovePlayer(Guid playerID)
    {
        var id = playerID.ToString();
        // Every marker carrying this ID is cleared. Clearing renames it, so later lookups by ID no
        // longer find it.
        foreach (var player in Players)
        {
            if (player.name != id) continue;
            ClearPlayerDetail(player);
        }
    }

    private bool IsPlayerShown(Guid playerID)
    {
        var id = playerID.ToString();
        foreach (var player in Players)
        {
            // Only active markers count as shown.
            if (!player.gameObject.activeInHierarchy || player.name != id) continue;
            return true;
        }
        return false;
    }

    private RectTransform GetPlayer(Guid playerID)
    {
        var id = playerID.ToString();
        foreach (var player in Players)
        {
            // Activity is not checked here, but cleared markers are renamed "player", so a match
            // is normally an active marker. Returns null when none matches.
            if (player.name != id) continue;
            return player;
        }
        return null;
    }

    private void SetPlayerDetail(RectTransform player, Guid playerID, int number, bool isHomePlayer)
    {
        player.name = playerID.ToString();
        player.GetComponent<Image>().color = isHomePlayer ? HomeColor : AwayColor;
        player.GetComponentInChildren<Text>().text = number.ToString();

        // Forces unit scale and activation, so reused and new markers end up alike.
        player.localScale = Vector3.one;
        player.gameObject.SetActive(true);
    }

    private void ClearPlayerDetail(RectTransform player)
    {
        player.gameObject.SetActive(false);
        player.name = "player";
    }

    /// <summary>
    /// Returns the view to its starting state before each ball: markers hidden, ball and drop
    /// marker hidden, both wickets standing, progress and counts zeroed.
    /// </summary>
    private void Reset()
    {
        foreach (var player in Players) ClearPlayerDetail(player);

        Ball.gameObject.SetActive(false);
        BallDropLocation.gameObject.SetActive(false);

        TopWicket.gameObject.SetActive(true);
        BottomWicket.gameObject.SetActive(true);

        BallProgress = 0f;

        WideBall = 0;
        NoBall = 0;
        WicketKeeperCaughtBall = 0;
        FielderCatchAir = 0;
        FielderCatchGround = 0;
    }

    public void PlayMatchVisualization(LiveMatchData matchData, float timeStep, float playSpeed)
    {
        StartCoroutine(PlayMatchVisualizationRoutine(matchData, timeStep, playSpeed));
    }

    public void PlayBallVisualization(LiveMatchData matchData, BallVisualizationData ballVisualizationData, float timeStep, float playSpeed)
    {
        // Stopping the earlier run keeps two single-ball routines from driving the same objects at
        // once.
        if (CurrentBallRoutine != null) StopCoroutine(CurrentBallRoutine);

        CurrentBallRoutine = PlayBallVisualizationRoutine(matchData, ballVisualizationData, timeStep, playSpeed);
        StartCoroutine(CurrentBallRoutine);
    }

    private IEnumerator PlayMatchVisualizationRoutine(LiveMatchData matchData, float timeStep, float playSpeed)
    {
        var visualization = matchData.Visualization.VisualizationsData;
        foreach (var ballVisualization in visualization)
        {
            // Yielding the IEnumerator makes Unity run this ball to completion before the next one
            // starts.
            yield return PlayBallVisualizationRoutine(matchData, ballVisualization, timeStep, playSpeed);
        }
    }

    private IEnumerator PlayBallVisualizationRoutine(LiveMatchData matchData, BallVisualizationData ballVisualizationData, float timeStep, float playSpeed)
    {
        Reset();
        CountGameEventsInBall(ballVisualizationData);

        float time = 0f;
        float playTime = ballVisualizationData.TotalDuration;

        // Example: TotalDuration 3 and timeStep 0.5 give windows starting at 0, 0.5 … 3.0, so the
        // last window still catches events that start at the end. Float accumulation can shift the
        // final step for other step sizes.
        while (time <= playTime)
        {
            VisualizeBall(matchData, ballVisualizationData, time, time + timeStep);

            time += timeStep;
            // Progress counts the step just drawn; clamping holds it at 1 when the last step
            // overshoots.
            BallProgress = Mathf.Clamp(time / playTime, 0f, 1f);

            // Replay time advances by timeStep while real time waits timeStep / playSpeed. For
            // example, 0.5 at speed 2 waits 0.25 s, so playback runs twice as fast.
            yield return new WaitForSeconds(timeStep / playSpeed);
        }
    }

    /// <summary>
    /// Only tallies these events; VisualizeBall draws nothing for them.
    /// </summary>
    public void CountGameEventsInBall(BallVisualizationData ballVisualizationData)
    {
        WideBall = 0;
        NoBall = 0;
        WicketKeeperCaughtBall = 0;
        FielderCatchAir = 0;
        FielderCatchGround = 0;

        foreach (var visualization in ballVisualizationData.Visualization)
        {
            switch (visualization.VisualEvent)
            {
                case VisualizationEvent.WicketKeeperCatchedBall:
                    WicketKeeperCaughtBall++;
                    break;

                case VisualizationEvent.WideBall:
                    WideBall++;
                    break;

                case VisualizationEvent.NoBall:
                    NoBall++;
                    break;

                case VisualizationEvent.FielderCatchAir:
                    FielderCatchAir++;
                    break;

                case VisualizationEvent.FielderCatchGround:
                    FielderCatchGround++;
                    break;
            }
        }
    }

    public void VisualizeBall(LiveMatchData matchData, BallVisualizationData ballVisualizationData, float fromTime, float toTime)
    {
        foreach (var visualizationData in ballVisualizationData.Visualization)
        {
            // Instant events fire once, in the window [fromTime, toTime) that contains their
            // start.
            bool startsOutsideWindow = visualizationData.StartTime < fromTime || visualizationData.StartTime >= toTime;
            // Timed events apply in every window that their [StartTime, EndTime] overlaps, so a
            // move keeps updating until its end.
            bool outsideWindow = visualizationData.StartTime >= toTime || visualizationData.EndTime < fromTime;

            Debug.Log(string.Format
            (
                "{0} {1}-{2}",
                visualizationData.VisualEvent,
                visualizationData.StartTime,
                visualizationData.EndTime
            ));

            switch (visualizationData.VisualEvent)
            {
                case VisualizationEvent.PlayerEnterField:
                    if (startsOutsideWindow) break;

                    {
                        var playerData = Singleton<MatchDataManager>.Instance.GetPlayerFromID(visualizationData.ObjectID, matchData);
                        AddPlayer(playerData.ID, playerData.ShirtNumber, visualizationData.ObjectLocationVector, Singleton<MatchDataManager>.Instance.IsHomePlayer(playerData, matchData));
                    }
                    break;

                case VisualizationEvent.PlayerExitField:
                    if (startsOutsideWindow) break;

                    {
                        var playerData = Singleton<MatchDataManager>.Instance.GetPlayerFromID(visualizationData.ObjectID, matchData);
                        RemovePlayer(playerData.ID);
                    }
                    break;

                case VisualizationEvent.PlayerMove:
                    if (outsideWindow) break;

                    {
                        RectTransform player = GetPlayer(visualizationData.ObjectID);
                        // Progress is measured at the window's end, and Vector3.Lerp clamps it to
                        // 0..1. Example with start 1.0, duration 2, step 0.5: window 1.0–1.5 gives
                        // 0.25 and window 2.5–3.0 gives 1.0. Window 3.0–3.5 still overlaps
                        // (EndTime 3.0 ≥ 3.0) and gives 1.25, which is clamped to the target.
                        float ratioTime = (toTime - visualizationData.StartTime) / visualizationData.Duration;
                        player.localPosition = Vector3.Lerp(visualizationData.ObjectLocationVector, visualizationData.TargetLocationVector, ratioTime);
                    }
                    break;

                case VisualizationEvent.BallStart:
                    if (startsOutsideWindow) break;

                    Ball.gameObject.SetActive(true);
                    Ball.localPosition = visualizationData.ObjectLocationVector;
                    break;

                case VisualizationEvent.BallEnd:
                    if (startsOutsideWindow) break;

                    Ball.gameObject.SetActive(false);
                    Ball.localPosition = Vector3.zero;
                    break;

                case VisualizationEvent.BallMoveAir:
                case VisualizationEvent.BallMoveGround:
                    if (outsideWindow) break;

                    {
                        // Same interpolation as player moves, for both air and ground flight.
                        float ratioTime = (toTime - visualizationData.StartTime) / visualizationData.Duration;
                        Ball.localPosition = Vector3.Lerp(visualizationData.ObjectLocationVector, visualizationData.TargetLocationVector, ratioTime);
                    }
                    break;

                case VisualizationEvent.BallDropLocation:
                    if (outsideWindow) break;

                    // The drop marker stays shown after its window; only Reset hides it again.
                    BallDropLocation.gameObject.SetActive(true);
                    BallDropLocation.localPosition = visualizationData.ObjectLocationVector;
                    break;

                case VisualizationEvent.WicketsReset:
                    if (startsOutsideWindow) break;

                    TopWicket.gameObject.SetActive(true);
                    BottomWicket.gameObject.SetActive(true);
                    break;

                case VisualizationEvent.TopWicketDown:
                    if (startsOutsideWindow) break;

                    TopWicket.gameObject.SetActive(false);
                    break;

                case VisualizationEvent.BottomWicketDown:
                    if (startsOutsideWindow) break;

                    BottomWicket.gameObject.SetActive(false);
                    break;

                // Counted by CountGameEventsInBall only; they have no visual.
                case VisualizationEvent.WicketKeeperCatchedBall:
                case VisualizationEvent.WideBall:
                case VisualizationEvent.NoBall:
                case VisualizationEvent.FielderCatchAir:
                case VisualizationEvent.FielderCatchGround:
                    break;
            }
        }
    }
}
