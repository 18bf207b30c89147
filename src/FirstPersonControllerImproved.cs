/*
 * Holds a MouseLook instance; the player prefab gets this component.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class FirstPersonControllerImproved : MonoBehaviour
{
    public MouseLook mouseLook = new MouseLook();
}
