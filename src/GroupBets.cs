/// <summary>
/// A stake of a ticket placed through a group (row, column, colour...) and what it won.
/// </summary>
public class GroupBets
{
    public string group;
    public string seatNo;
    public int chips;
    public double prize;

    public GroupBets(string group, string seatNo, int chips, double prize)
    {
        this.group = group;
        this.seatNo = seatNo;
        this.chips = chips;
        this.prize = prize;
    }
}
