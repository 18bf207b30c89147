/*
 * Tests of the voxel world built around a hosted player. They cover chunk loading, which predicted
 * blocks get spawned, structure placement, damage and breaking, and whether removals persist after
 * a restart. They also check network observers and client-side destroy. WorldGenerator's
 * predictions (SampleAt, VoxelPredictAt, VoxelPredictOcclusionAt) are compared against
 * Voxel.instantiated, which is keyed by world position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class WorldTests : SceneTest
{
    static WorldGenerator World => WorldGenerator.singleton;

    /// <summary>
    /// Yields every cell of an 8x8 column starting at the chunk origin, from World.bottom to
    /// World.top inclusive; for the zero chunk x and z run 0..7.
    /// </summary>
    static IEnumerable<Vector3> Cells(Vector3 chunk)
    {
        for (int x = 0; x < 8; x++) for (int z = 0; z < 8; z++) for (int y = World.bottom; y <= World.top; y++)
            yield return chunk + new Vector3(x, y, z);
    }

    // a block on the surface of the player's column
    static Voxel Surface()
    {
        // SampleAt gives the surface height of column (0,0), and that top block is expected to be
        // spawned.
        int h = World.SampleAt(0, 0, World.bottom, World.top);
        return Voxel.instantiated[new Vector3(0, h, 0)];
    }

    [Fact]
    public void ChunksInViewRangeSpawnThePredictedVisibleVoxels()
    {
        Host();
        // Chunk keys are multiples of 8 on x and z with y 0, so the player at the origin loads
        // exactly a 3x3 grid.
        for (int x = -8; x <= 8; x += 8) for (int z = -8; z <= 8; z += 8)
            Assert.True(Chunk.chunks.ContainsKey(new Vector3(x, 0, z)));
        Assert.Equal(9, Chunk.chunks.Count);
        int shown = 0, hidden = 0;
        foreach (var p in Cells(Vector3.zero))
        {
            var prefab = World.VoxelPredictAt((int)p.x, (int)p.y, (int)p.z);
            // A null prediction means an empty cell, which is neither spawned nor counted.
            if (prefab == null) continue;
            bool occluded = World.VoxelPredictOcclusionAt(p);
            // A predicted block is spawned exactly when it is not occluded.
            Assert.Equal(!occluded, Voxel.instantiated.ContainsKey(p));
            if (occluded) hidden++;
            else { shown++; Assert.Equal(prefab.tag, Voxel.instantiated[p].tag); }
        }
        Assert.True(shown > 64 && hidden > 0);
        Assert.Contains(Find<Player>(), Chunk.chunks[Vector3.zero].players);
    }

    static List<Voxel> Trees() => Voxel.instantiated.Values.Where(v => v.tag == 咱.凷).ToList();

    [Fact]
    public void StructuresArePlacedWhereTheyFitOnly()
    {
        // Probability 1 forces the first structure into every chunk, giving one tree top per
        // chunk.
        Host(() => Find<WorldGenerator>().structures[0].probability = 1);
        Assert.Equal(Chunk.chunks.Count, Trees().Count);
        foreach (var top in Trees())
        {
            var p = top.transform.position;
            // The top sits 3 above the surface, with a 咱.凶 block directly below.
            Assert.Equal(World.SampleAt((int)p.x, (int)p.z, World.bottom, World.top) + 3, (int)p.y);
            Assert.Equal(咱.凶, Voxel.instantiated[p + Vector3.down].tag);
        }
        // After a Reset, Host rebuilds the world; a 40-high structure must not fit, so none is
        // placed.
        UnityHost.Reset();
        Host(() => { var s = Find<WorldGenerator>().structures[0]; s.probability = 1; s.structure.height = 40; });
        Assert.Empty(Trees());
    }

    [Fact]
    public void DamageCracksRecoversAndZeroHealthBreaksTheBlock()
    {
        Host();
        var voxel = Surface();
        var renderer = voxel.GetComponent<Renderer>();
        // Health 3 adds a "Crack6" second material; after three 0.5 s frames health is back to 5
        // and the crack material is gone.
        voxel.health = 3;
        Assert.Equal("Crack6", renderer.materials[1].mainTexture.name);
        UnityHost.Frames(3, 0.5f);
        Assert.Equal(5, voxel.health);
        Assert.Single(renderer.materials);

        var p = voxel.transform.position;
        // Zero health destroys the voxel at once, records null in modified, spawns an item drop,
        // and spawns the neighbours that are predicted solid.
        voxel.health = 0;
        Assert.False(voxel);
        Assert.False(Voxel.instantiated.ContainsKey(p));
        Assert.True(World.modified.ContainsKey(p) && World.modified[p] == null);
        Assert.NotNull(GameObject.Find("ItemDrop(Clone)"));
        foreach (var n in World.DirectNeighborPositions(p))
            Assert.Equal(World.VoxelPredictAt((int)n.x, (int)n.y, (int)n.z) != null, Voxel.instantiated.ContainsKey(n));

        // A bottom-layer block survives zero health and is left with 1.
        var floor = World.VoxelGenerateAt(3, World.bottom, 3).GetComponent<Voxel>();
        floor.health = 0;
        Assert.True(floor && floor.health == 1);
        // A voxel instantiated above World.top is destroyed immediately.
        var above = Object.Instantiate(Find<NetworkManagerSandbox>().SpawnableVoxels()[0], new Vector3(0, World.top + 1, 0), Quaternion.identity);
        Assert.False(above);
    }

    [Fact]
    public void RemovedBlocksStayRemovedAfterARestart()
    {
        Host();
        var p = Surface().transform.position;
        Surface().health = 0;
        // StopHost empties the chunks; after a restart the removed block still predicts null,
        // because modified outlives the host.
        Find<NetworkManagerSandbox>().StopHost();
        Assert.Empty(Chunk.chunks);
        UnityHost.Reset();
        Host();
        Assert.Null(World.VoxelPredictAt((int)p.x, (int)p.y, (int)p.z));
        Assert.False(Voxel.instantiated.ContainsKey(p));
    }

    [Fact]
    public void VoxelObserversAreThePlayersOfItsChunk()
    {
        var player = Host();
        var identity = Surface().GetComponent<NetworkIdentity>();
        // Frames of 0.6 s let the observer sets rebuild, and moving the player far away leaves the
        // voxel with no observers.
        UnityHost.Frames(2, 0.6f);
        Assert.Equal(new[] { player.connectionToClient }, identity.observers);
        player.transform.position = new Vector3(100, 50, 100);
        UnityHost.Frames(2, 0.6f);
        Assert.Empty(identity.observers);
    }

    [Fact]
    public void ANetworkDestroyOnAClientRunsOnDestroy()
    {
        UnityHost.Load(() => GameScene.Build(sample: false));
        var manager = Find<NetworkManagerSandbox>();
        // Runs as a client only: instantiating registers the voxel by position, and a network
        // destroy must unregister it.
        manager.StartClient();
        var p = new Vector3(2, 30, 2);
        var voxel = Object.Instantiate(manager.SpawnableVoxels()[0], p, Quaternion.identity);
        Assert.True(Voxel.instantiated.ContainsKey(p));
        UnityHost.ClientDestroy(voxel);
        Assert.False(Voxel.instantiated.ContainsKey(p));
    }
}
