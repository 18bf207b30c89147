/*
 * Builds the whole scene in code. Build makes the camera, event system and canvas, and registers
 * the item templates and the one recipe as resources. It then makes the chunk, item drop, voxel
 * and player prefabs, and wires the network manager, world generator, login panel, the Hud panels
 * and chat. Every object goes through Node and Add, and SlotPrefab fills the fields the three slot
 * kinds share. The recipe and the template cache are static, so a later Build reuses the same
 * assets instead of making new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

// The game scene as a scene file would hold it: objects, prefabs, fields and assets, with blank
// placeholder art. Build it inside UnityHost.Load.
public static class GameScene
{
    /// <summary>
    /// Passing false for worldPositionStays keeps the new object's local transform at its defaults
    /// under the parent; a null parent leaves it at the root.
    /// </summary>
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }
    /// <summary>
    /// Each call makes a fresh object named after its component, so a second component on the same
    /// object needs AddComponent directly, as the slot and voxel code does.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component => Node(name, parent).AddComponent<T>();
    /// <summary>
    /// click is optional: the menu and pause buttons get their action here, while the login buttons
    /// are made without one.
    /// </summary>
    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction click = null)
    {
        var b = Add<Button>(name, parent);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }
    /// <summary>
    /// Made on the first Build only and kept across Build calls, together with the templates,
    /// because assets outlive scenes.
    /// </summary>
    static RecipeTemplate recipe;
    /// <summary>
    /// Every template made through Template lands here, and Build registers each entry as a
    /// resource right after the recipe is made.
    /// </summary>
    static readonly Dictionary<string, ItemTemplate> templates = new Dictionary<string, ItemTemplate>();
    /// <summary>
    /// Returns the cached template, or makes one whose name and blank sprite both carry the given
    /// name, so calling Template("Stone") twice yields the same instance.
    /// </summary>
    static ItemTemplate Template(string name)
    {
        if (!templates.TryGetValue(name, out var t))
        {
            templates[name] = t = ScriptableObject.CreateInstance<ItemTemplate>();
            t.name = name; t.image = new Sprite { name = name };
        }
        return t;
    }

    /// <summary>
    /// T is UIToolbarSlot, UIInventorySlot or UICraftingIngredientSlot. dynamic lets one body set
    /// the fields they share by name, so a field a kind lacks fails only at run time. The object's
    /// tag is the kind string, the same strings Player.Slots compares against.
    /// </summary>
    static GameObject SlotPrefab<T>(string kind, GameObject tooltip) where T : Component
    {
        var g = Node(kind);
        g.tag = kind;
        dynamic slot = g.AddComponent<T>();
        var tip = g.AddComponent<UIShowToolTip>();
        tip.tooltipPrefab = tooltip;
        slot.tooltip = tip;
        slot.dragAndDropable = g.AddComponent<UIDragAndDropable>();
        slot.image = Add<Image>("Image", g.transform);
        var overlay = Node("Amount", g.transform);
        slot.amountOverlay = overlay;
        var amount = Add<Text>("AmountText", overlay.transform);
        // Crafting ingredient slots take the text as amountOverlayText and get no Button; the
        // other two kinds take amountText and a Button component.
        if (slot is UICraftingIngredientSlot) slot.amountOverlayText = amount;
        else { slot.amountText = amount; slot.button = g.AddComponent<Button>(); }
        // Only toolbar slots get a hotkey label and a selection outline.
        if (slot is UIToolbarSlot) { slot.hotkeyText = Add<Text>("Hotkey", g.transform); slot.selectionOutline = Node("Outline", g.transform); }
        // Prefab takes the object out of the scene, so a slot only appears through the instances
        // the UI makes from it.
        return UnityHost.Prefab(g);
    }

    // game panel (hearts, toolbar), respawn, inventory with crafting, and pause panels
    static void Hud(Transform canvas)
    {
        // One tooltip prefab is shared by every slot kind and by the crafting result. It needs a
        // Text child because UIShowToolTip writes into the first Text found under the instance.
        var tooltip = Node("ToolTip");
        Add<Text>("Text", tooltip.transform);
        UnityHost.Prefab(tooltip);

        var game = Node("GamePanel", canvas);
        var hearts = Add<UIHearts>("Hearts", game.transform);
        hearts.content = hearts.transform;
        hearts.heartFull = new Sprite { name = "HeartFull" };
        hearts.heartEmpty = new Sprite { name = "HeartEmpty" };
        // Prefab returns the Image it was given, so .gameObject yields the heart prefab object.
        hearts.slotPrefab = UnityHost.Prefab(Add<Image>("Heart")).gameObject;
        var toolbar = Add<UIToolbar>("Toolbar", canvas);
        toolbar.panel = Node("ToolbarPanel", toolbar.transform);
        toolbar.content = toolbar.panel.transform;
        toolbar.slotPrefab = SlotPrefab<UIToolbarSlot>("ToolbarSlot", tooltip).GetComponent<UIToolbarSlot>();

        var respawn = Add<UIRespawn>("Respawn", canvas);
        // Panels made with active false start hidden; the respawn, main menu, pause and inventory
        // panels all do.
        respawn.panel = Node("RespawnPanel", respawn.transform, false);
        respawn.button = Add<Button>("RespawnButton", respawn.panel.transform);

        var menu = Add<MainMenu>("MainMenu", canvas);
        menu.panelGame = game;
        menu.panelMainMenu = Node("MainMenuPanel", menu.transform, false);
        Button("Play", menu.panelMainMenu.transform, menu.ClickedPlay);
        Button("Quit", menu.panelMainMenu.transform, menu.ClickedQuit);
        var email = Node("Email", menu.panelMainMenu.transform);
        email.AddComponent<Text>();
        // GoogleData gets its own root object rather than a child of the email text.
        email.AddComponent<ShowEmail>().data = Add<GoogleData>("GoogleData");

        var pause = Add<UIPause>("Pause", canvas);
        pause.panelPause = Node("PausePanel", pause.transform, false);
        // Pause reuses the main menu panel made above, so both components point at one object. The
        // blocks must keep this order, because the inventory block later reads pause.panelPause.
        pause.panelMainMenu = menu.panelMainMenu;
        Button("Quit", pause.panelPause.transform, pause.ClickedQuit);

        var inventory = Add<UIInventory>("Inventory", canvas);
        inventory.panel = Node("InventoryPanel", inventory.transform, false);
        inventory.panelGame = game;
        inventory.panelPause = pause.panelPause;
        var ip = inventory.panel.transform;
        inventory.inventoryContent = Node("InventoryContent", ip).transform;
        inventory.inventorySlotPrefab = SlotPrefab<UIInventorySlot>("InventorySlot", tooltip).GetComponent<UIInventorySlot>();
        inventory.craftingIngredientContent = Node("CraftingContent", ip).transform;
        inventory.craftingIngredientSlotPrefab = SlotPrefab<UICraftingIngredientSlot>("CraftingIngredientSlot", tooltip).GetComponent<UICraftingIngredientSlot>();
        // The crafting result is not made by SlotPrefab: it gets only drag and drop, an image and
        // a tooltip. Its tag CraftingResultSlot is the kind that CmdDragAndDrop treats as a craft.
        var result = Node("CraftingResultSlot", ip);
        result.tag = "CraftingResultSlot";
        inventory.craftingResultDragAndDropable = result.AddComponent<UIDragAndDropable>();
        inventory.craftingResultImage = result.AddComponent<Image>();
        inventory.craftingResultToolTip = result.AddComponent<UIShowToolTip>();
        inventory.craftingResultToolTip.tooltipPrefab = tooltip;
    }

    /// <summary>
    /// sample adds a UILoginSample wired to the manager at the end; Program passes true.
    /// </summary>
    public static void Build(bool sample)
    {
        // Tagged MainCamera so lookups of the main camera find it.
        Add<Camera>("Main Camera").tag = "MainCamera";
        Add<EventSystem>("EventSystem");
        var canvas = Add<Canvas>("Canvas").transform;

        // items and the recipe under Resources: assets outlive scenes, so they are made once
        if (recipe == null)
        {
            recipe = ScriptableObject.CreateInstance<RecipeTemplate>();
            recipe.name = "Pickaxe"; recipe.result = Template("Pickaxe");
            // ingredients is set by name through SetField, as the inspector would set a serialized
            // field, which also runs OnValidate if the recipe has one.
            UnityHost.SetField(recipe, "ingredients", new List<ItemTemplate> { Template("Stone"), Template("Wood") });
        }
        // Registration runs on every Build, but creation runs only once. UnityHost.Reset empties
        // the resource list, so registering just once would leave later builds without items.
        UnityHost.AddResource(recipe);
        foreach (var t in templates.Values) UnityHost.AddResource(t);

        // prefabs
        var chunk = UnityHost.Prefab(Add<Chunk>("Chunk"));
        // 8 instead of the class default 16, so each chunk spans 8 by 8 columns.
        chunk.sizeXZ = 8;
        // The item drop prefab is only a NetworkIdentity, registered as spawnable below.
        var itemDrop = UnityHost.Prefab(Add<NetworkIdentity>("ItemDrop")).gameObject;
        var crack = new Material(null) { name = "Crack" };
        // All voxel prefabs share one crack material and one array of ten crack textures.
        var cracks = new Texture[10];
        for (int i = 0; i < cracks.Length; i++) cracks[i] = new Texture2D(1, 1) { name = "Crack" + i };
        var voxels = new List<GameObject>();
        // voxels keeps this order, so voxels[6] is Wood and voxels[7] is Leaves, which the tree
        // structure below relies on.
        foreach (var (name, tag) in new[] { ("Snow", 咱.凰), ("Stone", 咱.凱), ("Water", 咱.凲), ("Sand", 咱.凳),
            ("Grass", 咱.凴), ("Dirt", 咱.凵), ("Wood", 咱.凶), ("Leaves", 咱.凷) })
        {
            var v = Node(name);
            v.tag = tag;
            v.AddComponent<MeshRenderer>().sharedMaterial = new Material(null) { name = name };
            // Only water gets a trigger collider, so it takes part in no physical collision.
            v.AddComponent<BoxCollider>().isTrigger = name == "Water";
            var voxel = v.AddComponent<Voxel>();
            // Each SetField also runs the voxel's OnValidate, if it has one, after setting that
            // field.
            UnityHost.SetField(voxel, "crackTextures", cracks);
            UnityHost.SetField(voxel, "crackMaterial", crack);
            UnityHost.SetField(voxel, "itemDrop", itemDrop);
            UnityHost.SetField(voxel, "chunkPrefab", chunk);
            voxels.Add(UnityHost.Prefab(v));
        }
        var player = Node("Player");
        // The player is tagged with 咱.凬 and starts 50 units above the origin.
        player.tag = 咱.凬;
        player.transform.position = new Vector3(0, 50, 0);
        player.AddComponent<Player>();
        player.AddComponent<Chat>();
        player.AddComponent<FirstPersonControllerImproved>();
        UnityHost.Prefab(player);

        var pillar = ScriptableObject.CreateInstance<Structure>();
        pillar.name = "Tree"; pillar.width = 1; pillar.height = 3; pillar.depth = 1;
        // width 1, height 3 and depth 1 give three entries: two Wood voxels, then one Leaves
        // voxel.
        pillar.voxels = new[] { voxels[6].GetComponent<Voxel>(), voxels[6].GetComponent<Voxel>(), voxels[7].GetComponent<Voxel>() };

        // network manager and world
        var manager = Add<NetworkManagerSandbox>("NetworkManager");
        manager.playerPrefab = player;
        // SpawnableVoxels later filters this list back down to the prefabs that carry a Voxel.
        manager.spawnPrefabs.AddRange(voxels);
        manager.spawnPrefabs.Add(chunk.gameObject);
        manager.spawnPrefabs.Add(itemDrop);
        var world = Add<WorldGenerator>("World");
        UnityHost.SetField(world, "chunkPrefab", chunk);
        // View range of 3 chunks.
        UnityHost.SetField(world, "viewRangeInChunks", 3);
        UnityHost.SetField(world, "manager", manager);
        // Chunk.OnStartServer rolls 0.2 once per chunk, so about one chunk in five tries to place
        // this structure.
        world.structures = new[] { new StructureSpawnInfo { structure = pillar, probability = 0.2f } };

        // login panel
        var login = Add<UILogin>("Login", canvas);
        login.manager = manager;
        // Manager and login panel refer to each other; the manager shows and hides the panel as
        // the client stops and logs in.
        manager.uiLogin = login;
        login.panel = Node("LoginPanel", login.transform);
        var lp = login.panel.transform;
        login.statusText = Add<Text>("Status", lp);
        login.nameInput = Add<InputField>("Name", lp);
        login.addressInput = Add<InputField>("Address", lp);
        // The address field is preset to localhost.
        login.addressInput.text = "localhost";
        login.loginButton = Button("Login", lp);
        login.hostButton = Button("Host", lp);
        login.dedicatedButton = Button("Dedicated", lp);
        login.cancelButton = Button("Cancel", lp);
        login.quitButton = Button("Quit", lp);

        Hud(canvas);

        var chat = Add<UIChat>("Chat", canvas);
        chat.panel = Node("ChatPanel", chat.transform);
        chat.messageInput = Add<InputField>("MessageInput", chat.panel.transform);
        chat.sendButton = Add<Button>("Send", chat.panel.transform);
        chat.scrollRect = Add<ScrollRect>("Scroll", chat.panel.transform);
        chat.content = Node("Content", chat.scrollRect.transform).transform;
        chat.textPrefab = UnityHost.Prefab(Add<Text>("Message")).gameObject;
        if (sample) Add<UILoginSample>("LoginSample").manager = manager;
    }
}
