/*
 * Main menu handlers that set landscape on start, swap panels on Play and exit on Quit.
 */
using UnityEngine;
using UnityEngine.Networking.PlayerConnection;
using System.Net.Sockets;
using System.Net.NetworkInformation;

public class MainMenu : MonoBehaviour
{

    public GameObject panelGame;
    public GameObject panelMainMenu;

    private void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void ClickedPlay()
    {
        // Each click flips both panels, so if exactly one starts active, each click swaps which
        // panel shows.
        panelGame.SetActive(!panelGame.activeSelf);
        panelMainMenu.SetActive(!panelMainMenu.activeSelf);
    }

    public void ClickedQuit()
    {
        Application.Quit();
    }


}
