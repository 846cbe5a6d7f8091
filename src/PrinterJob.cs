using System.Text;
using Printer;
using UnityEngine;

/// <summary>
/// Lays out a ticket slip (game, ticket, draw and ticket time, each bet and the total; the win on
/// a claim slip) and hands it to the slip printer.
/// </summary>
public class PrinterJob : MonoBehaviour
{
    public enum PrintType
    {
        BETSAVED,
        CLAIM,
        CANCEL,
        AUTO_CLAIM,
        ALL_CLAIM
    }

    public void CreateData(GameHistory data, PrintType printType, int index = 0)
    {
        StringBuilder slip = new StringBuilder();
        slip.AppendLine(printType.ToString().Replace('_', ' '));
        slip.AppendLine("GAME ID   : " + data.gameId);
        slip.AppendLine("TICKET ID : " + data.ticketId);
        slip.AppendLine("DRAW TIME : " + data.drawTime);
        slip.AppendLine("TICKET    : " + data.ticketTime);
        data.AppendBets(slip);
        slip.AppendLine("TOTAL     : " + data.playedChips);
        if (printType == PrintType.CLAIM || printType == PrintType.AUTO_CLAIM || printType == PrintType.ALL_CLAIM)
        {
            slip.AppendLine("WIN       : " + data.winChips);
        }
        string path = SlipPrinter.Print(data.ticketId + "-" + printType, slip.ToString());
        Debug.Log("printed " + path);
    }
}
