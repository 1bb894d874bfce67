/*
 * Shows a message and one button whose click runs the given callback, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace Prototype.NetworkLobby
{
    public class LobbyInfoPanel : MonoBehaviour
    {
        public Text infoText;
        public Text buttonText;
        public Button singleButton;

        public void Display(string info, string buttonInfo, UnityAction buttonClbk)
        {
            infoText.text = info;
            buttonText.text = buttonInfo;

            // Clearing first stops callbacks from earlier Display calls from stacking; a null
            // callback leaves only the hide action.
            singleButton.onClick.RemoveAllListeners();
            if (buttonClbk != null) singleButton.onClick.AddListener(buttonClbk);
            singleButton.onClick.AddListener(() => { gameObject.SetActive(false); });

            gameObject.SetActive(true);
        }
    }
}
