/*
 * Holds the UI parts of one inventory slot; UIInventory.RefreshInventory fills them in and binds
 * the button to use the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInventorySlot : MonoBehaviour
{
    public UIShowToolTip tooltip;
    public Button button; // only needed for inventory slots
    public UIDragAndDropable dragAndDropable;
    public Image image;
    public GameObject amountOverlay;
    public Text amountText;
}
