/*
 * On the server, each voxel rebuilds its observers at most once per visUpdateInterval seconds.
 * OnRebuildObservers adds the client connection of every player listed in the voxel's chunk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// A voxel is seen by the players of its chunk.
public class NetworkProximityCheckerVoxel : NetworkBehaviour
{
    public float visUpdateInterval = 1;
    float visUpdateTime;

    void Update()
    {
        if (!NetworkServer.active || Time.time - visUpdateTime < visUpdateInterval) return;
        visUpdateTime = Time.time;
        GetComponent<NetworkIdentity>().RebuildObservers(false);
    }

    public override bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize)
    {
        Chunk chunk = GetComponent<Voxel>().associatedChunk;
        if (chunk != null)
            foreach (Player player in chunk.players)
                if (player != null && player.connectionToClient != null) observers.Add(player.connectionToClient);
        // Returning true makes the set built here the observer set, so a voxel without a chunk has
        // no observers.
        return true;
    }
}
