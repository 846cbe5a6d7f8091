using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 12 Cards row or column button: a tap stakes the current chip on every seat it connects; the
/// scene's wiring (GroupBet) stakes it on the row or column as one bet. Its chip badge (an Image
/// with a Text child, given by the screen) shows what it has placed.
/// </summary>
public class GroupButtonJJ : MonoBehaviour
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
    /// The stake on the row or column as one bet.
    /// </summary>
    private int groupStake;

    /// <summary>
    /// The random-bet section of this board, passed on with the group bet.
    /// </summary>
    private const int Section = 4;
    private const string EmptyBadge = "";

    private GameJoker game;

    public string seat
    {
        get { return gameObject.name; }
    }

    private GameJoker Cards
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<GameJoker>();
            }
            return game;
        }
    }

    void Awake()
    {
        GameJoker.grpBetButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnGroupClicked);
    }

    void OnDestroy()
    {
        GameJoker.grpBetButtons.Remove(this);
    }

    private void OnGroupClicked()
    {
        if (Cards != null)
        {
            Cards.SendBetArrayRequest(Section, row, tab, seat, Cards.OnError);
        }
    }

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
        groupStake = chip;
        UpdateTotalAmount();
        if (chip > 0)
        {
            ButtonJJ.EnablePlayButtons();
        }
    }

    /// <summary>
    /// chip is what is left of the group bet after the undo.
    /// </summary>
    public void OnUndo(int chip)
    {
        valueUpdates(chip, false);
    }

    /// <summary>
    /// Forgets this round's bets; once the time is over the button also stops taking taps.
    /// </summary>
    public void clear(bool timeOver)
    {
        GroupbetCount = 0;
        groupStake = 0;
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
    /// The badge shows the group bet and the chips spread through this button this round.
    /// </summary>
    public void UpdateTotalAmount()
    {
        int total = groupStake;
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
