/*
 * A text paired with a color, both set once by the constructor.
 */
using UnityEngine;

public class MessageInfo
{
    public string content;
    public Color color;

    public MessageInfo(string content, Color color)
    {
        this.content = content;
        this.color = color;
    }
}
