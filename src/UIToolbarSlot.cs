/*
 * Holds the parts of one toolbar entry, such as its tooltip, drag handle, icon, button, amount
 * overlay, hotkey label and selection outline.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToolbarSlot : MonoBehaviour
{
    public UIShowToolTip tooltip;
    public UIDragAndDropable dragAndDropable;
    public Image image;
    public Button button;
    
    public GameObject amountOverlay;
    public Text amountText;

    public Text hotkeyText;

    public GameObject selectionOutline; // green outline shown while selected
}
