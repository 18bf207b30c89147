/*
 * Builds the scene with the auto-hosting sample and runs a fixed number of frames. It then prints
 * the local player's health, the chunk and voxel counts with a count per voxel tag, and the heart
 * and toolbar slot counts. Last it stops the host, whose OnStopServer writes the world file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Runs the game scene as the player would: UILoginSample hosts, frames run, then the host stops.
public static class Program
{
    public static void Main(string[] args)
    {
        // Frame count comes from the first argument and defaults to 60; a non-number throws from
        // int.Parse.
        int frames = args.Length > 0 ? int.Parse(args[0]) : 60;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "voxel-sandbox");
        // Created before loading so the world file can be written when the host stops.
        Directory.CreateDirectory(Application.persistentDataPath);
        UnityHost.Load(() => GameScene.Build(sample: true));
        UnityHost.Frames(frames);

        Player player = VoxelUtils.ClientLocalPlayer();
        Console.WriteLine("player: " + (player != null ? player.name + ", health " + player.health + "/" + player.healthMax : "none"));
        Console.WriteLine("chunks: " + Chunk.chunks.Count + ", voxels: " + Voxel.instantiated.Count);
        foreach (var group in Voxel.instantiated.Values.GroupBy(v => v.tag).OrderBy(g => g.Key))
            Console.WriteLine("  " + group.First().name.Replace("(Clone)", "") + ": " + group.Count());
        var hearts = UnityEngine.Object.FindObjectOfType<UIHearts>();
        if (hearts != null) Console.WriteLine("hearts: " + hearts.content.childCount);
        var toolbar = UnityEngine.Object.FindObjectOfType<UIToolbar>();
        if (toolbar != null) Console.WriteLine("toolbar slots: " + toolbar.content.childCount + ", selected " + (player != null ? player.toolbarSelection.ToString() : "none"));

        UnityEngine.Object.FindObjectOfType<NetworkManagerSandbox>().StopHost();
        Console.WriteLine("world saved to " + Database.WorldPath());
    }
}
