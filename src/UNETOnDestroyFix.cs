/*
 * Makes clients run OnDestroy when the network destroys this object, and sends no synced data of
 * its own.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A 9999-second send interval, repeated by GetNetworkSendInterval, means this behaviour
/// practically never sends updates, and OnSerialize reports nothing written.
/// </summary>
[NetworkSettings(sendInterval=9999)]
public class UNETOnDestroyFix : NetworkBehaviour
{
    /// <summary>
    /// SendMessage reaches every component on this GameObject that has an OnDestroy method, such as
    /// Voxel's registry cleanup.
    /// </summary>
    public override void OnNetworkDestroy()
    {
        // 客户端不会触发OnDestroy，所以在客户端手动调用。
        // 服务器已经调用过OnDestroy，所以不要再调用它了
        if (!isServer) SendMessage("OnDestroy");
    }

    private void UNetVersion()
    {
    }
    public override float GetNetworkSendInterval()
    {
        return 9999;
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
