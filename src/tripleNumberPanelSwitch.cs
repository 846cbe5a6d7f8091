using Aptitude;
using UnityEngine;

/// <summary>
/// Triple Chance's ten triple-digit tabs "000Pan" to "900Pan", each holding its hundred seats under
/// "InnerFrame". One tab shows at a time; the open tab is kept in GameController.tripleBetTabIndex,
/// which the random bets and the Tab key read.
/// </summary>
public class tripleNumberPanelSwitch : MonoBehaviour
{
    public const int TabCount = 10;

    private Transform tabContainer;

    /// <summary>
    /// The tabs are children of the Triple Chance screen's tripleBetContainer, wherever this switch
    /// sits (the screen asks it on the right panel and on the container). Without that screen they
    /// are this object's children.
    /// </summary>
    private Transform TabContainer
    {
        get
        {
            if (tabContainer == null)
            {
                Game game = FindObjectOfType<Game>();
                tabContainer = game != null && game.tripleBetContainer != null ? game.tripleBetContainer.transform : transform;
            }
            return tabContainer;
        }
    }

    void Start()
    {
        Switch(GameController.Instance.tripleBetTabIndex);
    }

    /// <summary>
    /// Tab 4 is "400Pan", holding seats 400 to 499.
    /// </summary>
    public GameObject GetTabById(int index)
    {
        return TabContainer.Find((index * 100).ToString("000") + "Pan").gameObject;
    }

    /// <summary>
    /// What a tab button does: opens that tab.
    /// </summary>
    public void panSwitcher(int tabIndex)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        Switch(tabIndex);
    }

    /// <summary>
    /// Shows the tab and hides the others.
    /// </summary>
    public void Switch(int index)
    {
        for (int i = 0; i < TabCount; i++)
        {
            GetTabById(i).SetActive(i == index);
        }
        GameController.Instance.tripleBetTabIndex = index;
    }

    /// <summary>
    /// Hides every tab; the caller opens one next.
    /// </summary>
    public void ResetTabs()
    {
        for (int i = 0; i < TabCount; i++)
        {
            GetTabById(i).SetActive(false);
        }
    }

    /// <summary>
    /// A new round starts on the first tab.
    /// </summary>
    public void Reset()
    {
        ResetTabs();
        Switch(0);
    }
}
