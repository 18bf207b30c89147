/*
 * Tests drive a Unity game scene frame by frame through UnityHost and check the login flow and
 * player networking. A sample scene hosts on its own and logs the player in, while a non-sample
 * scene waits for the login panel's buttons to start, cancel or quit. Player state is checked by
 * serializing through NetworkWriter and reading it back with NetworkReader. Every test rebuilds
 * the scene with GameScene.Build, so assertions depend on exactly how many frames have run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class SessionTests : SceneTest
{
    [Fact]
    public void SampleHostsAndThePlayerLogsInWithItsId()
    {
        UnityHost.Load(() => GameScene.Build(sample: true));
        var login = Find<UILogin>();
        // After one frame the server is active but the client is still connecting with the panel
        // shown; the second frame completes the login and hides it.
        UnityHost.Frame();
        Assert.True(NetworkServer.active && login.manager.IsConnecting());
        Assert.True(login.panel.activeSelf);
        UnityHost.Frame();
        var player = VoxelUtils.ClientLocalPlayer();
        Assert.Equal(咱.勖, player.name);
        Assert.True(player.isLocalPlayer && player.isServer);
        Assert.False(login.manager.IsConnecting());
        Assert.False(login.panel.activeSelf);
    }

    [Fact]
    public void LoginPanelStartsClientAndHostWithTheNameItHolds()
    {
        UnityHost.Load(() => GameScene.Build(sample: false));
        var login = Find<UILogin>();
        var manager = login.manager;
        login.nameInput.text = "alice";
        login.addressInput.text = "localhost";
        // One frame is needed before the manager picks up the text of the name and address fields.
        UnityHost.Frame();
        Assert.Equal(("alice", "localhost"), (manager.id, manager.networkAddress));
        Assert.False(login.cancelButton.gameObject.activeSelf);

        login.loginButton.onClick.Invoke();
        // Two frames let the client attempt reach the state showing 咱.勗, and while it runs all
        // three start buttons stay disabled.
        UnityHost.Frames(2);
        Assert.Equal(咱.勗, login.statusText.text);
        Assert.False(login.loginButton.interactable || login.hostButton.interactable || login.dedicatedButton.interactable);
        login.cancelButton.onClick.Invoke();
        UnityHost.Frame();
        Assert.Equal("", login.statusText.text);
        Assert.True(login.hostButton.interactable && !login.cancelButton.gameObject.activeSelf);

        login.hostButton.onClick.Invoke();
        UnityHost.Frames(2);
        Assert.Equal("alice", VoxelUtils.ClientLocalPlayer().name);
        Assert.False(login.panel.activeSelf);
        // Stopping the client shows the panel again at once, with no extra frame.
        manager.StopClient();
        Assert.True(login.panel.activeSelf);

        login.quitButton.onClick.Invoke();
        Assert.True(UnityHost.quitRequested);
    }

    [Fact]
    public void PlayerSerializesItsListsAndDirtySyncVars()
    {
        var player = Host();
        player.inventory[2] = new Item(ItemTemplate.dict["Stone"], 300);
        player.NetworkhealthMax = 8;
        var w = new NetworkWriter();
        // With initialState true the full state is written, including the inventory and crafting
        // lists and every SyncVar.
        player.OnSerialize(w, true);
        var copy = new GameObject("copy").AddComponent<Player>();
        copy.OnDeserialize(new NetworkReader(w.ToArray()), true);
        // Empty slots are compared as "" because the original may hold null names while the copy
        // reads them back as "".
        Assert.Equal(player.inventory.Select(i => i.name ?? ""), copy.inventory.Select(i => i.name));
        Assert.Equal((300, RecipeTemplate.recipeSize, 8), (copy.inventory[2].amount, copy.craftingItems.Count, copy.healthMax));

        // Clearing dirty bits makes the next non-initial serialize carry only the toolbar change,
        // so healthMax 8 survives from the earlier full sync.
        player.ClearAllDirtyBits();
        player.CallCmdToolbarSelect(4);
        w = new NetworkWriter();
        Assert.True(player.OnSerialize(w, false));
        copy.OnDeserialize(new NetworkReader(w.ToArray()), false);
        Assert.Equal((4, 8), (copy.toolbarSelection, copy.healthMax));
    }
}
