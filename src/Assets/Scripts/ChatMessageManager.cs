/*
 * Holds the chat message list and makes a ChatSystem redraw it whenever a message is added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

// チャットメッセージが入ってるリストを管理
public class ChatMessageManager : MonoBehaviour
{
    [SerializeField]
    public List<ChatMessageData> chatMessages = new List<ChatMessageData>();
    public ChatSystem chatSystem;

    public void AddChatMessage(ChatMessageData chatMessage)
    {
        chatMessages.Add(chatMessage); // チャットメッセージリストに追加

        // リスト更新後にコルーチンを開始し直す
        chatSystem.StopAllCoroutines();
        // StopAllCoroutines stops every coroutine running on chatSystem, so the display coroutine
        // restarts from the updated list. Removing or clearing messages does not restart it.
        chatSystem.StartCoroutine(chatSystem.UpdateChatDisplayCoroutine());
    }

    public void RemoveChatMessage(int index)
    {
        if (index >= 0 && index < chatMessages.Count)
        {
            chatMessages.RemoveAt(index); // リストからメッセージを削除
        }
        else
        {
            Debug.LogError("Invalid index for removing chat message!");
        }
    }
    public void ClearChatMessages()
    {
        chatMessages.Clear(); // リストを空にする
    }
}
