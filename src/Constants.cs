/// <summary>
/// Messages the screens show in their status line and alerts.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Ends in a space, so a value concatenated onto it stays apart: YOU_WIN + 50 reads "YOU WIN
    /// 50".
    /// </summary>
    public const string PLACE_YOUR_CHIPS = "PLACE YOUR CHIPS";
    public const string LAST_CHANCE = "LAST CHANCE";
    public const string NO_MORE_PLAY = "NO MORE PLAY";
    public const string NOT_ENOUGH_POINTS = "NOT ENOUGH POINTS";
    public const string MAX_LIMIT_REACHED = "MAXIMUM LIMIT REACHED";
    public const string YOU_WIN = "YOU WIN ";
    /// <summary>
    /// Ends in a colon and a space for the value that follows: TICKET_SAVED + 1024 reads "TICKET
    /// SAVED: 1024"; the failure message below has no such tail.
    /// </summary>
    public const string TICKET_SAVED = "TICKET SAVED: ";
    public const string TICKET_SAVED_FAILED = "TICKET NOT SAVED";
    public const string TICKET_CLAIMED = "TICKET CLAIMED";
    public const string INVALID_CLAIM = "INVALID CLAIM";
    public const string TICKET_CANCELED = "TICKET CANCELLED";
    public const string TICKET_CANCEL_FAILED = "TICKET CANNOT BE CANCELLED";
    public const string ALL_TICKETS_CLAIMED = "ALL TICKETS CLAIMED";
    public const string PASSWORD_CHANGED_MSG = "PASSWORD CHANGED";
    public const string PASSWORD_CHANGED_INVALID = "OLD PASSWORD IS WRONG";
}
