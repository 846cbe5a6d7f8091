using System.Collections.Generic;

/// <summary>
/// A saved ticket of this session: its id and the stake on each seat, used to mark won seats.
/// </summary>
public class MultiBet
{
    public string ticketID;
    public Dictionary<string, int> multibetDict;

    public MultiBet(string ticketID, Dictionary<string, int> multibetDict)
    {
        this.ticketID = ticketID;
        this.multibetDict = multibetDict;
    }
}
