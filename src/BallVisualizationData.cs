using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The replay of one ball as the server sends it in the match record: timed steps, in seconds
/// from the start of the ball.
/// </summary>
[Serializable]
public class BallVisualizationData
{
	/// <summary>
	/// One step: a player or the ball at ObjectLocationVector, moving to TargetLocationVector
	/// between StartTime and EndTime for the move events.
	/// </summary>
	[Serializable]
	public class VisualizationStep
	{
		public VisualizationEvent VisualEvent;
		public float StartTime;
		public float EndTime;
		public Guid ObjectID;
		public Vector3 ObjectLocationVector;
		public Vector3 TargetLocationVector;

		public float Duration
		{
			get { return EndTime - StartTime; }
		}
	}

	public MatchTimeLine Timeline;
	public float TotalDuration;
	public List<VisualizationStep> Visualization = new List<VisualizationStep>();
}
