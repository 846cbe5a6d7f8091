/// <summary>
/// The play buttons a screen switches with EnablePlayButton.
/// </summary>
public enum ButtonType
{
    BET,
    CLEAR,
    DOUBLE,
    REPEAT,
    INFO,
    REMOVE,
    ODDS,
    EVENS
}
