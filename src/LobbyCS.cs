/*
 * Shows only the game buttons whose object names appear in the game controller's assigned list. It
 * reacts to server extension responses for password changes and failed room joins, and it switches
 * the shared UI from login to lobby once the lobby is joined. Extension callbacks stay subscribed
 * only while the component is enabled.
 */
using System;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

public class LobbyCS : MonoBehaviour
{
    public GameObject bannerDialog;
    Button tab1Btn;
	Button tab2Btn;
	Button tab3Btn;
	Button tab4Btn;
    Button tab5Btn;

    public GameObject[] tabs;
    public Text[] tabTitle;
    public GameObject[] gameButtons;

    public bool showBanner { get; set; } = false;

	void Start()
    {
        foreach (var gameButton in gameButtons)
        {
            gameButton.SetActive(false);
		}
        // Matching is by exact GameObject name; an assigned name with no button is ignored, and
        // duplicates only re-enable the same button.
        foreach (var assignedGame in GameController.Instance.assginedGames)
        {
            for (int i = 0; i < gameButtons.Length; i++)
            {
                if (gameButtons[i].name == assignedGame)
                {
					gameButtons[i].SetActive(true);
				}
            }
        }

        // Requires the first child to have at least two children of its own.
        Transform wpRoll = transform.GetChild( 0 ).GetChild( 1 ).transform;
        wpRoll.position = new Vector3( 1, 1, 1 );
	}

	private void EnableTabAt(int index, bool enable )
    {
        
	}

    private void OnClickGame( string gameName, int index )
    {
        // Only index 18 joins a room; every other index does nothing.
        switch ( index )
        {
            case 18:
                SFSConnect.Instance.JoinRoom( gameName );
                break;
        }
    }


	 public void OnLobbyJoined()
    {
        // Relies on the login, header and bulletin board objects carrying Login, Header and
        // BulletinBoard components.
        UIManager uiInstance = UIManager.Instance;
		uiInstance.login.SetActive(false);
		uiInstance.EnableHeader(true);
		uiInstance.lobby.SetActive(true);
		uiInstance.SwapLobbyTabSprite(true);
		uiInstance.login.GetComponent<Login>().EnableBtnHolderBg(false);
		uiInstance.header.GetComponent<Header>().ToggleLoobyFontOpacity(false);
        UIManager.Instance.header.GetComponent<Header>().SwitchToLobby();
        UIManager.Instance.bulletinBoard.GetComponent<BulletinBoard>().Enable(true);

        UIManager.Instance.GameActive = false;
    }

	/// <summary>
	/// Paired with OnDisable so the handler is not left attached to the connection singleton once
	/// this object is disabled.
	/// </summary>
	private void OnEnable()
	{
		SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
	}

	private void OnDisable()
	{
		SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
	}

    public void gamePlayBtnPressed(string roomName)
	{
		SFSConnect.Instance.JoinRoom(roomName);
	}

    /// <summary>
    /// Unlisted commands are ignored, and any exception from the handled cases is caught and
    /// discarded.
    /// </summary>
    private void OnExtensionResponse(string cmd, ISFSObject dt)
	{
        try
        {

            switch (cmd)
            {
				case "password_change_invalid":
                    UIManager.Instance.ShowAlertDialog(Constants.PASSWORD_CHANGED_INVALID);
					break;
				case "password_change_success":
					UIManager.Instance.passwordDialog.SetActive(false);
                    UIManager.Instance.ShowAlertDialog(Constants.PASSWORD_CHANGED_MSG);
					break;
				// A join_room response is only logged as a failed join; nothing is shown to the
				// player.
				case "join_room":
                    Debug.Log("room join failed");
					break;

            }

        }
        catch ( Exception )
        {
            
        }
	}
}
