using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References for one equipment slot's icon, tooltip and category label.
/// </summary>
public class UIEquipmentSlot : MonoBehaviour
{
    public UIShowToolTip tooltip;
    public UIDragAndDropable dragAndDropable;
    public Image image;
    // an overlay for categories like "Head", "Chest" etc.
    public GameObject categoryOverlay;
    public Text categoryText;
}
