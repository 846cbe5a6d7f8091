using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 16 Cards row or column button: a tap stakes the current chip on every seat it connects, and
/// GroupBet stakes it on the group as one bet. Its chip badge (an Image with a Text child, given
/// by the screen) shows what it has placed.
/// </summary>
public class GroupButtonSC : MonoBehaviour
{
    public bool row;
    public int tab;
    public string[] ConnectButtons = new string[0];
    public GameObject valueChipG;

    /// <summary>
    /// This round's bets through the button, as the screen records them: how many, each chip, and
    /// per value or suit digit how many seats they covered.
    /// </summary>
    public int GroupbetCount;
    public List<int> chipValueHistory = new List<int>();
    public int[] childBetValue = new int[4];

    /// <summary>
    /// The random-bet section of this board, passed on with the group bet.
    /// </summary>
    private const int Section = 5;
    private const string EmptyBadge = "Play";

    private GameJoker16C game;

    public string seat
    {
        get { return gameObject.name; }
    }

    private GameJoker16C Cards
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<GameJoker16C>();
            }
            return game;
        }
    }

    void Awake()
    {
        GameJoker16C.grpBetButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnGroupClicked);
    }

    void OnDestroy()
    {
        GameJoker16C.grpBetButtons.Remove(this);
    }

    private void OnGroupClicked()
    {
        if (Cards != null)
        {
            Cards.SendBetArrayRequest(Section, row, tab, seat, Cards.OnError);
        }
    }

    /// <summary>
    /// The scene's other wiring of the button: one stake of the current chip on the whole row or
    /// column, sent as one bet over its four seats.
    /// </summary>
    public void GroupBet()
    {
        if (Cards != null)
        {
            Cards.SendGroupBetRequest(seat, seat, Cards.OnError);
        }
    }

    /// <summary>
    /// chip is the group bet's stake; a stake lights the screen's play buttons. flag is unused:
    /// every caller passes false.
    /// </summary>
    public void valueUpdates(int chip, bool flag)
    {
        ShowStake(chip);
        if (chip > 0)
        {
            ButtonSC.EnablePlayButtons();
        }
    }

    /// <summary>
    /// chip is what is left on the button after the undo.
    /// </summary>
    public void OnUndo(int chip)
    {
        ShowStake(chip);
    }

    /// <summary>
    /// Forgets this round's bets; once the time is over the button also stops taking taps.
    /// </summary>
    public void clear(bool timeOver)
    {
        GroupbetCount = 0;
        chipValueHistory.Clear();
        for (int i = 0; i < childBetValue.Length; i++)
        {
            childBetValue[i] = 0;
        }
        clearV();
        GetComponent<Button>().interactable = !timeOver;
    }

    /// <summary>
    /// true when betting closes: no more taps until the button is cleared for a new round.
    /// </summary>
    public void clearPlay(bool enable)
    {
        GetComponent<Button>().interactable = !enable;
    }

    /// <summary>
    /// Empties the badge.
    /// </summary>
    public void clearV()
    {
        ShowStake(0);
    }

    /// <summary>
    /// The badge shows the sum of the chips bet through this button this round: its spreads and
    /// its stake as a group.
    /// </summary>
    public void UpdateTotalAmount()
    {
        int total;
        Cards.groupBetDict.TryGetValue(seat, out total);
        foreach (int chip in chipValueHistory)
        {
            total += chip;
        }
        ShowStake(total);
    }

    private void ShowStake(int chip)
    {
        valueChipG.GetComponent<Image>().enabled = chip > 0;
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : EmptyBadge;
    }
}
