using UnityEngine.UI;

/// <summary>
/// A 52 Cards seat button (suit digit and value, "0" + "12"): a tap stakes the current chip on it;
/// in keyboard mode its input field takes a typed stake instead. suiteImg and valueTxt show the
/// card.
/// </summary>
public class Button52C : CardSeatButton<Game52C>
{
    public Image suiteImg;
    public Text valueTxt;

    protected override void Awake()
    {
        Game52C.betButtons.Add(this);
        base.Awake();
    }

    void OnDestroy()
    {
        Game52C.betButtons.Remove(this);
    }

    protected override void StakeChip()
    {
        GameScreen.SendBetRequest(seat, GameScreen.OnError);
    }

    protected override void StakeTyped(int stake)
    {
        GameScreen.SendBetRequest(seat, stake, GameScreen.OnError);
    }

    protected override void ShowStake(int chip)
    {
        valueChipG.SetActive(chip > 0);
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : string.Empty;
    }
}
