using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Chat on the player object: a message goes to the server by command and from there to every
/// client, where UIChat shows it as "sender: text".
/// </summary>
public class Chat : NetworkBehaviour
{
    public int maxLength = 70;

    // returns what the input box keeps: a blank message stays, a sent one clears it
    public string OnSubmit(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return text;
        CallCmdMsg(text);
        return "";
    }

    [Command]
    void CmdMsg(string text) { CallRpcMsg(name, text); }

    [ClientRpc]
    void RpcMsg(string sender, string text)
    {
        UIChat ui = FindObjectOfType<UIChat>();
        if (ui != null) ui.AddMessage(new MessageInfo(sender + ": " + text, Color.white));
    }

    private void UNetVersion()
    {
    }
    // Commands and RPCs run directly on a host, whose local client is every client there is.
    public void CallCmdMsg(string text) { if (isServer) CmdMsg(text); }
    public void CallRpcMsg(string sender, string text) { if (NetworkServer.localClientActive) RpcMsg(sender, text); }
}
