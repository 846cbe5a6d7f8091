/// <summary>
/// How the player enters stakes: KEYBOARD turns on the key shortcuts and the typed stake fields.
/// </summary>
public enum INPUT_TYPE
{
    KEYBOARD = 0,
    MOUSE = 1
}
