using UnityEngine;
using UnityEngine.UI;

public class UIHearts : MonoBehaviour 
{
	public Transform content;
    public Sprite heartEmpty;
    public Sprite heartFull;
    public GameObject slotPrefab;

	void Update ()
    {
        // show local player health in heart slots
        Player player = VoxelUtils.ClientLocalPlayer();
        // With no local player yet, there is no health to show.
        if (!player)
        {
            return;
        }

        // instantiate/destroy enough slots
        UIUtils.BalancePrefabs(slotPrefab, player.healthMax, content);

        // refresh all
        for (int i = 0; i < player.healthMax; ++i)
        {
            // show full or empty
            Transform slot = content.GetChild(i);
            // Hearts fill from the left; health 3 of max 5 shows three full and two empty.
            slot.GetComponent<Image>().sprite = player.health > i ? heartFull : heartEmpty;
        }
    }
}
