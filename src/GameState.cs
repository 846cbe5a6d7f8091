/// <summary>
/// Where a screen's round stands: betting open, betting closed before the draw, or stopped.
/// </summary>
public enum GameState
{
    COUNTDOWN,
    STOP_BETTING,
    STOP_COUNTDOWN
}
