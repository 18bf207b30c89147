using UnityEngine;
using UnityEngine.EventSystems;

// Slots are told apart by their tag (kind) and their name (index).
public class UIDragAndDropable : MonoBehaviour, IBeginDragHandler, IDragHandler, IDropHandler
{
    public bool dragable = true;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // no drag at all from a slot that holds nothing
        if (!dragable) eventData.pointerDrag = null;
    }

    public void OnDrag(PointerEventData eventData) { }

    public void OnDrop(PointerEventData eventData)
    {
        UIDragAndDropable from = eventData.pointerDrag != null ? eventData.pointerDrag.GetComponent<UIDragAndDropable>() : null;
        if (from != null && from != this)
            VoxelUtils.ClientLocalPlayer().CallCmdDragAndDrop(from.tag, Index(from), tag, Index(this));
    }

    static int Index(UIDragAndDropable slot)
    {
        int index;
        int.TryParse(slot.name, out index);
        return index;
    }
}
