/*
 * Checks the HUD against player state: hearts, the respawn panel, toolbar selection and use, the
 * inventory panel with pause and cursor lock, crafting by dropping the result, drag-and-drop
 * between slots, and tooltips. Most changes to player state are followed by UnityHost.Frame before
 * the UI is checked, giving the UI a frame to catch up. Drag stands in for a pointer drag with two
 * direct handler calls and no pointer movement.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HudTests : SceneTest
{
    static Item Stack(string name, int amount) => new Item(ItemTemplate.dict[name], amount);
    static T Slot<T>(Transform content, int i) => content.GetChild(i).GetComponent<T>();
    static void Drag(UIDragAndDropable from, UIDragAndDropable to)
    {
        // One PointerEventData is shared by both calls, and its pointerDrag names the source
        // object for the drop target.
        var data = new PointerEventData(EventSystem.current) { pointerDrag = from.gameObject };
        from.OnBeginDrag(data);
        to.OnDrop(data);
    }
    static UIInventory OpenInventory()
    {
        // Presses the 咱.勘 button and lets a frame pass before looking up the inventory UI.
        UnityHost.PressButton(咱.勘);
        UnityHost.Frame();
        return Find<UIInventory>();
    }

    [Fact]
    public void HeartsFollowHealthAndHealthMax()
    {
        var player = Host();
        var hearts = Find<UIHearts>();
        player.Networkhealth = 2;
        player.NetworkhealthMax = 7;
        UnityHost.Frame();
        var sprites = hearts.content.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name);
        // Health 2 out of healthMax 7 gives seven hearts, two full and five empty.
        Assert.Equal(new[] { "HeartFull", "HeartFull", "HeartEmpty", "HeartEmpty", "HeartEmpty", "HeartEmpty", "HeartEmpty" }, sprites);
    }

    [Fact]
    public void RespawnPanelShowsWhenDeadAndItsButtonRespawns()
    {
        var player = Host();
        var respawn = Find<UIRespawn>();
        Assert.False(respawn.panel.activeSelf);
        player.Networkhealth = 0;
        UnityHost.Frame();
        Assert.True(respawn.panel.activeSelf);
        respawn.button.onClick.Invoke();
        UnityHost.Frame();
        // The respawn button is expected to restore health to healthMax and hide the panel again
        // after a frame.
        Assert.Equal(player.healthMax, player.health);
        Assert.False(respawn.panel.activeSelf);
    }

    [Fact]
    public void ToolbarShowsSelectsWrapsAndUses()
    {
        var player = Host();
        var toolbar = Find<UIToolbar>();
        // Toolbar slots are 0-based while hotkeys are 1-based, so Alpha3 selects slot 2, and the
        // nine labels read 1 to 9.
        player.inventory[player.ToolbarToInventory(2)] = Stack("Stone", 3);
        UnityHost.Press(KeyCode.Alpha3);
        UnityHost.Frames(2);
        var slot = Slot<UIToolbarSlot>(toolbar.content, 2);
        Assert.Equal("123456789", string.Concat(toolbar.content.Cast<Transform>().Select(t => t.GetComponent<UIToolbarSlot>().hotkeyText.text)));
        Assert.Equal(2, player.toolbarSelection);
        Assert.True(slot.selectionOutline.activeSelf && !Slot<UIToolbarSlot>(toolbar.content, 0).selectionOutline.activeSelf);
        Assert.Equal(("3", ItemTemplate.dict["Stone"].image), (slot.amountText.text, slot.image.sprite));

        // Clicking the selected slot uses one stone, so 3 becomes 2.
        slot.button.onClick.Invoke();
        Assert.Equal(2, player.inventory[player.ToolbarToInventory(2)].amount);

        // Selection wraps at both ends of the nine slots: Horizontal goes from 8 to 0, Horizontal2
        // goes from 0 to 8, and a negative scroll goes from 8 to 0.
        player.CallCmdToolbarSelect(8);
        UnityHost.PressButton("Horizontal");
        UnityHost.Frame();
        Assert.Equal(0, player.toolbarSelection);
        UnityHost.PressButton("Horizontal2");
        UnityHost.Frame();
        Assert.Equal(8, player.toolbarSelection);
        UnityHost.SetAxis("Mouse ScrollWheel", -0.1f);
        UnityHost.Frame();
        Assert.Equal(0, player.toolbarSelection);
    }

    [Fact]
    public void InventoryTogglesPausesLocksTheCursorAndUsesItems()
    {
        var player = Host();
        player.inventory[1] = Stack("Wood", 1);
        // With the panel closed a frame locks the cursor. Opening the panel unlocks it and shows
        // one slot per inventory entry.
        UnityHost.Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        var ui = OpenInventory();
        UnityHost.Frame();
        Assert.True(ui.panel.activeSelf && !ui.panelGame.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(player.inventory.Count, ui.inventoryContent.childCount);
        Slot<UIInventorySlot>(ui.inventoryContent, 1).button.onClick.Invoke();
        // Clicking the slot that holds a single wood uses it up and leaves that entry invalid.
        Assert.False(player.inventory[1].valid);

        Find<UILogin>().nameInput.Select();
        // While the login name field is selected, the open button does not close the panel, but
        // the 咱.務 button still shows the pause panel together with panelGame.
        OpenInventory();
        Assert.True(ui.panel.activeSelf);
        UnityHost.PressButton(咱.務);
        UnityHost.Frame();
        Assert.True(ui.panelPause.activeSelf && ui.panelGame.activeSelf);

        EventSystem.current.SetSelectedGameObject(null);
        // With the selection cleared, calling OpenInventory directly toggles the panel closed and
        // a frame locks the cursor again.
        ui.OpenInventory();
        UnityHost.Frame();
        Assert.False(ui.panel.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void DroppingTheCraftingResultCraftsOne()
    {
        var player = Host();
        player.craftingItems[0] = Stack("Stone", 1);
        player.craftingItems[1] = Stack("Wood", 2);
        var ui = OpenInventory();
        UnityHost.Frame();
        // One stone in slot 0 and two wood in slot 1 match Pickaxe. Dropping the result crafts
        // one, leaving no stone and 1 wood, so after the next frame the result can no longer be
        // dragged.
        Assert.Equal(ItemTemplate.dict["Pickaxe"].image, ui.craftingResultImage.sprite);
        Drag(ui.craftingResultDragAndDropable, Slot<UIInventorySlot>(ui.inventoryContent, 0).dragAndDropable);
        Assert.Equal(("Pickaxe", 1), (player.inventory[0].name, player.inventory[0].amount));
        Assert.Equal((false, 1), (player.craftingItems[0].valid, player.craftingItems[1].amount));
        UnityHost.Frame();
        Assert.False(ui.craftingResultDragAndDropable.dragable);
    }

    [Fact]
    public void DragAndDropSwapsInventoryToolbarAndCraftingSlots()
    {
        var player = Host();
        player.inventory[0] = Stack("Stone", 1);
        var ui = OpenInventory();
        var toolbar = Find<UIToolbar>();
        UIDragAndDropable Inv(int i) => Slot<UIInventorySlot>(ui.inventoryContent, i).dragAndDropable;
        // Each drop swaps the two slots. Slot 1 is empty, so the stone moves from slot 0 to slot 1
        // and slot 0 becomes invalid.
        Drag(Inv(0), Inv(1));
        Assert.Equal((false, "Stone"), (player.inventory[0].valid, player.inventory[1].name));
        UnityHost.Frame();
        Drag(Inv(1), Slot<UIToolbarSlot>(toolbar.content, 0).dragAndDropable);
        Assert.Equal("Stone", player.inventory[player.ToolbarToInventory(0)].name);
        UnityHost.Frame();
        Drag(Slot<UIToolbarSlot>(toolbar.content, 0).dragAndDropable, Slot<UICraftingIngredientSlot>(ui.craftingIngredientContent, 3).dragAndDropable);
        Assert.Equal("Stone", player.craftingItems[3].name);
        UnityHost.Frame();
        // Every inventory slot is empty by now, so dropping slot 5 onto crafting slot 3 is
        // expected to leave the stone where it is.
        Drag(Inv(5), Slot<UICraftingIngredientSlot>(ui.craftingIngredientContent, 3).dragAndDropable);
        Assert.Equal("Stone", player.craftingItems[3].name);
    }

    [Fact]
    public void ToolTipShowsItsTextWhileHovered()
    {
        var player = Host();
        player.inventory[player.ToolbarToInventory(0)] = Stack("Wood", 4);
        UnityHost.Frame();
        var tip = Slot<UIToolbarSlot>(Find<UIToolbar>().content, 0).tooltip;
        // The tooltip handlers are called with null event data. Entering spawns a ToolTip(Clone)
        // showing the item's ToolTip text, and exiting removes it.
        tip.OnPointerEnter(null);
        Assert.Equal(Stack("Wood", 4).ToolTip(), GameObject.Find("ToolTip(Clone)").GetComponentInChildren<Text>().text);
        tip.OnPointerExit(null);
        Assert.Null(GameObject.Find("ToolTip(Clone)"));
    }
}
