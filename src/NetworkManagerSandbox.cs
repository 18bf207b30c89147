/*
 * IsConnecting is true from a client's start until LoginOkMsg arrives, because loggedIn is reset
 * on every client start and stop. The server saves the world when it stops. SpawnableVoxels picks
 * the registered spawn prefabs that carry a Voxel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Login flow: the client sends LoginMsg with its id once connected; the server spawns the player
/// named after it and answers LoginOkMsg, which hides the login panel.
/// </summary>
public class NetworkManagerSandbox : NetworkManager
{
    /// <summary>
    /// Sent in LoginMsg; the server uses it as the player object's name.
    /// </summary>
    public string id = "";
    public UILogin uiLogin;
    bool loggedIn;

    public bool IsConnecting()
    {
        return NetworkClient.active && !loggedIn;
    }

    public List<GameObject> SpawnableVoxels()
    {
        return spawnPrefabs.FindAll(prefab => prefab.GetComponent<Voxel>() != null);
    }

    public override void OnStartServer()
    {
        NetworkServer.RegisterHandler(LoginMsg.MsgId, OnServerLogin);
    }

    public override void OnStopServer()
    {
        Database.WorldSave();
    }

    public override void OnStartClient(NetworkClient client)
    {
        // Reset at each client start so a new attempt counts as connecting until it is answered.
        loggedIn = false;
        client.RegisterHandler(LoginOkMsg.MsgId, OnClientLoginOk);
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        conn.Send(LoginMsg.MsgId, new LoginMsg { id = id });
    }

    public override void OnStopClient()
    {
        loggedIn = false;
        uiLogin.Show();
    }

    void OnServerLogin(NetworkMessage netMsg)
    {
        LoginMsg msg = netMsg.ReadMessage<LoginMsg>();
        GameObject player = Instantiate(playerPrefab);
        player.name = msg.id;
        // Controller id 0: one player per connection.
        NetworkServer.AddPlayerForConnection(netMsg.conn, player, 0);
        netMsg.conn.Send(LoginOkMsg.MsgId, new LoginOkMsg());
    }

    void OnClientLoginOk(NetworkMessage netMsg)
    {
        loggedIn = true;
        uiLogin.Hide();
    }
}
