/*
 * On Start, begins hosting right away and gives the manager a fixed id.
 */
using UnityEngine;

public class UILoginSample : MonoBehaviour
{
    public NetworkManagerSandbox manager;
    void Start()
    {
        manager.StartHost();
        manager.id = 咱.勖;
    }
}
