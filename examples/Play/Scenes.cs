// The scenes that Unity's scene files would hold, built in code by the engine stand-in's host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code: Register stores one builder per scene name in
/// Engine.scenes, and each builder creates objects and wires their fields to one another.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.scenes["TitleScene"] = Title;
        Engine.scenes["CreditScene"] = () =>
        {
            Make<CreditManager>("CreditManager");
            Label("Credits", "Credits\nA bullet-hell shooter made with Unity\nX: back to title");
        };
        Engine.scenes["GameOverScene"] = () =>
        {
            var menu = Make<GameOverManager>("GameOverManager");
            menu.returnToTitleText = Label("ReturnToTitle", "Return to Title");
            menu.exitText = Label("Exit", "Exit");
        };
        Engine.scenes["GameClearScene"] = () =>
        {
            var menu = Make<GameClearManager>("GameClearManager");
            menu.returnToTitleText = Label("ReturnToTitle", "Return to Title");
            menu.exitText = Label("Exit", "Exit");
        };
        // All four game scenes share the Game builder, so they hold identical objects and differ
        // only in name.
        foreach (string difficulty in new[] { "Easy", "Normal", "Hard", "Ultimate" })
        {
            Engine.scenes["Game" + difficulty + "Scene"] = Game;
        }
    }

    /// <summary>
    /// Creates a named root object holding one T and returns that component; callers reach the
    /// object through its gameObject and transform.
    /// </summary>
    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// A Text on an object of its own, left at the root when no parent is given; the screen printer
    /// lists every Text except ChatText.
    /// </summary>
    static Text Label(string name, string text, Transform parent = null)
    {
        Text label = Make<Text>(name);
        label.text = text;
        label.transform.parent = parent;
        return label;
    }

    /// <summary>
    /// Title scene: a camera, an AudioManager holding an AudioSource and a clip named bgm, and a
    /// TitleManager wired to its three menu labels and to an inactive difficulty panel whose four
    /// labels are its children.
    /// </summary>
    static void Title()
    {
        Make<Camera>("Main Camera");
        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().bgmClip = new AudioClip { name = "bgm" };

        var title = Make<TitleManager>("TitleManager");
        title.playText = Label("Play", "Play");
        title.creditText = Label("Credit", "Credit");
        title.exitText = Label("Exit", "Exit");
        title.difficultyUI = new GameObject("DifficultyPanel");
        title.difficultyUI.SetActive(false);
        Transform panel = title.difficultyUI.transform;
        title.previousDifficultyText = Label("Previous", "", panel);
        title.currentDifficultyText = Label("Current", "", panel);
        title.nextDifficultyText = Label("Next", "", panel);
        title.difficultyDescriptionText = Label("Description", "", panel);
        // difficultyNames and difficultyDescriptions are read at the same index, so Easy pairs
        // with "For a first run."; the names are the same four as the scene loop in Register.
        title.difficultyNames = new[] { "Easy", "Normal", "Hard", "Ultimate" };
        title.difficultyDescriptions = new[]
        {
            "For a first run.",
            "The standard challenge.",
            "For seasoned pilots.",
            "The hardest challenge.",
        };
    }

    static Vector3 At(float x, float y) => new Vector3(x, y, 0f);

    static Waypoint Stop(float x, float y, float moveDuration, float stopDuration) =>
        new Waypoint { position = At(x, y), moveDuration = moveDuration, stopDuration = stopDuration };

    /// <summary>
    /// Game scene builder. Templates are built as ordinary objects and passed to Engine.Prefab, and
    /// the scripts are given the values it returns.
    /// </summary>
    static void Game()
    {
        // Half-height 5: with the stub camera's 16/9 aspect the view is about 17.8 by 10 units, so
        // for a camera at the origin the wave spawn height of 6 lies above the top edge.
        Make<Camera>("Main Camera").orthographicSize = 5f;

        var player = Make<Player>("Player");
        player.tag = "Player";
        player.transform.position = At(0f, -3f);
        player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<CircleCollider2D>().radius = 0.2f;
        player.playerVisual = new GameObject("PlayerVisual");
        player.playerVisual.AddComponent<SpriteRenderer>();
        player.playerVisual.transform.parent = player.transform;
        var bullet = Make<PlayerBullet>("PlayerBullet");
        bullet.gameObject.AddComponent<Rigidbody2D>();
        bullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        player.playerBulletPrefab = Engine.Prefab(bullet.gameObject);

        Make<UIManager>("UIManager").hpText = Label("HP", "");

        var enemy = Make<EnemyController>("Enemy");
        enemy.tag = "Enemy";
        enemy.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        var enemyBullet = Make<EnemyBulletController>("EnemyBullet");
        enemyBullet.tag = "EnemyBullet";
        enemyBullet.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f;
        // The laser box is 20 by 0.3 with its centre offset 10 along local x, so it runs from the
        // object's origin out to local x = 20, turned with the object.
        var laser = Make<BoxCollider2D>("Laser");
        laser.tag = "LaserBeam";
        laser.size = new Vector2(20f, 0.3f);
        laser.offset = new Vector2(10f, 0f);
        GameObject enemyPrefab = Engine.Prefab(enemy.gameObject), bulletPrefab = Engine.Prefab(enemyBullet.gameObject);
        GameObject laserPrefab = Engine.Prefab(laser.gameObject);

        // Builds one wave: only pattern, spawn time, x, way count and waypoints vary. Every wave
        // spawns at (x, 6). moveDestination is (-10, 2) when x is negative and (10, 2) otherwise,
        // so x = 0 gives (10, 2).
        EnemyVariation Wave(BulletPattern pattern, float spawnTiming, float x, int wayCount, params Waypoint[] waypoints) => new EnemyVariation
        {
            enemyPrefab = enemyPrefab,
            enemyBulletPrefab = bulletPrefab,
            laserBeamPrefab = laserPrefab,
            bulletPattern = pattern,
            moveRoute = MoveRoute.Waypoints,
            spawnTiming = spawnTiming,
            spawnPosition = At(x, 6f),
            waypoints = waypoints,
            moveDestination = At(x < 0f ? -10f : 10f, 2f),
            moveDuration = 1f,
            disappearTime = 1f,
            burstWaitTime = 1.5f,
            duration = 3f,
            bulletSpeed = 3f,
            hp = 5,
            spiralNumDirections = 8,
            spiralAngleStep = 10f,
            spiralBurstInterval = 0.3f,
            burstCount = 2,
            burstInterval = 0.2f,
            burstCooldown = 0.5f,
            wayCount = wayCount,
            waySpreadAngle = 40f,
            laserBeamDuration = 1f,
        };
        // Waves appear at spawn timings 2, 6, 10, 15 and 20; the third fires three ways over a 40
        // degree spread and passes two waypoints.
        Make<EnemySpawner>("EnemySpawner").enemyVariations = new List<EnemyVariation>
        {
            Wave(BulletPattern.Spiral, 2f, -4f, 1, Stop(-4f, 3f, 1f, 4f)),
            Wave(BulletPattern.Homing, 6f, 4f, 1, Stop(4f, 3f, 1f, 3f)),
            Wave(BulletPattern.Homing, 10f, 0f, 3, Stop(0f, 3f, 1f, 0.5f), Stop(2f, 2f, 1f, 2f)),
            Wave(BulletPattern.Straight, 15f, -6f, 1, Stop(-6f, 3f, 1f, 4f)),
            Wave(BulletPattern.NoShooting, 20f, 6f, 1, Stop(6f, 2f, 1f, 1f)),
        };

        var notice = new GameObject("NoticeLine");
        notice.AddComponent<SpriteRenderer>();
        // The boss laser is an upright 0.6 by 20 box centred on its object, reaching 10 units
        // above and below it before rotation.
        var bossLaser = Make<BoxCollider2D>("BossLaser");
        bossLaser.tag = "LaserBeam";
        bossLaser.size = new Vector2(0.6f, 20f);
        GameObject noticePrefab = Engine.Prefab(notice), bossLaserPrefab = Engine.Prefab(bossLaser.gameObject);
        var boss = Make<BossController>("Boss");
        // One variation per notice time: 30, 40 and 50 give start times 32, 42 and 52, two units
        // after each notice.
        boss.bossVariations = new[] { 30f, 40f, 50f }.Select(time => new BossController.BossVariation
        {
            NoticeLinePrefab = noticePrefab,
            laserBeamPrefab = bossLaserPrefab,
            laserBeamDuration = 1f,
            noticeTime = time,
            startTime = time + 2f,
        }).ToArray();
        var spawner = Make<BossSpawner>("BossSpawner");
        spawner.bossPrefab = Engine.Prefab(boss.gameObject);
        spawner.spawnDelay = 25f;
        spawner.spawnPosition = At(0f, 4f);

        // Chat message template, 30 units high through sizeDelta, with a ChatText label as its
        // child; the screen printer finds copies by the name ChatMessage(Clone) and reads that
        // child's text.
        var message = new GameObject("ChatMessage");
        message.AddComponent<RectTransform>().sizeDelta = new Vector2(0f, 30f);
        Label("ChatText", "", message.transform);
        var chat = Make<ChatSystem>("Chat");
        chat.chatMessagePrefab = Engine.Prefab(message);
        chat.chatMessagesParent = new GameObject("ChatPanel").AddComponent<RectTransform>();
        chat.chatMessageManager = chat.gameObject.AddComponent<ChatMessageManager>();
        chat.chatMessageManager.chatSystem = chat;
        // The last argument of each entry rises from 1 to 50 and sits near the times above, such
        // as 26 just after the boss spawn delay of 25 and 31 just after the first notice at 30.
        chat.chatMessageManager.chatMessages = new List<ChatMessageData>
        {
            new ChatMessageData("launch", "Pilot", "Launching. Stay sharp.", 1f),
            new ChatMessageData("fighters", "HQ", "Enemy fighters ahead.", 3f),
            new ChatMessageData("spiral", "HQ", "Mind the spiral fire.", 8f),
            new ChatMessageData("laser", "Pilot", "Laser incoming!", 15f),
            new ChatMessageData("boss", "HQ", "The boss is here.", 26f),
            new ChatMessageData("lines", "HQ", "Dodge the marked lines!", 31f),
            new ChatMessageData("end", "Pilot", "Almost through.", 50f),
        };
    }
}
