using UnityEngine;
using UnityEngine.Events;

public class UIToolbar : MonoBehaviour
{
    public GameObject panel;
    public UIToolbarSlot slotPrefab;
    public Transform content;

    void Update()
    {
        // only update while player available (while alive)
        Player player = VoxelUtils.ClientLocalPlayer();
        // The panel hides whenever there is no local player, and the rest of Update needs one.
        panel.SetActive(player != null);
        if (player == null) return;

        // refresh all
        UIUtils.BalancePrefabs(slotPrefab.gameObject, player.toolbarSize, content);
        // Children were balanced to toolbarSize just above, so GetChild(i) exists for every index.
        for (int i = 0; i < player.toolbarSize; ++i)
        {
            // get slot
            UIToolbarSlot slot = content.GetChild(i).GetComponent<UIToolbarSlot>();

            // cache drag and drop script
            slot.dragAndDropable.name = i.ToString();

            // refresh inventory item
            int slotinv = player.ToolbarToInventory(i);
            // Toolbar index i maps to an inventory index, and the slot shows and uses that
            // inventory item.
            Item item = player.inventory[slotinv];

            // refresh hotkeys
            slot.hotkeyText.text = player.toolbarHotkeys[i].ToString().Replace("Alpha", string.Empty);

            // check hotkey for toolbar selection (by keyboard, independent of UI)
            if (Input.GetKeyDown(player.toolbarHotkeys[i]) &&
                UIUtils.AnyInputActive() == false) //会话中没有活动的字段/滚动
            {
                // Selection is requested through a command; the outline below follows
                // player.toolbarSelection, not this call.
                player.CallCmdToolbarSelect(i);
            }

            // refresh selection outline
            bool selected = i == player.toolbarSelection;
            slot.selectionOutline.SetActive(selected);

            // refresh all
            if (item.valid)
            {
                // clear previous listeners, set new
                slot.button.onClick.SetListener(() => { player.CallCmdUseInventoryItem(slotinv); });

                // tooltip
                slot.tooltip.enabled = true;

                // drag and drop
                slot.dragAndDropable.dragable = true;

                // image
                slot.image.color = Color.white;
                slot.image.sprite = item.image;

                // set tooltip
                slot.tooltip.text = item.ToolTip();

                // amount overlay
                slot.amountOverlay.SetActive(item.amount > 1);
                // The amount text is only set above one, because the overlay is hidden otherwise.
                if (item.amount > 1) slot.amountText.text = item.amount.ToString();
            }
            else
            {
                // clear previous listeners
                slot.button.onClick.RemoveAllListeners();

                // tooltip
                slot.tooltip.enabled = false;

                // drag and drop
                slot.dragAndDropable.dragable = false;

                // image
                slot.image.color = Color.clear;
                slot.image.sprite = null;

                // amount
                slot.amountOverlay.SetActive(false);
            }
        }

        // keyboard hotkeys for navigation
        bool right = CnControls.CnInputManager.GetButtonDown("Horizontal");
        bool left = CnControls.CnInputManager.GetButtonDown("Horizontal2");
        // The neighbouring index goes through VoxelUtils.mod with toolbarSize, so stepping past
        // either end of the toolbar is meant to wrap.
        if (right) player.CallCmdToolbarSelect(VoxelUtils.mod(player.toolbarSelection + 1, player.toolbarSize));
        if (left) player.CallCmdToolbarSelect(VoxelUtils.mod(player.toolbarSelection - 1, player.toolbarSize));

        // 鼠标滚轮切换选择
        int delta = -Mathf.RoundToInt(VoxelUtils.GetAxisRawScrollUniversal());
        // Scroll is negated and rounded: a raw axis of 1 gives delta -1 and selects the previous
        // slot.
        if (delta != 0) player.CallCmdToolbarSelect(VoxelUtils.mod(player.toolbarSelection + delta, player.toolbarSize));
    }
}
