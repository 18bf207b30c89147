using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class WorldGenerator : NetworkBehaviour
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

	private Dictionary<Vector2, int> heightCache;

	public Dictionary<Vector3, GameObject> modified;

	private GameObject snowVoxel;

	private GameObject stoneVoxel;

	private GameObject waterVoxel;

	private GameObject sandVoxel;

	private GameObject grassVoxel;

	private GameObject dirtVoxel;

	private GameObject additionalVoxel1;

	private GameObject additionalVoxel2;

	public static WorldGenerator singleton;

	public WorldGenerator()
	{
		heightCache = new Dictionary<Vector2, int>();
		modified = new Dictionary<Vector3, GameObject>();
	}

	private void Awake()
	{
		singleton = this;
	}

	public void Start()
	{
		List<GameObject> list = manager.SpawnableVoxels();
		snowVoxel = list.Find((GameObject v) => v.tag == 咱.凰);
		// A missing prefab is only logged. The field stays null and VoxelPredictAt then yields no
		// block for that band.
		if (snowVoxel == null)
		{
			Debug.LogError(咱.凜);
		}
		stoneVoxel = list.Find((GameObject v) => v.tag == 咱.凱);
		if (stoneVoxel == null)
		{
			Debug.LogError(咱.凝);
		}
		waterVoxel = list.Find((GameObject v) => v.tag == 咱.凲);
		if (waterVoxel == null)
		{
			Debug.LogError(咱.凞);
		}
		sandVoxel = list.Find((GameObject v) => v.tag == 咱.凳);
		if (sandVoxel == null)
		{
			Debug.LogError(咱.凟);
		}
		grassVoxel = list.Find((GameObject v) => v.tag == 咱.凴);
		if (grassVoxel == null)
		{
			Debug.LogError(咱.几);
		}
		dirtVoxel = list.Find((GameObject v) => v.tag == 咱.凵);
		if (dirtVoxel == null)
		{
			Debug.LogError(咱.凡);
		}
		additionalVoxel1 = list.Find((GameObject v) => v.tag == 咱.凶);
		if (additionalVoxel1 == null)
		{
			Debug.LogError(咱.凢);
		}
		additionalVoxel2 = list.Find((GameObject v) => v.tag == 咱.凷);
		if (additionalVoxel2 == null)
		{
			Debug.LogError(咱.凣);
		}
		if (base.isServer)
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
		return Mathf.PerlinNoise((float)(seed + x) * frequency, (float)(seed + y) * frequency) * amplitude;
	}

	public static int Octave(int x, int y, int seed, float frequency, float amplitude, int n)
	{
		int num = 0;
		for (int i = 1; i <= n; i++)
		{
			float num2 = Noise(x, y, seed, frequency / (float)(i * 2), amplitude * (float)(i * 2));
			num += Mathf.RoundToInt(num2);
		}
		// Each layer i samples at frequency / 2i and scales by 2i, so later layers are smoother
		// but weigh more. With 7 octaves and amplitude 1 the layers add up to at most about
		// 2+4+...+14 = 56 before rounding.
		return num;
	}

	public int SampleAt(int x, int z, int bottom, int top)
	{
		Vector2 key = new Vector2(x, z);
		// The cache is keyed by column only, so the bounds passed on later calls, and later
		// changes to seed or frequency, do not alter a height already stored.
		if (!heightCache.ContainsKey(key))
		{
			int num = Octave(x, z, seed, frequency, 1f, octaves);
			// Heights are raised to waterThresh before clamping. With the defaults every column
			// height lies in 20..48.
			num = Mathf.Max(waterThresh, num);
			heightCache[key] = Mathf.Clamp(num, bottom, top);
		}
		return heightCache[key];
	}

	public GameObject VoxelPredictAt(int x, int y, int z)
	{
		Vector3 key = new Vector3(x, y, z);
		// Recorded edits override the generated terrain. The return value is a prefab, not a
		// spawned instance.
		if (modified.ContainsKey(key))
		{
			return modified[key];
		}
		int num = SampleAt(x, z, bottom, top);
		if (y > num)
		{
			return null;
		}
		// The bottom layer is stone in every band, even under water.
		if (y == bottom)
		{
			return stoneVoxel;
		}
		if (num <= waterThresh)
		{
			return waterVoxel;
		}
		if (num <= sandThresh)
		{
			// A sand column's top block at waterThresh + 1 is left empty when any side neighbour
			// is a water column. With the defaults, a height-21 column next to a height-20 column
			// has no block at y = 21.
			if (y == waterThresh + 1 && (SampleAt(x - 1, z, bottom, top) == waterThresh || SampleAt(x + 1, z, bottom, top) == waterThresh || SampleAt(x, z - 1, bottom, top) == waterThresh || SampleAt(x, z + 1, bottom, top) == waterThresh))
			{
				return null;
			}
			return sandVoxel;
		}
		if (num <= dirtThresh)
		{
			return (y >= num) ? grassVoxel : dirtVoxel;
		}
		if (y == num && y >= snowThresh)
		{
			return snowVoxel;
		}
		return stoneVoxel;
	}

	[Server]
	public bool VoxelPredictOcclusionAt(int x, int y, int z)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.処);
			return false;
		}
		// A position counts as hidden only when all six neighbours are predicted solid and
		// non-trigger. Every prefab returned here must carry a Collider.
		GameObject gameObject = VoxelPredictAt(x, y, z + 1);
		if (gameObject == null || gameObject.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject gameObject2 = VoxelPredictAt(x, y, z - 1);
		if (gameObject2 == null || gameObject2.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject gameObject3 = VoxelPredictAt(x - 1, y, z);
		if (gameObject3 == null || gameObject3.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject gameObject4 = VoxelPredictAt(x + 1, y, z);
		if (gameObject4 == null || gameObject4.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		GameObject gameObject5 = VoxelPredictAt(x, y + 1, z);
		if (gameObject5 == null || gameObject5.GetComponent<Collider>().isTrigger)
		{
			return false;
		}
		// At the bottom layer nothing below is checked, so the floor counts as closed from
		// beneath.
		if (y > bottom)
		{
			GameObject gameObject6 = VoxelPredictAt(x, y - 1, z);
			if (gameObject6 == null || gameObject6.GetComponent<Collider>().isTrigger)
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
		if (Voxel.instantiated.ContainsKey(new Vector3(x, y, z)))
		{
			return Voxel.instantiated[new Vector3(x, y, z)].gameObject;
		}
		GameObject gameObject = VoxelPredictAt(x, y, z);
		if (gameObject != null)
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject, new Vector3(x, y, z), Quaternion.identity);
			NetworkServer.Spawn(gameObject2);
			return gameObject2;
		}
		return null;
	}

	public List<Vector3> DirectNeighborPositions(Vector3 center)
	{
		List<Vector3> list = new List<Vector3>();
		list.Add(center + Vector3.forward);
		list.Add(center + Vector3.back);
		list.Add(center + Vector3.left);
		list.Add(center + Vector3.right);
		list.Add(center + Vector3.up);
		list.Add(center + Vector3.down);
		return list;
	}

	[Server]
	public void VoxelGenerateDirectNeighbors(Vector3 pos)
	{
		if (!NetworkServer.active)
		{
			Debug.LogWarning(咱.凩);
			return;
		}
		List<Vector3> list = DirectNeighborPositions(pos);
		foreach (Vector3 item in list)
		{
			// Existing voxels are kept, so only gaps are filled.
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
		if (!Voxel.instantiated.ContainsKey(pos))
		{
			return;
		}
		List<Vector3> list = DirectNeighborPositions(pos);
		foreach (Vector3 item in list)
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
		foreach (KeyValuePair<Vector3, Chunk> chunk in Chunk.chunks)
		{
			// Player sets are rebuilt every frame, so a chunk lists only the players currently in
			// range.
			chunk.Value.players.Clear();
		}
		GameObject[] array = GameObject.FindGameObjectsWithTag(咱.凬);
		foreach (GameObject gameObject in array)
		{
			Player component = gameObject.GetComponent<Player>();
			Vector3 position = chunkPrefab.RoundToChunkPosition(gameObject.transform.position);
			// Offsets run from (int)(-range / 2f) to range / 2. Both 5 and 4 give -2..2, which is
			// 5 chunks per axis.
			for (int j = (int)((float)(-viewRangeInChunks) / 2f); j <= viewRangeInChunks / 2; j++)
			{
				for (int k = (int)((float)(-viewRangeInChunks) / 2f); k <= viewRangeInChunks / 2; k++)
				{
					Vector3 vector = new Vector3(position.x + (float)(chunkPrefab.sizeXZ * j), position.y, position.z + (float)(chunkPrefab.sizeXZ * k));
					if (!Chunk.chunks.ContainsKey(vector))
					{
						GameObject gameObject2 = UnityEngine.Object.Instantiate(chunkPrefab.gameObject, vector, Quaternion.identity);
						NetworkServer.Spawn(gameObject2);
					}
					// The indexer relies on the newly spawned chunk already being in Chunk.chunks.
					// Otherwise it throws KeyNotFoundException.
					Chunk.chunks[vector].players.Add(component);
				}
			}
		}
	}

	public bool CanFitStructureAt(Structure structure, int x, int y, int z)
	{
		// The footprint is centred on x and z with its base at y. For width 5 at x = 10 the
		// footprint covers 8..12; for width 4 it covers 8..11.
		int num = x - structure.width / 2;
		int num2 = num + structure.width;
		int num3 = y;
		int num4 = num3 + structure.height;
		int num5 = z - structure.depth / 2;
		int num6 = num5 + structure.depth;
		// A structure may not reach top, so its highest layer must be below top.
		if (num4 > top)
		{
			return false;
		}
		for (int i = num; i < num2; i++)
		{
			for (int j = num3; j < num4; j++)
			{
				for (int k = num5; k < num6; k++)
				{
					Vector3 key = new Vector3(i, j, k);
					if (Voxel.instantiated.ContainsKey(key) && Voxel.instantiated[key] != null)
					{
						return false;
					}
					Vector3 key2 = chunkPrefab.RoundToChunkPosition(key);
					// Cells in chunks that are not loaded also reject the placement.
					if (!Chunk.chunks.ContainsKey(key2))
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
		for (int i = 0; i < structure.width; i++)
		{
			for (int j = 0; j < structure.height; j++)
			{
				for (int k = 0; k < structure.depth; k++)
				{
					int index = structure.CalcIndex(i, j, k);
					// Empty structure cells are skipped and leave existing blocks alone.
					if (!(structure.voxels[index] == null))
					{
						// These offsets match CanFitStructureAt, so a checked position spawns the
						// same box. This method does not check the fit itself.
						Vector3 position = new Vector3(x - structure.width / 2 + i, y + j, z - structure.depth / 2 + k);
						GameObject gameObject = UnityEngine.Object.Instantiate(structure.voxels[index].gameObject, position, Quaternion.identity);
						gameObject.transform.parent = parent;
						NetworkServer.Spawn(gameObject);
					}
				}
			}
		}
	}
}
