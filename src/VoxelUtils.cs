/*
 * Helpers for the local player, key sets, a positive modulo, random horizontal vectors and scroll
 * direction.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public static class VoxelUtils
{
    public static Player ClientLocalPlayer()
    {
        // The first local player, or null while there is none.
        return ClientScene.localPlayers.Count > 0 ? ClientScene.localPlayers[0].gameObject.GetComponent<Player>() : null;
    }

    public static bool AnyKeyUp(KeyCode[] keys) { return keys.Any(Input.GetKeyUp); }

    public static bool AnyKeyDown(KeyCode[] keys) { return keys.Any(Input.GetKeyDown); }

    // modulo that stays positive for negative a, e.g. mod(-1, 9) = 8
    public static int mod(int a, int n) { return (a % n + n) % n; }

    /// <summary>
    /// x and z each lie in [-1, 1]; the vector is not normalized.
    /// </summary>
    public static Vector3 RandVec3XZ() { return new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)); }

    public static float GetAxisRawScrollUniversal()
    {
        float scroll = Input.GetAxisRaw("Mouse ScrollWheel");
        // Any scroll reduces to -1, 0 or 1, so 0.1 gives 1.
        return scroll < 0 ? -1 : scroll > 0 ? 1 : 0;
    }
}
