/*
 * On pointer enter, it instantiates the tooltip prefab at the slot and moves it under the
 * hierarchy's root, keeping its world position. It copies text into the instance's first Text
 * every frame. Pointer exit or disabling destroys the instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIShowToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject tooltipPrefab;
    public string text = "";
    GameObject current;

    public void OnPointerEnter(PointerEventData eventData)
    {
        current = Instantiate(tooltipPrefab, transform.position, Quaternion.identity);
        current.transform.SetParent(transform.root, true);
        // Called right away so the text is correct on the first frame.
        Update();
    }

    public void OnPointerExit(PointerEventData eventData) { Destroy(current); }

    // keep the text current while shown
    void Update()
    {
        if (current) current.GetComponentInChildren<Text>().text = text;
    }

    void OnDisable() { Destroy(current); }
}
