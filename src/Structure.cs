using UnityEngine;

/// <summary>
/// Voxels are stored flat; CalcIndex maps coordinates into that array.
/// </summary>
[CreateAssetMenu(fileName = "New Structure", menuName = "VOXL Structure", order = 999)]
public class Structure : ScriptableObject
{
    // 3d array flattened out into getter function. easier to handle.
    public Voxel[] voxels;
    public int width = 5;
    public int height = 5;
    public int depth = 5;

    // calculate index in flat voxels array layout
    public int CalcIndex(int x, int y, int z)
    {
        // x varies fastest, then y, then z; e.g. in a 5x5x5 structure, (1,2,3) gives
        // 1+5*(2+5*3)=86.
        return x + width * (y + height * z);
    }
}
