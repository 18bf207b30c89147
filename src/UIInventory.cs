using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Toggles the game, inventory and pause panels and redraws inventory and crafting every frame
/// while the inventory is open.
/// </summary>
public class UIInventory : MonoBehaviour 
{
    public GameObject panel;
    public GameObject panelGame;
    public GameObject panelPause;
    public KeyCode hotKey = KeyCode.LeftControl;

    [Header("Inventory")]
    public UIInventorySlot inventorySlotPrefab;
    public Transform inventoryContent;

    [Header("Crafting")]
    public UICraftingIngredientSlot craftingIngredientSlotPrefab;
    public Transform craftingIngredientContent;
    public UIDragAndDropable craftingResultDragAndDropable;
    public Image craftingResultImage;
    public UIShowToolTip craftingResultToolTip;

    /// <summary>
    /// Each holds only this frame's button-down result.
    /// </summary>
    bool toggle;
    bool pause;

    /// <summary>
    /// Matches the slot count to the inventory size, then redraws every slot; invalid entries get a
    /// blank, non-draggable slot.
    /// </summary>
    void RefreshInventory(Player player)
    {
        // instantiate/destroy enough slots
        UIUtils.BalancePrefabs(inventorySlotPrefab.gameObject, player.inventory.Count, inventoryContent);

        // refresh all
        for (int i = 0; i < player.inventory.Count; ++i)
        {
            UIInventorySlot slot = inventoryContent.GetChild(i).GetComponent<UIInventorySlot>();
            slot.dragAndDropable.name = i.ToString(); // drag and drop index
            Item item = player.inventory[i];
            if (item.valid)
            {
                // refresh valid item

                // use item if we press the button. use a local int for the lambda.
                int capturedIndex = i;
                // The lambda uses capturedIndex; capturing i directly would bind every button to
                // the loop's final value.
                slot.button.onClick.SetListener(() => { player.CallCmdUseInventoryItem(capturedIndex); });
                // tooltip
                slot.tooltip.enabled = true;
                slot.tooltip.text = item.ToolTip();
                // drag and drop
                slot.dragAndDropable.dragable = true;
                // icon
                slot.image.color = Color.white;
                slot.image.sprite = item.image;
                // stack size
                slot.amountOverlay.SetActive(item.amount > 1);
                // The text is only set for stacks above one; otherwise the overlay is hidden, so
                // old text never shows.
                if (item.amount > 1)
                    slot.amountText.text = item.amount.ToString();
            }
            else
            {
                // reset invalid item
                slot.button.onClick.RemoveAllListeners();
                // tooltip
                slot.tooltip.enabled = false;
                // drag and drop
                slot.dragAndDropable.dragable = false;
                // icon
                slot.image.color = Color.clear; // invisible
                slot.image.sprite = null;
                // stack size
                slot.amountOverlay.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same slot handling as the inventory, then shows the result of the first recipe the
    /// ingredients satisfy.
    /// </summary>
    void RefreshCrafting(Player player)
    {
        // instantiate/destroy enough slots
        UIUtils.BalancePrefabs(craftingIngredientSlotPrefab.gameObject, player.craftingItems.Count, craftingIngredientContent);

        // refresh all
        for (int i = 0; i < player.craftingItems.Count; ++i)
        {
            UICraftingIngredientSlot slot = craftingIngredientContent.GetChild(i).GetComponent<UICraftingIngredientSlot>();
            slot.dragAndDropable.name = i.ToString(); // drag and drop index
            Item item = player.craftingItems[i];
            if (item.valid)
            {
                slot.tooltip.enabled = true;
                slot.tooltip.text = item.ToolTip();
                // drag and drop
                slot.dragAndDropable.dragable = true;
                // icon
                slot.image.color = Color.white;
                slot.image.sprite = item.image;
                // stack size
                slot.amountOverlay.SetActive(item.amount > 1);
                if (item.amount > 1)
                    slot.amountOverlayText.text = item.amount.ToString();
            }
            else
            {
                // tooltip
                slot.tooltip.enabled = false;
                // drag and drop
                slot.dragAndDropable.dragable = false;
                // icon
                slot.image.color = Color.clear; // invisible
                slot.image.sprite = null;
                // stack size
                slot.amountOverlay.SetActive(false);
            }
        }

        // update result as well
        // cache the list to avoid requerying it for every recipe
        var list = player.craftingItems.ToList();
        // The first matching recipe wins; if several match, dictionary order decides which one.
        var recipe = RecipeTemplate.dict.Values.ToList().Find(r => r.CanCraftWith(list));
        if (recipe != null)
        {
            // full result slot. simply show recipe result item.
            craftingResultDragAndDropable.dragable = true;
            craftingResultToolTip.enabled = true;
            // The tooltip describes a single result item, whatever the ingredient amounts.
            craftingResultToolTip.text = new Item(recipe.result, 1).ToolTip();
            craftingResultImage.color = Color.white;
            craftingResultImage.sprite = recipe.result.image;
        }
        else
        {
            // empty result slot. cleanup.
            craftingResultDragAndDropable.dragable = false;
            craftingResultToolTip.enabled = false;
            craftingResultImage.color = Color.clear; // invisible
            craftingResultImage.sprite = null;
        }
    }

    void Update()
    {
        Player player = VoxelUtils.ClientLocalPlayer();
        if (!player)
        {
            return;
        }

        // inventory toggle button pressed?
        toggle = CnControls.CnInputManager.GetButtonDown(咱.勘);
        // Ignored while any input field is active, so typing doesn't toggle the panel.
        if (toggle && !UIUtils.AnyInputActive())
        {
            // Game and inventory panels flip together, so exactly one stays visible if they
            // started opposite.
            panelGame.SetActive(!panelGame.activeSelf);
            panel.SetActive(!panel.activeSelf);
        }

        pause = CnControls.CnInputManager.GetButtonDown(咱.務);
        // Unlike the inventory toggle, pause is not blocked while an input field is active.
        if (pause)
        {
            panelGame.SetActive(!panelGame.activeSelf);
            panelPause.SetActive(!panelPause.activeSelf);
        }

        // mouse & camera interactions are disabled while UI is active.
        // otherwise camera would still rotate even while inventory is open etc.
        FirstPersonControllerImproved cc = player.GetComponent<FirstPersonControllerImproved>();
        // Cursor lock follows only the inventory panel; the pause panel does not change it.
        cc.mouseLook.SetCursorLock(!panel.activeSelf);

        // Refreshed only while open, so hidden slots cost nothing per frame.
        if (panel.activeSelf)
        {
            // show current inventory
            RefreshInventory(player);
            RefreshCrafting(player);
        }
    }

    /// <summary>
    /// Same toggle as the hotkey, for use from an on-screen button.
    /// </summary>
    public void OpenInventory()
    {
        panel.SetActive(!panel.activeSelf);
        panelGame.SetActive(!panelGame.activeSelf);
    }
}
