/*
 * Plays back a match's ball visualizations. SetMatchData stores the data and plays the first ball,
 * the buttons step forward, step back or replay through ShowBallData, and Update copies the
 * visualizer's progress and event counts into the UI every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchVisualizerView : MonoBehaviour
{
    public Button NextBallButton;
    public Button PreviousBallButton;
    public Button RepeatBallButton;
    public Button CloseButton;
    public Text CurrentBallText;
    public  Text WideBallText;
    public Text NoBallText;
    public  Text WicketKeeperCatchBallText;
    public Text FielderCatchAirText;
    public Text FielderCatchGroundText;

    public Image BallProgress;

    public MatchVisualizer Visualizer;

    private LiveMatchData MatchData;

    private int currentBallIndex = 0;

    public float TimeStep = 0.1f;
    public float PlaySpeed = 1.0f;


    // Use this for initialization
    void Start()
    {
        CloseButton.onClick.AddListener(() => Destroy(this.gameObject));
        NextBallButton.onClick.AddListener(() => ShowBallData(currentBallIndex+1));
        PreviousBallButton.onClick.AddListener(() => ShowBallData(currentBallIndex-1));
        RepeatBallButton.onClick.AddListener(() => ShowBallData(currentBallIndex));
    }

    /// <summary>
    /// Must run before any ball button is used, because ShowBallData reads MatchData.
    /// </summary>
    public void SetMatchData(LiveMatchData liveMatchData)
    {
        this.MatchData = liveMatchData;
        ShowBallData(0);
    }	

    private void ShowBallData(int index)
    {
        // Stepping wraps in both directions: with 5 balls, index -1 becomes 4 and index 5 becomes
        // 0.
        int max = this.MatchData.Visualization.VisualizationsData.Count;
        // have an invinite loop
        if (index < 0)
            index = max - 1;
        else if (index >= max)
            index = 0;

        currentBallIndex = index;
        
        var data = this.MatchData.Visualization.VisualizationsData[currentBallIndex];
        CurrentBallText.text = string.Format("{0} ({1:0.##}s)", data.Timeline, data.TotalDuration);

        // TimeStep and PlaySpeed are passed to the visualizer unchanged.
        Visualizer.PlayBallVisualization(this.MatchData, data, TimeStep, PlaySpeed);
    }

    void Update()
    {
        BallProgress.fillAmount = Visualizer.BallProgress;
        WideBallText.text = Visualizer.WideBall.ToString();
        NoBallText.text = Visualizer.NoBall.ToString();
        WicketKeeperCatchBallText.text = Visualizer.WicketKeeperCaughtBall.ToString();
        FielderCatchAirText.text = Visualizer.FielderCatchAir.ToString();
        FielderCatchGroundText.text = Visualizer.FielderCatchGround.ToString();
    }
}
