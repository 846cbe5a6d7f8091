using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The change-password dialog of the lobby: sends the old and the new password; LobbyCS shows
/// the server's answer.
/// </summary>
public class PasswordDialog : MonoBehaviour
{
    public InputField oldPasswordField;
    public InputField newPasswordField;

    public void OnChangePassword()
    {
        ISFSObject data = new SFSObject();
        data.PutUtfString("old_password", oldPasswordField.text);
        data.PutUtfString("new_password", newPasswordField.text);
        SFSConnect.Instance.SendExtensionRequest("change_password", data);
        oldPasswordField.text = string.Empty;
        newPasswordField.text = string.Empty;
    }
}
