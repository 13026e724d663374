/*
 * Shows timed chat lines as a stack of UI rows. A coroutine keeps its own clock and moves each
 * pending ChatMessageData whose startTime has passed from the shared ChatMessageManager list into
 * an on-screen row. displayedMessages keeps the newest row first, and each relayout stacks the
 * rows upward from initialChatPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChatSystem : MonoBehaviour
{

    public ChatMessageManager chatMessageManager; // チャットデータを保持するリスト
    public GameObject chatMessagePrefab; // チャットメッセージのプレハブ
    public RectTransform chatMessagesParent; // チャットメッセージの親オブジェクト
    public int maxVisibleMessages = 5; // 画面に表示するメッセージの数
    public float messageSpacing = 5f; // メッセージ間のスペース

    public Vector2 initialChatPosition = new Vector2(0f, 0f); // 新しいメッセージが表示される初期位置


    private float currentTime = 0.0f; // 現在の時間

    private List<GameObject> displayedMessages = new List<GameObject>(); // 表示中のメッセージリスト

    private float messageHeight;


    /// <summary>
    /// Every row uses the prefab's height, measured here before the coroutine starts laying rows
    /// out.
    /// </summary>
    void Start()
    {
        // チャットメッセージのプレハブの高さを取得
        messageHeight = chatMessagePrefab.GetComponent<RectTransform>().rect.height;
        StartCoroutine(UpdateChatDisplayCoroutine());


    }


    public IEnumerator UpdateChatDisplayCoroutine()
    {
        while (true)
        {
            yield return null;
            // startTime is therefore in seconds counted from when this coroutine started, not from
            // when the scene loaded.
            currentTime += Time.deltaTime;

            // 表示時間になったメッセージを表示してリストから削除
            foreach (var messageData in new List<ChatMessageData>(chatMessageManager.chatMessages))
            {

                // The loop runs over a copy, so removing from the real list is allowed. Every
                // message that is due is shown in the same frame, in list order.
                if (messageData.startTime <= currentTime)
                {
                    DisplayNewMessage(messageData); // 新しいメッセージを表示
                    chatMessageManager.chatMessages.Remove(messageData); // チャットメッセージリストから削除
                    ScrollChatMessages(); // メッセージをスクロールさせる

                }
            }


        }
    }


    void DisplayNewMessage(ChatMessageData messageData)
    {
        // 新しいメッセージを生成
        GameObject messageInstance = Instantiate(chatMessagePrefab, chatMessagesParent);
        messageInstance.GetComponentInChildren<Text>().text = messageData.speaker + ": " + messageData.message;

        // テキストオブジェクトの位置を初期位置に設定
        RectTransform messageRectTransform = messageInstance.GetComponent<RectTransform>();
        // The anchors span the parent's width at its bottom edge, so a sizeDelta x of 0 fills the
        // width and y sets the row height.
        messageRectTransform.anchorMin = new Vector2(0f, 0f);
        messageRectTransform.anchorMax = new Vector2(1f, 0f);
        messageRectTransform.anchoredPosition = initialChatPosition;
        messageRectTransform.sizeDelta = new Vector2(0f, messageHeight); // メッセージの高さを設定

        // 新しいメッセージをスクロールさせる
        ScrollChatMessages();

        // 新しいメッセージをリストの先頭に追加
        displayedMessages.Insert(0, messageInstance);
    }



    /// <summary>
    /// Example: with messageHeight 20 and messageSpacing 5, rows 0, 1 and 2 sit 0, 25 and 50 units
    /// above initialChatPosition. Each call removes at most one row, the last and oldest, when the
    /// count exceeds maxVisibleMessages.
    /// </summary>
    void ScrollChatMessages()
    {
        // y値を保存
        float currentY = 0;

        foreach (var message in displayedMessages)
        {
            // メッセージのRectTransformを取得
            RectTransform rectTransform = message.GetComponent<RectTransform>();

            // 初期位置に加なり、Y値を足していく
            rectTransform.anchoredPosition = initialChatPosition + new Vector2(0, currentY);

            // 次のメッセージのY位置を更新
            currentY += messageHeight + messageSpacing; // 現在のメッセージの高さとスペース
        }

        // displayedMessages のサイズが表示数を超える場合、古いメッセージを削除
        if (displayedMessages.Count > maxVisibleMessages)
        {
            Destroy(displayedMessages[displayedMessages.Count - 1]);
            displayedMessages.RemoveAt(displayedMessages.Count - 1);
        }
    }

    void OnDestroy()
    {
        // 最後にすべてのメッセージをdestroyする
        foreach (var message in displayedMessages)
        {
            Destroy(message);
        }
    }


}
