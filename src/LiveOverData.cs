using System;
using System.Collections.Generic;

/// <summary>
/// The balls of one over in record order. Timeline holds the inning and over, with Ball 0.
/// </summary>
[Serializable]
public class LiveOverData
{
	public MatchTimeLine Timeline;
	public List<LiveBallData> Balls = new List<LiveBallData>();

	/// <summary>
	/// Returns the ball with that number in this over, adding an empty one at the end when there
	/// is none.
	/// </summary>
	public LiveBallData GetOrAddLiveBallData(int ball)
	{
		LiveBallData ballData = Balls.Find(data => data.Timeline.Ball == ball);
		if (ballData == null)
		{
			ballData = new LiveBallData { Timeline = new MatchTimeLine { Inning = Timeline.Inning, Over = Timeline.Over, Ball = ball } };
			Balls.Add(ballData);
		}
		return ballData;
	}

	/// <summary>
	/// Puts ballData in place of the ball with the same timeline; does nothing when there is none.
	/// </summary>
	public void ReplaceLiveBallData(LiveBallData ballData)
	{
		int index = Balls.FindIndex(data => data.Timeline == ballData.Timeline);
		if (index >= 0)
			Balls[index] = ballData;
	}
}
