namespace Aptitude
{
    /// <summary>
    /// How much of a random bet could be placed: every seat, some of them, or none.
    /// </summary>
    public enum RandomBet
    {
        FULL,
        PARTIAL,
        NONE
    }
}
