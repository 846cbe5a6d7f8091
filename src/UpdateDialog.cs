using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown by Loader when the server's version differs from this build: asks the player to update.
/// </summary>
public class UpdateDialog : MonoBehaviour
{
    public Text msgTxt;

    public void Upgrade()
    {
        msgTxt.text = "A new version is available. Please update to continue.";
    }
}
