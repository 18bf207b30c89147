/*
 * Round-trips login messages, the generated sync-list code and a voxel's full and dirty-only state
 * through NetworkWriter and NetworkReader. It also checks that a loading bar starts from its
 * image's fill, that ProtectedVector3 keeps its values and arithmetic, and that recipes match slot
 * by slot. Each round trip writes into one writer and reads the bytes back into a fresh object, so
 * the write and read sides must handle fields in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class BuildTests : SceneTest
{
    /// <summary>
    /// Each round trip makes a new writer and passes it here, so every reader starts at the first
    /// byte of that round's data.
    /// </summary>
    static NetworkReader Reader(NetworkWriter w) => new NetworkReader(w.ToArray());

    [Fact]
    public void LoginMessagesRoundTrip()
    {
        var w = new NetworkWriter();
        // The non-ASCII character in the id checks that strings survive the round trip intact, and
        // LoginOkMsg is written right after it in the same buffer.
        new LoginMsg { id = "ü-name" }.Serialize(w);
        new LoginOkMsg().Serialize(w);
        var r = Reader(w);
        var msg = new LoginMsg();
        msg.Deserialize(r);
        new LoginOkMsg().Deserialize(r);
        Assert.Equal("ü-name", msg.id);
        // Reading one more byte must hit the end, which shows the two Deserialize calls consumed
        // exactly the bytes the two Serialize calls wrote.
        Assert.Throws<System.IO.EndOfStreamException>(() => r.ReadByte());
    }

    [Fact]
    public void SyncListItemRoundTripsThroughGeneratedCode()
    {
        var list = new SyncListItem();
        list.Add(new Item { name = "Stone", valid = true, amount = 300 });
        list.Add(new Item { name = "" });
        var w = new NetworkWriter();
        GeneratedNetworkCode._WriteStructSyncListItem_None(w, list);
        var copy = new SyncListItem();
        // The copy starts with a stale entry, so equality after reading shows the reader replaces
        // the list's contents instead of appending to them.
        copy.Add(new Item { name = "stale", valid = true });
        GeneratedNetworkCode._ReadStructSyncListItem_None(Reader(w), copy);
        Assert.Equal(list.ToList(), copy.ToList());
    }

    [Fact]
    public void VoxelSerializesInitialStateAndDirtyFields()
    {
        var voxel = new GameObject("v").AddComponent<Voxel>();
        voxel.NetworkhealthMax = 7;
        voxel.Network_health = 3;
        var w = new NetworkWriter();
        // An initial-state write is expected to report data, and the copy is expected to come out
        // with healthMax 7 and health 3.
        Assert.True(voxel.OnSerialize(w, true));
        var copy = new GameObject("c").AddComponent<Voxel>();
        copy.OnDeserialize(Reader(w), true);
        Assert.Equal((7, 3), (copy.NetworkhealthMax, copy.health));

        // With no dirty fields a delta write is expected to return false and leave a single 0
        // byte.
        voxel.ClearAllDirtyBits();
        w = new NetworkWriter();
        Assert.False(voxel.OnSerialize(w, false));
        Assert.Equal(new byte[] { 0 }, w.ToArray());
        // Changing only healthMax makes a delta write carry the new 9 while the copy keeps its
        // health of 3.
        voxel.NetworkhealthMax = 9;
        w = new NetworkWriter();
        Assert.True(voxel.OnSerialize(w, false));
        copy.OnDeserialize(Reader(w), false);
        Assert.Equal((9, 3), (copy.NetworkhealthMax, copy.health));
    }

    [Fact]
    public void LoadingInfoInitStartsFromTheImageFill()
    {
        // Frame(2) advances time before Init, so the expected NextDelay of 3.5 is the 1.5 Delay
        // added on top of that time, and Value is taken from the image's fillAmount of 0.3.
        UnityHost.Frame(2);
        var ui = new GameObject("ui").AddComponent<RectTransform>();
        ui.gameObject.AddComponent<Image>().fillAmount = 0.3f;
        var info = new LoadingUIInfo { UI = ui, Delay = 1.5f, m_Type = LoadingEffectType.Filled };
        info.Init();
        Assert.Equal((3.5f, 0.3f), (info.NextDelay, info.Value));
    }

    [Fact]
    public void ProtectedVector3KeepsValuesUnderDifferentSecrets()
    {
        var v = new Vector3(1.5f, -2, 3);
        // Two separate conversions of the same vector must compare equal, hash alike, add to v * 2
        // and subtract to zero, while a 0.1 change in z must break equality.
        ProtectedVector3 a = v, b = v;
        Assert.Equal(v, (Vector3)a);
        Assert.True(a == b && a.Equals(b) && a == v && a.GetHashCode() == b.GetHashCode());
        Assert.True(a + b == v * 2 && a - b == Vector3.zero);
        Assert.False(a == (ProtectedVector3)new Vector3(1.5f, -2, 3.1f));
    }

    [Fact]
    public void RecipesMatchByPositionAndNameAndArePaddedToRecipeSize()
    {
        UnityHost.Load(() => GameScene.Build(sample: false));
        var recipe = RecipeTemplate.dict["Pickaxe"];
        Item stone = new Item(ItemTemplate.dict["Stone"], 1), wood = new Item(ItemTemplate.dict["Wood"], 2), none = new Item();
        // Pickaxe wants Stone then Wood in the first two slots with the rest empty. Swapped order,
        // an extra stone and a list of only two entries all fail.
        Assert.True(recipe.CanCraftWith(new List<Item> { stone, wood, none, none }));
        Assert.False(recipe.CanCraftWith(new List<Item> { wood, stone, none, none }));
        Assert.False(recipe.CanCraftWith(new List<Item> { stone, wood, stone, none }));
        Assert.False(recipe.CanCraftWith(new List<Item> { stone, wood }));

        var empty = ScriptableObject.CreateInstance<RecipeTemplate>();
        var ingredients = new List<ItemTemplate> { null, null, null, null, null, null };
        // SetField is expected to make the recipe resize this same list in place to recipeSize:
        // six entries are trimmed here, and a single entry below is padded up.
        UnityHost.SetField(empty, "ingredients", ingredients);
        Assert.Equal(RecipeTemplate.recipeSize, ingredients.Count);
        // A recipe whose ingredients are all null is expected never to craft, even from all-empty
        // slots.
        Assert.False(empty.CanCraftWith(new List<Item> { none, none, none, none }));
        ingredients = new List<ItemTemplate> { null };
        UnityHost.SetField(empty, "ingredients", ingredients);
        Assert.Equal(RecipeTemplate.recipeSize, ingredients.Count);
    }
}
