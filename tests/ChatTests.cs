/*
 * Drives the chat through keys and the send button. Return focuses the message field, KeypadEnter
 * sends its text, whitespace-only text is not sent and keeps focus, and only the newest
 * keepHistory lines stay in the content.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChatTests : SceneTest
{
    [Fact]
    public void MessagesAreSentShownLimitedAndScrolledDown()
    {
        var player = Host();
        var chat = Find<UIChat>();
        var input = chat.messageInput;
        string[] Lines() => chat.content.Cast<Transform>().Select(t => t.GetComponent<Text>().text).ToArray();
        Assert.Equal(player.GetComponent<Chat>().maxLength, input.characterLimit);

        UnityHost.Press(KeyCode.Return);
        UnityHost.Frame();
        UnityHost.Release(KeyCode.Return);
        UnityHost.Frame();
        Assert.True(input.isFocused);
        input.text = "hello";
        UnityHost.Press(KeyCode.KeypadEnter);
        UnityHost.Frame();
        // Sending adds one line prefixed with 咱.勖, clears the field, scrolls to the bottom (0) and
        // drops focus.
        Assert.Equal(new[] { 咱.勖 + ": hello" }, Lines());
        Assert.Equal(("", 0f), (input.text, chat.scrollRect.verticalNormalizedPosition));
        Assert.False(input.isFocused);

        input.text = "  ";
        input.Select();
        UnityHost.SetMouseButton(0, true);
        // With text of only spaces the click adds no line, and the field keeps its text and ends
        // up focused.
        chat.sendButton.onClick.Invoke();
        Assert.True(input.isFocused);
        Assert.Equal("  ", input.text);
        Assert.Single(Lines());

        chat.keepHistory = 2;
        // With keepHistory 2, sending two more lines drops the oldest, leaving only "two" and
        // "three".
        foreach (var text in new[] { "two", "three" }) { input.text = text; chat.sendButton.onClick.Invoke(); }
        Assert.Equal(new[] { 咱.勖 + ": two", 咱.勖 + ": three" }, Lines());
    }
}
