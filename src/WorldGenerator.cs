/*
 * Builds voxel terrain from layered Perlin noise and spawns it over the network on demand.
 * SampleAt turns summed noise octaves into a cached, clamped column height, and VoxelPredictAt
 * maps a position and that height to a block prefab, with entries in modified taking precedence.
 * Server-side methods instantiate predicted blocks, fill in neighbours, and destroy neighbours
 * enclosed on every side. Each frame Update spawns a square of chunks around every tagged player
 * object and records which players each chunk serves. Start must resolve the block prefabs by tag
 * before any prediction returns real blocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class WorldGenerator : NetworkBehaviour
{
	[Header("Chunks")]
	[SerializeField]
	private Chunk chunkPrefab;

	[SerializeField]
	private int viewRangeInChunks = 5;

	[Header("World Generation")]
	public int seed;

	public float frequency = 0.25f;

	public int octaves = 7;

	[Header("Thresholds")]
	public int top = 48;

	public int snowThresh = 30;

	public int dirtThresh = 25;

	public int sandThresh = 21;

	public int waterThresh = 20;

	public int bottom = 19;

	[Header("Structures")]
	public StructureSpawnInfo[] structures;

	[SerializeField]
	[Header("Other")]
	private NetworkManagerSandbox manager;

	/// <summary>
	/// Keyed only by column and never cleared, so the bounds passed on the first SampleAt call for
	/// a column fix its height for later calls.
	/// </summary>
	private Dictionary<Vector2, int> heightCache = new Dictionary<Vector2, int>();

	/// <summary>
	/// Checked before the terrain rules, so a stored null makes that position empty even where
	/// terrain would be solid.
	/// </summary>
	public Dictionary<Vector3, GameObject> modified = new Dictionary<Vector3, GameObject>();

	private GameObject snowVoxel;

	private GameObject stoneVoxel;

	private GameObject waterVoxel;

	private GameObject sandVoxel;

	private GameObject grassVoxel;

	private GameObject dirtVoxel;

	private GameObject additionalVoxel1;

	private GameObject additionalVoxel2;

	public static WorldGenerator singleton;

	private void Awake()
	{
		// Each Awake overwrites this, so the last instance to wake is the one reached through
		// singleton.
		singleton = this;
	}

	public void Start()
	{
		List<GameObject> prefabs = manager.SpawnableVoxels();
		snowVoxel = prefabs.Find(v => v.tag == 咱.凰);
		if (snowVoxel == null)
		{
			Debug.LogError(咱.凜);
		}
		stoneVoxel = prefabs.Find(v => v.tag == 咱.凱);
		if (stoneVoxel == null)
		{
			Debug.LogError(咱.凝);
		}
		waterVoxel = prefabs.Find(v => v.tag == 咱.凲);
		if (waterVoxel == null)
		{
			Debug.LogError(咱.凞);
		}
		sandVoxel = prefabs.Find(v => v.tag == 咱.凳);
		if (sandVoxel == null)
		{
			Debug.LogError(咱.凟);
		}
		grassVoxel = prefabs.Find(v => v.tag == 咱.凴);
		if (grassVoxel == null)
		{
			Debug.LogError(咱.几);
		}
		dirtVoxel = prefabs.Find(v => v.tag == 咱.凵);
		if (dirtVoxel == null)
		{
			Debug.LogError(咱.凡);
		}
		additionalVoxel1 = prefabs.Find(v => v.tag == 咱.凶);
		if (additionalVoxel1 == null)
		{
			Debug.LogError(咱.凢);
		}
		additionalVoxel2 = prefabs.Find(v => v.tag == 咱.凷);
		if (additionalVoxel2 == null)
		{
			Debug.LogError(咱.凣);
		}
		// World data is loaded only on the server, after the prefab lookups above, since WorldLoad
		// receives the same spawnable list.
		if (isServer)
		{
			print(咱.凤 + Database.WorldPath());
			if (Database.WorldExists())
			{
				Database.WorldLoad(manager.SpawnableVoxels());
				print(咱.凥);
			}
		}
	}

	public static float Noise(int x, int y, int seed, float frequency, float amplitude)
	{
		// PerlinNoise yields roughly 0 to 1, so the result spans about 0 to amplitude; the seed
		// shifts both axes by the same offset.
		return Mathf.PerlinNoise((seed + x) * frequency, (seed + y) * frequency) * amplitude;
	}

	public static int Octave(int x, int y, int seed, float frequency, float amplitude, int n)
	{
		// Pass i divides the frequency by 2i and multiplies the amplitude by 2i, rounding each
		// term. With amplitude 1 and n = 7, the amplitudes are 2, 4, …, 14, so the sum is at most
		// 56.
		int sum = 0;
		for (int i = 1; i <= n; i++)
		{
			sum += Mathf.RoundToInt(Noise(x, y, seed, frequency / (i * 2), amplitude * (i * 2)));
		}
		return sum;
	}

	public int SampleAt(int x, int z, int bottom, int top)
	{
		Vector2 key = new Vector2(x, z);
		if (!heightCache.ContainsKey(key))
		{
			int height = Octave(x, z, seed, frequency, 1f, octaves);
			// Columns below the water level are raised to it, giving flat water at height 20 by
			// default, before clamping to 19..48.
			height = Mathf.Max(waterThresh, height);
			heightCache[key] = Mathf.Clamp(height, bottom, top);
		}
		return heightCache[key];
	}

	public GameObject VoxelPredictAt(int x, int y, int z)
	{
		Vector3 key = new Vector3(x, y, z);
		if (modified.ContainsKey(key))
		{
			return modified[key];
		}
		int height = SampleAt(x, z, bottom, top);
		// The order of checks decides the block. By default, height 20 is water, 21 is sand, 22–25
		// is grass over dirt, and above 25 is stone, with snow capping columns of 30 or more. The
		// lowest layer is always stone.
		if (y > height)
		{
			return null;
		}
		if (y == bottom)
		{
			return stoneVoxel;
		}
		if (height <= waterThresh)
		{
			return waterVoxel;
		}
		if (height <= sandThresh)
		{
			// The top sand block, at y = 21, is left empty when any of the four side columns is at
			// water height.
			if (y == waterThresh + 1 && (SampleAt(x - 1, z, bottom, top) == waterThresh || SampleAt(x + 1, z, bottom, top) == waterThresh || SampleAt(x, z - 1, bottom, top) == waterThresh || SampleAt(x, z + 1, bottom, top) == waterThresh))
			{
				return null;
			}
			return sandVoxel;
		}
		if (height <= dirtThresh)
		{
			// Because y > height already returned null, y >= height here means the top block only.
			return (y >= height) ? grassVoxel : dirtVoxel;
		}
		if (y == height && y >= snowThresh)
		{
			return snowVoxel;
		}
		return stoneVoxel;
	}

	[Server]
	public bool VoxelPredictOcclusionAt(int x, int y, int z)
	{
		// Returns false when no server is running.
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.処);
			return false;
		}
		// Uses predicted rather than spawned blocks, so unspawned terrain still counts as cover.
		// Each prefab needs a Collider, and trigger colliders count as open. The check stops at
		// the first open side.
		GameObject forward = VoxelPredictAt(x, y, z + 1);
		if (forward == null || forward.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject back = VoxelPredictAt(x, y, z - 1);
		if (back == null || back.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject left = VoxelPredictAt(x - 1, y, z);
		if (left == null || left.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject right = VoxelPredictAt(x + 1, y, z);
		if (right == null || right.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject up = VoxelPredictAt(x, y + 1, z);
		if (up == null || up.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		// The bottom layer has nothing below it to check, so there only five sides decide.
		if (y > bottom)
		{
			GameObject down = VoxelPredictAt(x, y - 1, z);
			if (down == null || down.GetComponent<Collider>().isTrigger)
			{
				return false;
			}
		}
		return true;
	}

	[Server]
	public bool VoxelPredictOcclusionAt(Vector3 pos)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.凧);
			return false;
		}
		return VoxelPredictOcclusionAt(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
	}

	[Server]
	public GameObject VoxelGenerateAt(int x, int y, int z)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.凨);
			return null;
		}
		// An already spawned voxel at the position is returned instead of being duplicated.
		if (Voxel.instantiated.ContainsKey(new Vector3(x, y, z)))
		{
			return Voxel.instantiated[new Vector3(x, y, z)].gameObject;
		}
		GameObject prefab = VoxelPredictAt(x, y, z);
		if (prefab != null)
		{
			GameObject voxel = Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity);
			NetworkServer.Spawn(voxel);
			return voxel;
		}
		return null;
	}

	public List<Vector3> DirectNeighborPositions(Vector3 center)
	{
		return new List<Vector3>
		{
			center + Vector3.forward,
			center + Vector3.back,
			center + Vector3.left,
			center + Vector3.right,
			center + Vector3.up,
			center + Vector3.down
		};
	}

	[Server]
	public void VoxelGenerateDirectNeighbors(Vector3 pos)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.凩);
			return;
		}
		// Neighbour positions are rounded to the integer grid before generation, and empty
		// predictions spawn nothing.
		foreach (Vector3 item in DirectNeighborPositions(pos))
		{
			if (!Voxel.instantiated.ContainsKey(item))
			{
				VoxelGenerateAt(Mathf.RoundToInt(item.x), Mathf.RoundToInt(item.y), Mathf.RoundToInt(item.z));
			}
		}
	}

	[Server]
	public void VoxelDestroyOccludedNeighbors(Vector3 pos)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.凪);
			return;
		}
		// Nothing happens unless a voxel exists at pos. Then each spawned neighbour that is now
		// enclosed on all sides is destroyed.
		if (!Voxel.instantiated.ContainsKey(pos))
		{
			return;
		}
		foreach (Vector3 item in DirectNeighborPositions(pos))
		{
			if (Voxel.instantiated.ContainsKey(item) && VoxelPredictOcclusionAt(item))
			{
				NetworkServer.Destroy(Voxel.instantiated[item].gameObject);
			}
		}
	}

	[Server]
	private void Update()
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.凫);
			return;
		}
		// Player lists are rebuilt from scratch every frame.
		foreach (KeyValuePair<Vector3, Chunk> chunk in Chunk.chunks)
		{
			chunk.Value.players.Clear();
		}
		foreach (GameObject playerObject in GameObject.FindGameObjectsWithTag(咱.凬))
		{
			Player player = playerObject.GetComponent<Player>();
			Vector3 position = chunkPrefab.RoundToChunkPosition(playerObject.transform.position);
			// The range truncates toward zero on both ends. A view range of 5 gives -2..2, so 25
			// chunks per player; 4 also gives -2..2.
			for (int j = (int)(-viewRangeInChunks / 2f); j <= viewRangeInChunks / 2; j++)
			{
				for (int k = (int)(-viewRangeInChunks / 2f); k <= viewRangeInChunks / 2; k++)
				{
					Vector3 chunkPosition = new Vector3(position.x + chunkPrefab.sizeXZ * j, position.y, position.z + chunkPrefab.sizeXZ * k);
					if (!Chunk.chunks.ContainsKey(chunkPosition))
					{
						NetworkServer.Spawn(Instantiate(chunkPrefab.gameObject, chunkPosition, Quaternion.identity));
					}
					// Needs the newly spawned chunk to already be in Chunk.chunks, otherwise this
					// indexer throws KeyNotFoundException.
					Chunk.chunks[chunkPosition].players.Add(player);
				}
			}
		}
	}

	public bool CanFitStructureAt(Structure structure, int x, int y, int z)
	{
		// The box is centred with integer division. Width 5 at x = 10 covers 8..12, and width 4
		// covers 8..11; SpawnStructureAt uses the same offsets.
		int minX = x - structure.width / 2;
		int maxX = minX + structure.width;
		int maxY = y + structure.height;
		int minZ = z - structure.depth / 2;
		int maxZ = minZ + structure.depth;
		if (maxY > top)
		{
			return false;
		}
		for (int i = minX; i < maxX; i++)
		{
			for (int j = y; j < maxY; j++)
			{
				for (int k = minZ; k < maxZ; k++)
				{
					Vector3 key = new Vector3(i, j, k);
					// Only spawned voxels block a fit, and every cell must also lie in a chunk
					// that already exists.
					if (Voxel.instantiated.ContainsKey(key) && Voxel.instantiated[key] != null)
					{
						return false;
					}
					Vector3 chunkPos = chunkPrefab.RoundToChunkPosition(key);
					if (!Chunk.chunks.ContainsKey(chunkPos))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	public void SpawnStructureAt(Structure structure, int x, int y, int z, Transform parent = null)
	{
		if (structure == null)
		{
			Debug.LogError(咱.凭);
			return;
		}
		if (structure.voxels == null)
		{
			Debug.LogError(咱.凮 + structure.name + 咱.凯);
			return;
		}
		// Does not call CanFitStructureAt itself, and null cells are skipped.
		for (int i = 0; i < structure.width; i++)
		{
			for (int j = 0; j < structure.height; j++)
			{
				for (int k = 0; k < structure.depth; k++)
				{
					int index = structure.CalcIndex(i, j, k);
					if (structure.voxels[index] != null)
					{
						Vector3 position = new Vector3(x - structure.width / 2 + i, y + j, z - structure.depth / 2 + k);
						GameObject voxel = Instantiate(structure.voxels[index].gameObject, position, Quaternion.identity);
						// The parent is set before Spawn so the spawned voxel already sits under
						// it.
						voxel.transform.parent = parent;
						NetworkServer.Spawn(voxel);
					}
				}
			}
		}
	}
}
