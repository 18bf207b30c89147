/*
 * Chunks register themselves by position on Awake and remove themselves on OnDestroy, so
 * Chunk.chunks maps live chunks. When the server starts a chunk, it asks WorldGenerator.singleton
 * about every cell in its columns from bottom to top and generates only cells not predicted
 * occluded. It then gives each structure one probability roll at a random column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A square of sizeXZ columns. On the server it spawns its visible voxels and structures; the world
/// generator fills players with those in view range every frame.
/// </summary>
public class Chunk : NetworkBehaviour
{
    public static Dictionary<Vector3, Chunk> chunks = new Dictionary<Vector3, Chunk>();

    public HashSet<Player> players = new HashSet<Player>();
    public int sizeXZ = 16;

    void Awake() { chunks[transform.position] = this; }

    void OnDestroy() { chunks.Remove(transform.position); }

    public Vector3 RoundToChunkPosition(Vector3 position)
    {
        // Floors, so negative coordinates round down: with sizeXZ 8, x = -3 gives -1 * 8 = -8 and
        // x = 13 gives 8. y is always 0.
        return new Vector3(Mathf.FloorToInt(position.x / sizeXZ) * sizeXZ, 0, Mathf.FloorToInt(position.z / sizeXZ) * sizeXZ);
    }

    public override void OnStartServer()
    {
        WorldGenerator world = WorldGenerator.singleton;
        int x0 = (int)transform.position.x, z0 = (int)transform.position.z;
        for (int x = x0; x < x0 + sizeXZ; ++x)
            for (int z = z0; z < z0 + sizeXZ; ++z)
                for (int y = world.bottom; y <= world.top; ++y)
                    if (!world.VoxelPredictOcclusionAt(x, y, z))
                        world.VoxelGenerateAt(x, y, z);

        foreach (StructureSpawnInfo info in world.structures)
        {
            // Random.value lies in [0, 1], so probability 0.2 tries about one time in five, and
            // probability 0 never tries.
            if (Random.value >= info.probability) continue;
            int x = x0 + Random.Range(0, sizeXZ), z = z0 + Random.Range(0, sizeXZ);
            // One above the height that SampleAt returns for the column.
            int y = world.SampleAt(x, z, world.bottom, world.top) + 1;
            if (world.CanFitStructureAt(info.structure, x, y, z))
                world.SpawnStructureAt(info.structure, x, y, z);
        }
    }
}
