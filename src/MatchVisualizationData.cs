using System;
using System.Collections.Generic;

/// <summary>
/// The replay of a whole match: one entry per ball, in record order.
/// </summary>
[Serializable]
public class MatchVisualizationData
{
	public List<BallVisualizationData> VisualizationsData = new List<BallVisualizationData>();
}
