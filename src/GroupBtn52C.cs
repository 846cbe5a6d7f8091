using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 52 Cards group button (a row: value tab of every suit; a column: every value of suit tab): a
/// tap stakes the current chip on each of its seats through the screen. Its name is the group's
/// key; its chip badge (valueChipG, whose first child is its text) shows what it has placed.
/// </summary>
public class GroupBtn52C : MonoBehaviour
{
    public bool row;
    public int tab;
    public GameObject valueChipG;

    /// <summary>
    /// Each chip bet through the button since the board was last cleared, as the screen records it.
    /// </summary>
    public List<int> chipValueHistory = new List<int>();

    public string[] ConnectButtons
    {
        get
        {
            string[] seats = new string[row ? 4 : 13];
            for (int i = 0; i < seats.Length; i++)
            {
                seats[i] = row ? i.ToString() + tab : tab.ToString() + i;
            }
            return seats;
        }
    }

    /// <summary>
    /// The random-bet section of this board, passed on with the group bet.
    /// </summary>
    private const int Section = 6;

    private Game52C game;

    private Game52C Cards
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<Game52C>();
            }
            return game;
        }
    }

    void Awake()
    {
        Game52C.grpBetButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnGroupClicked);
    }

    void OnDestroy()
    {
        Game52C.grpBetButtons.Remove(this);
    }

    private void OnGroupClicked()
    {
        if (Cards != null)
        {
            Cards.SendBetArrayRequest(Section, row, tab, gameObject.name, Cards.OnError);
        }
    }

    /// <summary>
    /// true when betting closes: no more taps until the board is cleared for a new round.
    /// </summary>
    public void clearPlay(bool enable)
    {
        GetComponent<Button>().interactable = !enable;
    }

    /// <summary>
    /// Forgets the chips bet through the button and empties the badge; the screen clears the board
    /// only while betting is open, so the button takes taps again.
    /// </summary>
    public void clearV()
    {
        chipValueHistory.Clear();
        UpdateTotalAmount();
        GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// The badge shows the sum of the chips bet through this button.
    /// </summary>
    public void UpdateTotalAmount()
    {
        int total = 0;
        foreach (int chip in chipValueHistory)
        {
            total += chip;
        }
        valueChipG.SetActive(total > 0);
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = total > 0 ? total.ToString() : string.Empty;
    }
}
