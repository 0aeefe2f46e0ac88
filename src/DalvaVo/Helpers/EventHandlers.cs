namespace DalvaVo.Helpers
{
    /// <summary>
    /// The handler shapes of EventSink's events.
    /// </summary>
    public delegate void PlayerEnabledEventHandler(object sender, PlayerEnabledEventArgs e);

    public delegate void SwitchSceneEventHandler(object sender, SwitchSceneEventArgs e);
}
