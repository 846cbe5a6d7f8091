using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// The Roulette win box; the screen shows and hides it.
    /// </summary>
    public class WindialogR : MonoBehaviour
    {
        public Text winTxt;

        public void SetWinAmount(string win)
        {
            winTxt.text = win;
        }
    }
}
