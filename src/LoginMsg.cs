/*
 * Defines two network messages: a login request carrying one string id, written and read back in
 * the same order, and an empty acknowledgement with no payload.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;

public class LoginMsg : MessageBase
{

    public static short MsgId = 1000;

    public string id;

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(id);
    }

    public override void Deserialize(NetworkReader reader)
    {
        id = reader.ReadString();
    }
}

public class LoginOkMsg : MessageBase
{

    public static short MsgId = 2001;

    public override void Serialize(NetworkWriter writer)
    {
    }

    public override void Deserialize(NetworkReader reader)
    {
    }
}
