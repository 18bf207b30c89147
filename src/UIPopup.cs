/*
 * Shows a message panel; while the panel is already visible, each new message is added on a new
 * line instead of replacing the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{
    public GameObject panel;
    public Text messageText;

    public void Show(string message)
    {
        if (panel.activeSelf)
        {
            // append to previous text
            messageText.text += "\n" + message;
        }
        else
        {
            messageText.text = message;
        }

        panel.SetActive(true);
    }
}
