/*
 * Hands each server reply the open game screen must react to through an Update...Response method,
 * most of them carrying the new balance and the in-play total beside their own data, with bets as
 * SFS objects or arrays and draws as SpinHistory lists. The properties hold round state read and
 * written on the screen. The other methods drive the status line, timer, play buttons, ticket
 * history and teardown.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

/// <summary>
/// What UIManager calls on the game screen that is open. Each of the seven screens implements it
/// with the public members of the same names.
/// </summary>
public interface GameCentre
{
    int inplay { get; set; }
    int curChip { get; set; }
    int gameTimeR { get; set; }
    /// <summary>
    /// Seat key to the chips staked on it; a seat without an entry counts as no stake.
    /// </summary>
    Dictionary<string, int> seatBetDict { get; set; }

    void Init(string gID);
    void UpdateInitResponse(int bal, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit,
        int tripleBetLimit, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin);
    void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA,
        List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV);
    /// <summary>
    /// Starts the next round without a balance: only room, game time, the power spin pair and the
    /// spin ids.
    /// </summary>
    void UpdateResetResponse(string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin);
    /// <summary>
    /// Carries no data; the call itself marks the close of betting.
    /// </summary>
    void UpdateStopBettingResponse();
    void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay);
    void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr);
    void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay);
    void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay);
    void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal);
    void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay);
    void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay);
    void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis);
    void UpdateClaimTicketResponse(string ticketID, int bal);
    void UpdateDeleteResponse(string tid, int balance);
    void UpdateInPlayChips(int inp);
    void UpdateStatusMsg(string msg);
    void UpdateGameTimer(int seconds, bool hide);
    void EnablePlayButton(ButtonType buttonType, bool enable);
    void GameHistoryItemClicked(string ticketId);
    void OnHistoryPressed(bool useDate = false);
    void CloseWinDialog();
    void StopGame();
    void ClearGame();
}
