/*
 * Holds one chat line's name, speaker, text and start time as plain public fields, all set
 * together by its constructor.
 */
using UnityEngine;

/// <summary>
/// Marked serializable so Unity can save its public fields.
/// </summary>
[System.Serializable]
public class ChatMessageData
{
    public string messageName;
    public string speaker;
    public string message;
    public float startTime;
    public ChatMessageData(string messageName, string speaker, string message, float startTime)
    {
        this.messageName = messageName;
        this.speaker = speaker;
        this.message = message;
        this.startTime = startTime;
    }
}
