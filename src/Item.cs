using System;
using UnityEngine;

// An inventory entry, synced by SyncListItem; the template of the same name holds the rest.
[Serializable]
public struct Item
{
    public string name;
    public bool valid;
    public int amount;

    public Item(ItemTemplate template, int amount)
    {
        name = template.name;
        valid = true;
        this.amount = amount;
    }

    public Sprite image { get { return ItemTemplate.dict[name].image; } }

    public string ToolTip()
    {
        return name + "\nAmount: " + amount;
    }
}
