/*
 * Reads and writes a SyncListItem as a 16-bit count followed by each item, so both ends must
 * serialize items the same way.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    public class GeneratedNetworkCode
    {
        public static void _ReadStructSyncListItem_None(NetworkReader reader, SyncListItem instance)
        {
            ushort count = reader.ReadUInt16();
            // Clearing first makes the received list replace the local contents instead of
            // appending to them.
            instance.Clear();
            for (ushort i = 0; i < count; i++)
                instance.AddInternal(instance.DeserializeItem(reader));
        }

        public static void _WriteStructSyncListItem_None(NetworkWriter writer, SyncListItem value)
        {
            ushort count = (ushort)value.Count;
            writer.Write(count);
            for (ushort i = 0; i < count; i++)
                value.SerializeItem(writer, value.GetItem(i));
        }
    }
}
