using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIRespawn : MonoBehaviour
{
    public GameObject panel;
    public Button button;

    void Update()
    {
        // show respawn panel only if dead
        Player player = VoxelUtils.ClientLocalPlayer();
        if (player == null) return;
        // Health is exactly zero only while dead, so the panel hides again once health rises.
        panel.SetActive(player.health == 0);

        // click button to call Cmd to respawn
        button.onClick.SetListener(() => { player.CallCmdRespawn(); });
    }
}
