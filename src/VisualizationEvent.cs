/// <summary>
/// What one step of a ball's replay does (MatchVisualizer).
/// </summary>
public enum VisualizationEvent
{
	PlayerEnterField,
	PlayerExitField,
	PlayerMove,
	BallStart,
	BallMoveAir,
	BallMoveGround,
	BallDropLocation,
	BallEnd,
	WicketsReset,
	TopWicketDown,
	BottomWicketDown,
	WicketKeeperCatchedBall,
	FielderCatchAir,
	FielderCatchGround,
	WideBall,
	NoBall
}
