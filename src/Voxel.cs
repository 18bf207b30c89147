/*
 * A networked block with synced health. The server lowers health through the setter, which clamps
 * it. At zero the setter spawns a drop, marks the cell empty, generates the neighbours and
 * destroys the block; below maximum it schedules Recover to refill health. Clients turn each
 * health update into a crack texture overlay through OnHpHook. Each instance registers itself by
 * position in the static instantiated map, and on the server it also looks up its Chunk.
 * OnSerialize and OnDeserialize carry healthMax under dirty bit 1 and _health under dirty bit 2.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;

[RequireComponent(typeof(UNETOnDestroyFix))]
[RequireComponent(typeof(NetworkProximityCheckerVoxel))]
public class Voxel : NetworkBehaviour
{
    [HeaderAttribute("Health")]
    [SerializeField, FormerlySerializedAs("hpMax"), SyncVar] private int healthMax = 5;
    /// <summary>
    /// Seconds without another hit before Recover restores full health; each new hit restarts this
    /// delay.
    /// </summary>
    [SerializeField] private float recoverAfter = 1;
    /// <summary>
    /// Indexed by health ratio in OnHpHook; with 10 entries each one covers a tenth of healthMax.
    /// </summary>
    [SerializeField] private Texture[] crackTextures = new Texture[10];
    /// <summary>
    /// Raw synced value; written through Network_health so the hook and dirty bit 2 are handled.
    /// </summary>
    [SyncVar(hook = "OnHpHook")] int _health;
    public int health
    {
        // Min guards against a stored value above healthMax, for example after healthMax is
        // lowered.
        get
        {
            // 生命值不超过最大值
            return Mathf.Min(_health, healthMax);
        }
        set
        {
            // Blocks at or below WorldGenerator's bottom never drop under 1 and so can't be
            // destroyed; all others clamp to 0..healthMax.
            int min = transform.position.y > WorldGenerator.singleton.bottom ? 0 : 1;
            Network_health = Mathf.Clamp(value, min, healthMax);

            // 死亡
            if (isServer && _health == 0)
            {
                // 创建一个道具通过道具脚本实例化游戏对象
                if (itemDrop != null)
                {
                    GameObject drop = Instantiate(itemDrop, transform.position + VoxelUtils.RandVec3XZ()*0.5f, itemDrop.transform.rotation);
                    // Spawn makes the drop appear on clients as well; Instantiate alone only
                    // creates it on the server.
                    NetworkServer.Spawn(drop);
                }

                // 将该位置标记为已修改的空单元格
                WorldGenerator.singleton.modified[transform.position] = null;

                // 删除体素源时，查找直接邻居并生成它们
                WorldGenerator.singleton.VoxelGenerateDirectNeighbors(transform.position);
                // Destroy comes last because the map update and neighbour generation above still
                // read this transform's position.
                NetworkServer.Destroy(gameObject);
            }
            else if (_health < healthMax)
            {
                // 一段时间后恢复体素
                CancelInvoke(nameof(Recover));
                // CancelInvoke keeps only one Recover pending, so each hit pushes recovery back:
                // with recoverAfter 1, a hit at 0s schedules 1s, and a second hit at 0.5s moves it
                // to 1.5s.
                Invoke(nameof(Recover), recoverAfter);
            }
        }
    }

    [Header("Chunking")]
    [HideInInspector] public Chunk associatedChunk;       
    [SerializeField] private Material crackMaterial;                         
    [SerializeField] private LayerMask chunkLayers;                          
    [SerializeField] private GameObject itemDrop;                           
    /// <summary>
    /// Used only for RoundToChunkPosition, which maps a voxel position to its chunk key.
    /// </summary>
    [SerializeField] private Chunk chunkPrefab;                             
    [HideInInspector] public NetworkIdentity netIdentity;


    // 所有已实例化的体素，按位置查找
    public static Dictionary<Vector3, Voxel> instantiated = new Dictionary<Vector3, Voxel>();




    void Awake()
    {
        // 缓存组件
        netIdentity = GetComponent<NetworkIdentity>();

        // 在世界中注册体素
        // 如果位置超出范围，直接销毁
        if (NetworkServer.active) // isServer only gets set after Awake
        {
            // Voxels above WorldGenerator's top are destroyed before they register, so they never
            // enter instantiated.
            if (transform.position.y > WorldGenerator.singleton.top)
            {
                NetworkServer.Destroy(gameObject);
                return;
            }
        }
        // A later voxel at the same position overwrites this entry; OnDestroy then checks
        // ownership before removing it.
        instantiated[transform.position] = this; // Voxel Awake会一直被调用，符合预期

        // 仅在服务器上缓存的块
        if (NetworkServer.active) FindChunk();
    }
    void OnDestroy()
    {
        // 从字典中删除体素
        // 只有当它当前指向这个体素时
        // 因为该位置有时已包含另一个体素
        if (instantiated.ContainsKey(transform.position) && instantiated[transform.position] == this)
            instantiated.Remove(transform.position);
    }
    /// <summary>
    /// With healthMax above 0, setting full health hits neither setter branch, so nothing is
    /// destroyed or scheduled.
    /// </summary>
    public override void OnStartServer()
    {
        // server resets on every start
        // full hp
        health = healthMax;
    }

    // caching //////////////////////////////////////////////////////////
    void FindChunk()
    {
        // find the chunk associated with this voxel by its position
        // chunk position might not equal voxel position, so RoundTo...
        Vector3 chunkPos = chunkPrefab.RoundToChunkPosition(transform.position);
        // With no chunk at the rounded key, associatedChunk stays null and only a warning is
        // logged.
        if (Chunk.chunks.ContainsKey(chunkPos))
            associatedChunk = Chunk.chunks[chunkPos];
        else Debug.LogWarning("Can't find a chunk for this voxel: " + name);
    }

    // voxel crack texture //////////////////////////////////////////////
    [Client]
    void DisableCrack()
    {
        // This check returns early when no client is running, as on a dedicated server.
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'DisableCrack' called on server");
            return;
        }

        Renderer rend = GetComponent<Renderer>();
        // Two materials mean the crack overlay is present; it is destroyed and only the base
        // material is kept.
        if (rend.materials.Length == 2)
        {
            Destroy(rend.materials[1]);
            rend.materials = new Material[] { rend.materials[0] };
        }
    }

    [Client]
    void SetCrack(Texture tex)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'SetCrack' called on server");
            return;
        }

        Renderer rend = GetComponent<Renderer>();
        // Adds the crack material as a second slot the first time; later calls only change its
        // texture.
        if (rend.materials.Length == 1)
            rend.materials = new Material[] { rend.materials[0], crackMaterial };
        rend.materials[1].mainTexture =  tex;
    }
    [Client]
    void OnHpHook(int value)
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'OnHpHook' called on server");
            return;
        }

        // Values outside 0..healthMax are ignored and leave the current overlay unchanged.
        if (0 <= value && value <= healthMax)
        {
            if (value == healthMax)
                DisableCrack();
            else
            {
                // 计算实际比率
                // 以创建结果的裂缝纹理
                // 避免除以零，以防万一
                float ratio = (value != 0 && healthMax != 0) ? (float)value / healthMax : 0;
                // 计算每个条带对应的比率
                float strideratio = 1f / crackTextures.Length;
                // 得到阶跃值，并四舍五入以补偿浮点表示误差
                int stride = Mathf.RoundToInt(ratio / strideratio);
                // Example with healthMax 5 and 10 textures: value 3 gives ratio 0.6 and stride 6.
                // Value 19 of 20 gives 9.5, which rounds to 10, so Min caps it at the last index,
                // 9.
                stride = Mathf.Min(stride, crackTextures.Length - 1);
                // 设置开裂纹理
                SetCrack(crackTextures[stride]);
            }
        }
    }

    [Server]
    void Recover()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'Recover' called on client");
            return;
        }

        // A disabled component skips recovery and keeps its damage.
        if (enabled && health < healthMax)
            health = healthMax;
    }

    // editor ///////////////////////////////////////////////////////////
    void OnValidate()
    {
    }
    private void UNetVersion()
    {}
    /// <summary>
    /// The setter marks dirty bit 1 so the next OnSerialize sends healthMax.
    /// </summary>
    public int NetworkhealthMax
    {
        get { return healthMax; }
        [param:In]
        set { SetSyncVar(value, ref healthMax, 1U); }
    }
    public int Network_health
    {
        get { return _health; }
        [param:In]
        set
        {
            // When a local client runs in the same process as the server, the hook is called here
            // so the host also shows the crack; the guard stops re-entry while the hook runs.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                this.OnHpHook(value);
                base.syncVarHookGuard = false;
            }
            // Stores the value and marks dirty bit 2 so the next OnSerialize sends it.
            base.SetSyncVar(value, ref _health, 2U);
        }
    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // The initial state writes both fields in a fixed order, matching the initialState branch
        // of OnDeserialize.
        if (forceAll)
        {
            writer.WritePackedUInt32((uint) this.healthMax);
            writer.WritePackedUInt32((uint) this._health);
            return true;
        }
        // Otherwise the dirty mask is written once, first, followed only by the fields whose bits
        // are set; if only health changed, that is mask 2, then _health.
        bool wroteField = false;
        if ((base.syncVarDirtyBits & 1) != 0)
        {
            if (!wroteField)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteField = true;
            }
            writer.WritePackedUInt32((uint) this.healthMax);
        }
        if ((base.syncVarDirtyBits & 2) != 0)
        {
            if (!wroteField)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteField = true;
            }
            writer.WritePackedUInt32((uint) this._health);
        }
        // The mask is written even when nothing is dirty, so the reader always finds one; the
        // return value tells whether any field followed.
        if (!wroteField)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return wroteField;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.healthMax = (int) reader.ReadPackedUInt32();
            this._health = (int) reader.ReadPackedUInt32();
            return;
        }
        // The mask decides which values follow, read in the same order that OnSerialize writes
        // them.
        int dirtyBits = (int) reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            this.healthMax = (int) reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 2) != 0)
        {
            // Health updates go through OnHpHook, which redraws the crack, and are then stored.
            int value = (int) reader.ReadPackedUInt32();
            this.OnHpHook(value);
            this._health = value;
        }
    }
}
