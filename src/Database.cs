/*
 * Saves and loads WorldGenerator.singleton.modified, the map from cell position to the prefab
 * placed there, or to null for a removed block. Numbers use the invariant culture, so a file
 * written under one locale reads back the same under another.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The world's changes in a text file, a line per cell: "x y z" and the prefab's name, none for a removed block.
public static class Database
{
    public static string WorldPath()
    {
        return Path.Combine(Application.persistentDataPath, "world.txt");
    }

    public static bool WorldExists()
    {
        return File.Exists(WorldPath());
    }

    public static void WorldLoad(List<GameObject> prefabs)
    {
        // File.ReadAllLines throws if the file is missing, so check WorldExists first.
        foreach (string line in File.ReadAllLines(WorldPath()))
        {
            // At most four parts, so a prefab name containing spaces stays whole; three parts mean
            // a removed block.
            string[] parts = line.Split(new[] { ' ' }, 4);
            Vector3 position = new Vector3(Parse(parts[0]), Parse(parts[1]), Parse(parts[2]));
            // A name missing from prefabs gives null from Find, the same as a removed block.
            WorldGenerator.singleton.modified[position] = parts.Length > 3 ? prefabs.Find(prefab => prefab.name == parts[3]) : null;
        }
    }

    public static void WorldSave()
    {
        // Rewrites the whole file from the map on every save.
        File.WriteAllLines(WorldPath(), WorldGenerator.singleton.modified.Select(cell =>
            Format(cell.Key.x) + " " + Format(cell.Key.y) + " " + Format(cell.Key.z) + (cell.Value != null ? " " + cell.Value.name : "")));
    }

    static float Parse(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Format(float f) { return f.ToString(CultureInfo.InvariantCulture); }
}
