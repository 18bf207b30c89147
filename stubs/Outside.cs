// Replacements of outside code that the scripts call: the CnControls virtual-input wrapper,
// IxmeVanUnityTools' secure random and two Standard Assets bases (camera follower, mouse look).
using System.Security.Cryptography;
using UnityEngine;

namespace CnControls
{
    // With no on-screen controls, virtual input is the engine's input.
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
        public static bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    }
}

namespace IxmeVanUnityTools
{
    public static class SecureRandom
    {
        public static int NextInt() => RandomNumberGenerator.GetInt32(int.MinValue, int.MaxValue);
    }
}

namespace UnityStandardAssets.Cameras
{
    public abstract class AbstractTargetFollower : MonoBehaviour { }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    [System.Serializable]
    public class MouseLook
    {
        public void SetCursorLock(bool value)
        {
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }
}
