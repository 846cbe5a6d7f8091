/*
 * Serializable data holders describe a bet slot's seat, chip and prize, one draw's lucky number,
 * bonus and time, and per-bet win totals; GameHistoryItem reports its GameObject's name to
 * UIManager when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class PayslipSlot
{
    public string seat;
    public int chip;
    public int winPrize;
    public PayslipSlot(string seat,int chip,int winPrize)
    {
        this.winPrize = winPrize;
        this.chip = chip;
        this.seat = seat;
    }
}
[System.Serializable]
public class SpinHistory
{
    public string luckyNo;
    public int bonusSpin;
    public string drawTime;
    public SpinHistory(string lNo,int bonus,string dTime)
    {
        luckyNo = lNo;
        bonusSpin = bonus;
        drawTime = dTime;
    }
}
[System.Serializable]
public class TotalWinAmount
{
    public int singleWin;
    public int doubleWin;
    public int tripleWin;
    public int andarWin;
    public int baharWin;
}

public class GameHistoryItem : MonoBehaviour {

	/// <summary>
	/// The GameObject's name is the only identifier passed, so history rows need distinct names.
	/// </summary>
	public void selectButton(){
		UIManager.Instance.GameHistoryItemClick (this.name);
	}
}
