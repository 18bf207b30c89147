using UnityEngine;
using UnityEngine.UI;


public class UIChat : MonoBehaviour
{
    public GameObject panel;
    public InputField messageInput;
    public Button sendButton;
    public Transform content;
    public ScrollRect scrollRect;
    public GameObject textPrefab;
    public KeyCode[] activationKeys = new KeyCode[]{KeyCode.Return, KeyCode.KeypadEnter};
    public int keepHistory = 100; // chat keeps the last X messages (others removed to not spawn too much)
                                              
    void Update()
    {
        var player = VoxelUtils.ClientLocalPlayer();
        // The panel hides, and no input is handled, while there is no local player.
        panel.SetActive(player != null);
        if (!player) return;
        var chat = player.GetComponent<Chat>();        
        messageInput.characterLimit = chat.maxLength;

        if (VoxelUtils.AnyKeyUp(activationKeys)) {
            messageInput.Select();
        }
        
        // Handlers are rebound every frame, so they use this frame's Chat component.
        messageInput.onEndEdit.SetListener((value) => { 
            // Only ending the edit with an activation key sends the message, while clicking away
            // just deselects.
            if (VoxelUtils.AnyKeyDown(activationKeys)) {
                var result = chat.OnSubmit(value);
                // The box keeps whatever OnSubmit returns, so Chat decides what text remains.
                messageInput.text = result;
                messageInput.MoveTextEnd(false);
            }
            UIUtils.DeselectCarefully();
        });
        sendButton.onClick.SetListener(() => {
            var result = chat.OnSubmit(messageInput.text);
            messageInput.text = result;
            messageInput.MoveTextEnd(false);
            UIUtils.DeselectCarefully();
        });
    }

    // delayed scroll down, because otherwise UI layout group adds the new message on top of the list
    // and then scrolling down would only scroll down to the new bottom which would be just one message before
    void ScrollDownDelayed()
    {
        // This rebuilds layout now so the new line is counted, and 0 is the bottom of the scroll
        // range.
        Canvas.ForceUpdateCanvases();
        scrollRect.verticalNormalizedPosition = 0;        
    }

    /// <summary>
    /// Once keepHistory is reached, each new message drops child 0, the oldest.
    /// </summary>
    public void AddMessage(MessageInfo msg)
    {
        // remove first message if we have too many
        if (content.childCount >= keepHistory)
            Destroy(content.GetChild(0).gameObject);

        // spawn text
        var textGO = Instantiate(textPrefab);
        // Passing false keeps the prefab's local layout values instead of its world position.
        textGO.transform.SetParent(content, false);
        textGO.GetComponent<Text>().text = msg.content;
        textGO.GetComponent<Text>().color = msg.color;
        ScrollDownDelayed();
    }
}
