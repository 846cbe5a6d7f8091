/*
 * Hides the alert box at start and handles exit requests by UI state: close the active game, fully
 * log out and quit from the login screen, or send a logout and hide the claim popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {


	public GameObject AlertBox;


	void Start(){ 
		AlertBox.SetActive (false);
	}

	public void closeGameRequest(){
		Exit ();
	}

	public void closeGO(GameObject other){
		other.SetActive (false);
	}
	public void Exit()
	{
		AlertBox.SetActive (false);
		if (UIManager.Instance.GameActive) {
			UIManager.Instance.header.GetComponent<Header>().CloseTripleChance ();
		} else if (UIManager.Instance.login.activeSelf) {
			Aptitude.SFSConnect.Instance.SendLogoutRequest ();
			UIManager.Instance.ClearGame();
			GameObject.Find("Main Camera").GetComponent<Aptitude.GameController>().RemoveListener();
			Aptitude.SFSConnect.Instance.OnApplicationQuit ();
			Application.Quit ();
		} else if(UIManager.Instance.infoPanel){
			if(!UIManager.Instance.infoPanel.activeSelf){
				UIManager.Instance.header.GetComponent<Header> ().ClaimPopup.SetActive (false);
				Aptitude.SFSConnect.Instance.SendLogoutRequest ();
			}
		}
		 else {
			UIManager.Instance.header.GetComponent<Header> ().ClaimPopup.SetActive (false);
			Aptitude.SFSConnect.Instance.SendLogoutRequest ();
		}
	}
}
