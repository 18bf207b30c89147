/*
 * Toggles the pause and main menu panels together, which swaps them when exactly one of them is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPause : MonoBehaviour
{
    public GameObject panelMainMenu;
    public GameObject panelPause;


    public void ClickedQuit()
    {
        panelPause.SetActive(!panelPause.activeSelf);
        panelMainMenu.SetActive(!panelMainMenu.activeSelf);
    }
}
