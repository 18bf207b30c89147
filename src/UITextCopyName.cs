using UnityEngine;
using UnityEngine.UI;

// automatically copies name of target gameobject
public class UITextCopyName : MonoBehaviour
{
    public GameObject source;

    void Update()
    {
        // Copied every frame, so a renamed source shows up right away.
        GetComponent<Text>().text = source.name;
    }
}
