/*
 * Small UI helpers. They keep a container's children at a given count, report whether a focused
 * input field is selected, clear the selection, and replace a UnityEvent's listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UIUtils
{
    // instantiate or destroy children of parent until there are exactly 'amount'
    public static void BalancePrefabs(GameObject prefab, int amount, Transform parent)
    {
        // Adds copies until the count reaches amount, then destroys from the last index down. With
        // 5 children and amount 3, indices 4 and 3 go.
        for (int i = parent.childCount; i < amount; ++i)
            Object.Instantiate(prefab).transform.SetParent(parent, false);
        for (int i = parent.childCount - 1; i >= amount; --i)
            Object.Destroy(parent.GetChild(i).gameObject);
    }

    public static bool AnyInputActive()
    {
        // With no event system or nothing selected, the result is false rather than an exception.
        GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
        InputField input = selected != null ? selected.GetComponent<InputField>() : null;
        return input != null && input.isFocused;
    }

    // deselecting while a mouse button is held would break a click on the selected element
    public static void DeselectCarefully()
    {
        if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2))
            EventSystem.current.SetSelectedGameObject(null);
    }

    public static void SetListener(this UnityEvent uEvent, UnityAction call)
    {
        // RemoveAllListeners removes only listeners added from code, so listeners set in the
        // inspector stay.
        uEvent.RemoveAllListeners();
        uEvent.AddListener(call);
    }

    public static void SetListener<T>(this UnityEvent<T> uEvent, UnityAction<T> call)
    {
        uEvent.RemoveAllListeners();
        uEvent.AddListener(call);
    }
}
