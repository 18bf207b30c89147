/*
 * Sends Item values across the network for a synced list, writing the name, the valid flag and the
 * amount as a packed unsigned int.
 */
using UnityEngine.Networking;

public class SyncListItem : SyncListStruct<Item>
{
    public override void SerializeItem(NetworkWriter writer, Item item)
    {
        writer.Write(item.name);
        writer.Write(item.valid);
        writer.WritePackedUInt32((uint)item.amount);
    }
    /// <summary>
    /// Reads the fields back in the same order that SerializeItem writes them.
    /// </summary>
    public override Item DeserializeItem(NetworkReader reader)
    {
        Item item = new Item();
        item.name = reader.ReadString();
        item.valid = reader.ReadBoolean();
        item.amount = (int)reader.ReadPackedUInt32();
        return item;
    }
}
