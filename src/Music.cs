/// <summary>
/// Button and chip sounds played through AudioManager.PlayMusic.
/// </summary>
public enum Music
{
    BUTTON,
    CHIPS,
    UNDO
}
