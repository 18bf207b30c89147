using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

// The game scene as a scene file would hold it: objects, prefabs, fields and assets, with blank
// placeholder art. Build it inside UnityHost.Load.
public static class GameScene
{
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }
    public static T Add<T>(string name, Transform parent = null) where T : Component => Node(name, parent).AddComponent<T>();
    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction click = null)
    {
        var b = Add<Button>(name, parent);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }
    static ItemTemplate Template(string name)
    {
        var t = ScriptableObject.CreateInstance<ItemTemplate>();
        t.name = name; t.image = new Sprite { name = name };
        UnityHost.AddResource(t);
        return t;
    }

    public static void Build(bool sample)
    {
        Add<Camera>("Main Camera").tag = "MainCamera";
        Add<EventSystem>("EventSystem");
        var canvas = Add<Canvas>("Canvas").transform;

        // items and the recipe under Resources
        var stone = Template("Stone"); var wood = Template("Wood");
        var recipe = ScriptableObject.CreateInstance<RecipeTemplate>();
        recipe.name = "Pickaxe"; recipe.result = Template("Pickaxe");
        UnityHost.SetField(recipe, "ingredients", new List<ItemTemplate> { stone, wood });
        UnityHost.AddResource(recipe);

        // prefabs
        var chunk = UnityHost.Prefab(Add<Chunk>("Chunk"));
        chunk.sizeXZ = 8;
        var itemDrop = UnityHost.Prefab(Add<NetworkIdentity>("ItemDrop")).gameObject;
        var crack = new Material(null) { name = "Crack" };
        var cracks = new Texture[10];
        for (int i = 0; i < cracks.Length; i++) cracks[i] = new Texture2D(1, 1) { name = "Crack" + i };
        var voxels = new List<GameObject>();
        foreach (var (name, tag) in new[] { ("Snow", 咱.凰), ("Stone", 咱.凱), ("Water", 咱.凲), ("Sand", 咱.凳),
            ("Grass", 咱.凴), ("Dirt", 咱.凵), ("Wood", 咱.凶), ("Leaves", 咱.凷) })
        {
            var v = Node(name);
            v.tag = tag;
            v.AddComponent<MeshRenderer>().sharedMaterial = new Material(null) { name = name };
            v.AddComponent<BoxCollider>().isTrigger = name == "Water";
            var voxel = v.AddComponent<Voxel>();
            UnityHost.SetField(voxel, "crackTextures", cracks);
            UnityHost.SetField(voxel, "crackMaterial", crack);
            UnityHost.SetField(voxel, "itemDrop", itemDrop);
            UnityHost.SetField(voxel, "chunkPrefab", chunk);
            voxels.Add(UnityHost.Prefab(v));
        }
        var player = Node("Player");
        player.tag = 咱.凬;
        player.transform.position = new Vector3(0, 50, 0);
        player.AddComponent<Player>();
        player.AddComponent<Chat>();
        player.AddComponent<FirstPersonControllerImproved>();
        UnityHost.Prefab(player);

        var pillar = ScriptableObject.CreateInstance<Structure>();
        pillar.name = "Tree"; pillar.width = 1; pillar.height = 3; pillar.depth = 1;
        pillar.voxels = new[] { voxels[6].GetComponent<Voxel>(), voxels[6].GetComponent<Voxel>(), voxels[7].GetComponent<Voxel>() };

        // network manager and world
        var manager = Add<NetworkManagerSandbox>("NetworkManager");
        manager.playerPrefab = player;
        manager.spawnPrefabs.AddRange(voxels);
        manager.spawnPrefabs.Add(chunk.gameObject);
        manager.spawnPrefabs.Add(itemDrop);
        var world = Add<WorldGenerator>("World");
        UnityHost.SetField(world, "chunkPrefab", chunk);
        UnityHost.SetField(world, "viewRangeInChunks", 3);
        UnityHost.SetField(world, "manager", manager);
        world.structures = new[] { new StructureSpawnInfo { structure = pillar, probability = 0.2f } };

        // login panel
        var login = Add<UILogin>("Login", canvas);
        login.manager = manager;
        manager.uiLogin = login;
        login.panel = Node("LoginPanel", login.transform);
        var lp = login.panel.transform;
        login.statusText = Add<Text>("Status", lp);
        login.nameInput = Add<InputField>("Name", lp);
        login.addressInput = Add<InputField>("Address", lp);
        login.addressInput.text = "localhost";
        login.loginButton = Button("Login", lp);
        login.hostButton = Button("Host", lp);
        login.dedicatedButton = Button("Dedicated", lp);
        login.cancelButton = Button("Cancel", lp);
        login.quitButton = Button("Quit", lp);

        if (sample) Add<UILoginSample>("LoginSample").manager = manager;
    }
}
