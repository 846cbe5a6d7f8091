using System.Collections.Generic;
using System.Text;

/// <summary>
/// One ticket as the server keeps it: its bets by seat length, group bets, result and state.
/// </summary>
public class GameHistory
{
    public string gameId;
    public int playedChips;
    public int winChips;
    public bool claimed;
    public int ticketId;
    public List<Bets> bets1;
    public List<Bets> bets2;
    public List<Bets> bets3;
    public string luckyNo;
    public int bonusSpinVal;
    public string drawTime;
    public string ticketTime;
    public bool cancelled;
    public double stokezPoints;
    public List<GroupBets> groupBets;
    public bool bonusSpin;
    public int startChips;
    public int endChips;

    public GameHistory(string gameId, int playedChips, int winChips, bool claimed, int ticketId, List<Bets> bets1,
        List<Bets> bets2, List<Bets> bets3, string luckyNo, int bonusSpinVal, string drawTime, string ticketTime,
        bool cancelled, double stokezPoints, List<GroupBets> groupBets, bool bonusSpin, int startChips, int endChips)
    {
        this.gameId = gameId;
        this.playedChips = playedChips;
        this.winChips = winChips;
        this.claimed = claimed;
        this.ticketId = ticketId;
        this.bets1 = bets1;
        this.bets2 = bets2;
        this.bets3 = bets3;
        this.luckyNo = luckyNo;
        this.bonusSpinVal = bonusSpinVal;
        this.drawTime = drawTime;
        this.ticketTime = ticketTime;
        this.cancelled = cancelled;
        this.stokezPoints = stokezPoints;
        this.groupBets = groupBets;
        this.bonusSpin = bonusSpin;
        this.startChips = startChips;
        this.endChips = endChips;
    }

    /// <summary>
    /// A line per bet, "seat : chips", the group bets with their group in front, as the ticket view
    /// and the slips list them.
    /// </summary>
    public void AppendBets(StringBuilder text)
    {
        foreach (List<Bets> bets in new[] { bets1, bets2, bets3 })
        {
            if (bets == null)
            {
                continue;
            }
            foreach (Bets bet in bets)
            {
                text.AppendLine(bet.seatNo + " : " + bet.chips);
            }
        }
        if (groupBets == null)
        {
            return;
        }
        foreach (GroupBets bet in groupBets)
        {
            text.AppendLine(bet.group + " " + bet.seatNo + " : " + bet.chips);
        }
    }
}
