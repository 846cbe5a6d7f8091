using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A 52 Cards group button (a suit or a value across suits): a tap stakes the current chip on the
/// group through the screen. Its name is the group's key.
/// </summary>
public class GroupBtn52C : MonoBehaviour
{
    public bool row;
    public int tab;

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
}
