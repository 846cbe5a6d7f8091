using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box: its text, and an OK button that closes it.
/// </summary>
public class AlertDialog : MonoBehaviour
{
    public Text msgTxt;
    public Button okBtn;

    void Awake()
    {
        okBtn.onClick.AddListener(() => gameObject.SetActive(false));
    }

    public void SetText(string text)
    {
        msgTxt.text = text;
    }

    public void ButtonEnable(bool enable)
    {
        okBtn.gameObject.SetActive(enable);
    }
}
