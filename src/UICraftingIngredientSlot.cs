/*
 * Holds the UI parts of one crafting ingredient slot, which UIInventory.RefreshCrafting fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICraftingIngredientSlot : MonoBehaviour
{
    public UIShowToolTip tooltip;
    public UIDragAndDropable dragAndDropable;
    public Image image;
    public GameObject amountOverlay;
    public Text amountOverlayText;
}
