/*
 * The server fills the inventory and crafting lists with empty Items on start. A drag swaps items
 * between the lists named by the slot kinds, and a drag from the crafting result crafts instead.
 * The Network* properties set a SyncVar with its dirty bit: 1 for health, 2 for healthMax, 4 for
 * toolbarSelection. OnSerialize and OnDeserialize write and read exactly those bits, in the same
 * order. Other code calls the CallCmd methods, which run the command only on a server instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Unity;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The player object: health, inventory, crafting slots and toolbar, changed on the server through
/// commands. The toolbar shows the last toolbarSize inventory slots.
/// </summary>
public class Player : NetworkBehaviour
{
    [SyncVar] public int health = 5;
    [SyncVar] public int healthMax = 5;

    public int inventorySize = 27;
    public SyncListItem inventory = new SyncListItem();
    public SyncListItem craftingItems = new SyncListItem();

    /// <summary>
    /// Nine hotkeys, so toolbarSize is 9 and the toolbar covers the last 9 of the 27 inventory
    /// slots.
    /// </summary>
    public KeyCode[] toolbarHotkeys = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9 };
    public int toolbarSize { get { return toolbarHotkeys.Length; } }
    [SyncVar] public int toolbarSelection;

    public override void OnStartServer()
    {
        // Filled on the server only: 27 inventory slots and RecipeTemplate.recipeSize crafting
        // slots.
        for (int i = 0; i < inventorySize; ++i) inventory.Add(new Item());
        for (int i = 0; i < RecipeTemplate.recipeSize; ++i) craftingItems.Add(new Item());
    }

    public int ToolbarToInventory(int toolbarIndex)
    {
        // With 27 slots and 9 hotkeys, toolbar index 0 maps to inventory slot 18 and index 8 to
        // slot 26.
        return inventory.Count - toolbarSize + toolbarIndex;
    }

    // one of the stack is used up; an empty stack leaves an empty slot
    void UseOne(SyncListItem list, int index)
    {
        Item item = list[index];
        --item.amount;
        // The changed item is assigned back to the slot; an amount of 1 leaves an empty Item.
        list[index] = item.amount > 0 ? item : new Item();
    }

    // the slot list of a UI slot kind; toolbar indices become inventory indices
    SyncListItem Slots(string kind, ref int index)
    {
        // index is converted in place through ref, so the caller can use it on inventory
        // afterwards. An unknown kind gives null.
        if (kind == "ToolbarSlot") { index = ToolbarToInventory(index); return inventory; }
        return kind == "InventorySlot" ? inventory : kind == "CraftingIngredientSlot" ? craftingItems : null;
    }

    /// <summary>
    /// Goes through the property so dirty bit 4 is raised.
    /// </summary>
    [Command]
    void CmdToolbarSelect(int index) { NetworktoolbarSelection = index; }

    /// <summary>
    /// An empty slot is left unchanged.
    /// </summary>
    [Command]
    void CmdUseInventoryItem(int index)
    {
        if (inventory[index].valid) UseOne(inventory, index);
    }

    [Command]
    void CmdRespawn() { Networkhealth = healthMax; }

    /// <summary>
    /// target and to are resolved first, so a toolbar index is already an inventory index when
    /// Craft receives it.
    /// </summary>
    [Command]
    void CmdDragAndDrop(string fromKind, int from, string toKind, int to)
    {
        SyncListItem target = Slots(toKind, ref to);
        if (fromKind == "CraftingResultSlot")
        {
            // the result only goes into inventory or toolbar slots
            if (target == inventory) Craft(to);
            return;
        }
        SyncListItem source = Slots(fromKind, ref from);
        // An unknown kind on either side ignores the drop.
        if (source == null || target == null) return;
        // A plain swap, which also works within one list: dropping inventory slot 2 on slot 5
        // exchanges the two.
        Item temp = source[from];
        source[from] = target[to];
        target[to] = temp;
    }

    /// <summary>
    /// Crafts nothing if no recipe accepts the crafting items, or if the target slot holds a
    /// different item. Otherwise every filled crafting slot loses one, and the target gains one: an
    /// empty target starts at amount 0 and ends at 1.
    /// </summary>
    void Craft(int to)
    {
        List<Item> list = craftingItems.ToList();
        // The first match in dict's value order wins when several recipes match.
        RecipeTemplate recipe = RecipeTemplate.dict.Values.ToList().Find(r => r.CanCraftWith(list));
        // && binds tighter than ||: either no recipe, or a filled slot holding something other
        // than the result.
        if (recipe == null || inventory[to].valid && inventory[to].name != recipe.result.name) return;
        for (int i = 0; i < craftingItems.Count; ++i)
            if (craftingItems[i].valid) UseOne(craftingItems, i);
        Item result = inventory[to].valid ? inventory[to] : new Item(recipe.result, 0);
        ++result.amount;
        inventory[to] = result;
    }

    private void UNetVersion()
    {
    }
    /// <summary>
    /// Each setter passes its SyncVar's bit, and OnSerialize tests the same bit.
    /// </summary>
    public int Networkhealth
    {
        get { return health; }
        [param: In]
        set { SetSyncVar(value, ref health, 1U); }
    }
    public int NetworkhealthMax
    {
        get { return healthMax; }
        [param: In]
        set { SetSyncVar(value, ref healthMax, 2U); }
    }
    public int NetworktoolbarSelection
    {
        get { return toolbarSelection; }
        [param: In]
        set { SetSyncVar(value, ref toolbarSelection, 4U); }
    }
    // Commands run directly on a host; a client without a server has no player to call them on.
    public void CallCmdToolbarSelect(int index) { if (isServer) CmdToolbarSelect(index); }
    public void CallCmdUseInventoryItem(int index) { if (isServer) CmdUseInventoryItem(index); }
    public void CallCmdRespawn() { if (isServer) CmdRespawn(); }
    public void CallCmdDragAndDrop(string fromKind, int from, string toKind, int to) { if (isServer) CmdDragAndDrop(fromKind, from, toKind, to); }

    /// <summary>
    /// forceAll writes every value without a mask, as the initial state. Otherwise the mask comes
    /// first, followed only by the flagged values, and the return value reports whether any bit was
    /// set.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            // The SyncLists go only into the full state.
            GeneratedNetworkCode._WriteStructSyncListItem_None(writer, inventory);
            GeneratedNetworkCode._WriteStructSyncListItem_None(writer, craftingItems);
            writer.WritePackedUInt32((uint)health);
            writer.WritePackedUInt32((uint)healthMax);
            writer.WritePackedUInt32((uint)toolbarSelection);
            return true;
        }
        writer.WritePackedUInt32(syncVarDirtyBits);
        if ((syncVarDirtyBits & 1) != 0) writer.WritePackedUInt32((uint)health);
        if ((syncVarDirtyBits & 2) != 0) writer.WritePackedUInt32((uint)healthMax);
        if ((syncVarDirtyBits & 4) != 0) writer.WritePackedUInt32((uint)toolbarSelection);
        return syncVarDirtyBits != 0;
    }
    /// <summary>
    /// Reads in the same order that OnSerialize writes, and initialState matches forceAll.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            GeneratedNetworkCode._ReadStructSyncListItem_None(reader, inventory);
            GeneratedNetworkCode._ReadStructSyncListItem_None(reader, craftingItems);
            // Assigns the fields directly rather than through the Network properties, so reading
            // marks nothing dirty.
            health = (int)reader.ReadPackedUInt32();
            healthMax = (int)reader.ReadPackedUInt32();
            toolbarSelection = (int)reader.ReadPackedUInt32();
            return;
        }
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0) health = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 2) != 0) healthMax = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 4) != 0) toolbarSelection = (int)reader.ReadPackedUInt32();
    }
}
