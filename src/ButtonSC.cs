using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A 16 Cards seat button ("vs": value, suit): a tap stakes the current chip on it; in keyboard mode
/// its input field takes a typed stake instead. The stake shows on the chip badge (an Image with a
/// Text child).
/// </summary>
public class ButtonSC : CardSeatButton<GameJoker16C>
{
    /// <summary>
    /// Row and column bets that covered this seat this round, the last one's kind (row or column)
    /// and their group buttons' names, as the screen records them.
    /// </summary>
    public int groupBetCount;
    public bool lastbetGroup;
    public List<string> parentName = new List<string>();

    private const string EmptyBadge = "Play";

    protected override void Awake()
    {
        GameJoker16C.betButtons.Add(this);
        base.Awake();
    }

    void OnDestroy()
    {
        GameJoker16C.betButtons.Remove(this);
    }

    protected override void StakeChip()
    {
        GameScreen.SendBetRequest(seat, GameScreen.OnError);
    }

    protected override void StakeTyped(int stake)
    {
        GameScreen.SendBetRequest(seat, stake, GameScreen.OnError);
    }

    public override void clear(bool timeOver)
    {
        groupBetCount = 0;
        lastbetGroup = false;
        parentName.Clear();
        base.clear(timeOver);
    }

    protected override void ShowStake(int chip)
    {
        valueChipG.GetComponent<Image>().enabled = chip > 0;
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : EmptyBadge;
    }
}
