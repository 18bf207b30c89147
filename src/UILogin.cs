/*
 * While the login panel is visible, updates it every frame: shows the status text while a
 * connection is pending, enables the login, host and dedicated buttons only when no network
 * session is active, and shows cancel only while one is active. It also binds each button to a
 * network manager call and copies the name and address fields into the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UILogin : MonoBehaviour 
{
    public NetworkManagerSandbox manager;
    public GameObject panel;
    public Text statusText;
    public InputField nameInput;
    public InputField addressInput;
    public Button loginButton;
    public Button hostButton;
    public Button dedicatedButton;
    public Button cancelButton;
    public Button quitButton;

    void Update()
    {
        if (panel.activeSelf)
        {
            statusText.text = manager.IsConnecting() ? 咱.勗 : string.Empty;

            loginButton.interactable = !manager.isNetworkActive;
            loginButton.onClick.SetListener(() => { manager.StartClient(); });

            hostButton.interactable = !manager.isNetworkActive;
            hostButton.onClick.SetListener(() => { manager.StartHost(); });

            cancelButton.gameObject.SetActive(manager.isNetworkActive);
            cancelButton.onClick.SetListener(() => { manager.StopClient(); });

            dedicatedButton.interactable = !manager.isNetworkActive;
            dedicatedButton.onClick.SetListener(() => { manager.StartServer(); });

            quitButton.onClick.SetListener(() => { Application.Quit(); });

            // save player name and ip
            manager.id = nameInput.text;
            // These are copied every frame, so the manager already holds the current field text
            // when a start button is pressed.
            manager.networkAddress = addressInput.text;
        }
    }

    // functions to hide/show for external access
    public void Show(){ panel.SetActive(true); }
    public void Hide() { panel.SetActive(false); }
}
