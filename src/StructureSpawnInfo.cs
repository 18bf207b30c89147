using System;
using UnityEngine;

// for structures spawn info
[Serializable]
public class StructureSpawnInfo
{
    public Structure structure;
    /// <summary>
    /// Range only limits inspector input; values set from code are not clamped.
    /// </summary>
    [Range(0, 1)] public float probability = 0.1f; // clamps in editor
}
