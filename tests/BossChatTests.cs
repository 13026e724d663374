/*
 * Checks the boss and chat timelines of the easy game scene against the values set on its
 * BossSpawner, BossController, ChatMessageManager and ChatSystem, each test starting with the
 * enemy wave emptied. Time moves on through RunTo, which runs frames until Time.timeSinceLevelLoad
 * reaches a stage time. Each event is bracketed by one check 0.05 s before its time and one 0.05 s
 * after, about three frames either side. Chat reads the shown messages from the live ChatMessage
 * clones, top to bottom. The list calls are checked both by the lists they leave and by what shows
 * up as time runs on.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossChatTests
{
    // The game scene with no enemy wave, so that only the boss and the chat act.
    static void StartCalm()
    {
        Game.Start("GameEasyScene");
        // Engine.Start has already sent Awake and Start by the time it returns, so the wave is
        // emptied before the first frame runs.
        Game.Find<EnemySpawner>().enemyVariations.Clear();
    }

    static void RunTo(float stageTime)
    {
        // Stops at the first frame at or past the given time, so RunTo(1.02f) runs 62 frames from
        // level load, because 61 frames reach only about 1.017 s; a time already passed runs no
        // frame.
        while (Time.timeSinceLevelLoad < stageTime)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Highest anchored y comes first, so the list reads top to bottom; with the newest message at
    /// the bottom, that is the order in which messages were shown.
    /// </summary>
    static List<string> Chat() => Game.All("ChatMessage(Clone)").OrderByDescending(g => g.GetComponent<RectTransform>().anchoredPosition.y)
        .Select(g => g.GetComponentInChildren<Text>().text).ToList();

    [Fact]
    public void BossAppearsThenNoticesAndLasersEachPatternInOrder()
    {
        StartCalm();
        var spawner = Game.Find<BossSpawner>();
        RunTo(spawner.spawnDelay - 0.05f);
        Assert.Empty(Game.All("Boss(Clone)"));
        RunTo(spawner.spawnDelay + 0.05f);
        // Exactly one boss is expected, placed at the spawner's spawnPosition.
        Assert.Equal(spawner.spawnPosition, Game.All("Boss(Clone)").Single().transform.position);
        Player player = Game.Find<Player>();
        int lives = player.lives = 4; // each laser costs one, and one is left
        foreach (BossController.BossVariation pattern in Game.Find<BossController>().bossVariations)
        {
            Game.Run(0.3f, KeyCode.RightArrow);
            // noticeTime and startTime are read as times since level load, so each pattern's times
            // have to lie after the previous pattern's laser end plus the 0.3 s Game.Run, or RunTo
            // runs no frames before the checks.
            RunTo(pattern.noticeTime - 0.05f);
            Assert.Empty(Game.All("NoticeLine(Clone)"));
            RunTo(pattern.noticeTime + 0.05f);
            // RunTo holds no keys, so the position read when the notice appears is where the laser
            // is expected at startTime, and that laser is expected to take one life.
            Vector3 target = player.transform.position;
            Assert.Equal(target, Game.All("NoticeLine(Clone)").Single().transform.position);
            RunTo(pattern.startTime - 0.05f);
            Assert.Empty(Game.All("BossLaser(Clone)"));
            RunTo(pattern.startTime + 0.05f);
            Assert.Empty(Game.All("NoticeLine(Clone)"));
            Assert.Equal(target, Game.All("BossLaser(Clone)").Single().transform.position);
            Assert.Equal(--lives, player.lives);
            RunTo(pattern.startTime + pattern.laserBeamDuration + 0.05f);
            Assert.Empty(Game.All("BossLaser(Clone)"));
        }
    }

    [Fact]
    public void BossPatternListCalls()
    {
        StartCalm();
        RunTo(Game.Find<BossSpawner>().spawnDelay + 0.05f);
        var boss = Game.Find<BossController>();
        BossController.BossVariation[] patterns = boss.bossVariations.ToArray();
        boss.AddLaserBeamPattern();
        // AddLaserBeamPattern is expected to add a null entry at the end of the list.
        Assert.Equal(patterns.Append(null), boss.bossVariations);
        boss.RemoveLaserBeamPattern(0);
        Assert.Equal(patterns.Skip(1).Append(null), boss.bossVariations);
        boss.ResetBossPattern();
        // With the first pattern removed and the pattern reset, nothing is expected by the old
        // first pattern's startTime, while one laser is expected by the old second pattern's
        // startTime.
        RunTo(patterns[0].startTime + 0.05f);
        Assert.Empty(Game.All("NoticeLine(Clone)").Concat(Game.All("BossLaser(Clone)")));
        RunTo(patterns[1].startTime + 0.05f);
        Assert.Single(Game.All("BossLaser(Clone)"));
        boss.DestroyAllLaserBeams();
        // The engine carries out Destroy only at the end of a frame, so one frame must run before
        // the lasers are gone.
        Engine.Frame();
        Assert.Empty(Game.All("BossLaser(Clone)"));
    }

    [Fact]
    public void ChatShowsEachMessageOnTimeNewestAtTheBottomUpToTheCap()
    {
        StartCalm();
        var chat = Game.Find<ChatSystem>();
        var shown = new List<string>();
        foreach (ChatMessageData message in Game.Find<ChatMessageManager>().chatMessages.ToList())
        {
            // Just before each message's startTime only the earlier messages show, capped at
            // maxVisibleMessages; just after it the new one is at the bottom as "speaker:
            // message".
            RunTo(message.startTime - 0.05f);
            Assert.Equal(shown.TakeLast(chat.maxVisibleMessages), Chat());
            RunTo(message.startTime + 0.05f);
            shown.Add(message.speaker + ": " + message.message);
            Assert.Equal(shown.TakeLast(chat.maxVisibleMessages), Chat());
        }
        // Makes sure the cap was actually reached, so that the TakeLast checks above really
        // exercised it.
        Assert.True(shown.Count > chat.maxVisibleMessages);
        // Once full, the messages are expected to stack upward from y 0, one step apart, the step
        // being the prefab's rect height plus messageSpacing; a height of 30, spacing of 5 and cap
        // of 3 would give 0, 35 and 70.
        var heights = Game.All("ChatMessage(Clone)").Select(g => g.GetComponent<RectTransform>().anchoredPosition.y).OrderBy(y => y);
        float step = chat.chatMessagePrefab.GetComponent<RectTransform>().rect.height + chat.messageSpacing;
        Assert.Equal(Enumerable.Range(0, chat.maxVisibleMessages).Select(i => i * step), heights);
    }

    [Fact]
    public void ChatListCalls()
    {
        StartCalm();
        var manager = Game.Find<ChatMessageManager>();
        List<ChatMessageData> messages = manager.chatMessages.ToList();
        // Removes the first message; the list is compared later with the copy taken before.
        manager.RemoveChatMessage(0);
        // Debug.LogError writes to Console.Error in the engine, so standard error is swapped for a
        // StringWriter to catch the log for an index equal to Count, one past the end.
        var errors = new StringWriter();
        TextWriter console = System.Console.Error;
        System.Console.SetError(errors);
        manager.RemoveChatMessage(manager.chatMessages.Count);
        System.Console.SetError(console);
        Assert.Contains("Invalid index", errors.ToString());
        // Only the first removal took effect; the out-of-range call left the list as it was.
        Assert.Equal(messages.Skip(1), manager.chatMessages);

        // A startTime of 0 is already past, so the added message is expected to show after one
        // frame, before any remaining message.
        manager.AddChatMessage(new ChatMessageData("test", "Tester", "hello", 0f));
        Engine.Frame();
        Assert.Equal(new[] { "Tester: hello" }, Chat());
        RunTo(messages[1].startTime - 0.05f);
        Assert.Equal(new[] { "Tester: hello" }, Chat());
        RunTo(messages[1].startTime + 0.05f);
        Assert.Equal(messages[1].speaker + ": " + messages[1].message, Chat().Last());
        // After ClearChatMessages, running past the last original startTime must add nothing,
        // which leaves only the test message and messages[1].
        manager.ClearChatMessages();
        Assert.Empty(manager.chatMessages);
        RunTo(messages.Last().startTime + 0.05f);
        Assert.Equal(2, Chat().Count);
    }
}
