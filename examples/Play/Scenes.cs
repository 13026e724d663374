// The scenes that Unity's scene files would hold, built in code by the engine stand-in's host.
using UnityEngine;
using UnityEngine.UI;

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
        foreach (string difficulty in new[] { "Easy", "Normal", "Hard", "Ultimate" })
        {
            Engine.scenes["Game" + difficulty + "Scene"] = Game;
        }
    }

    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static Text Label(string name, string text, Transform parent = null)
    {
        Text label = Make<Text>(name);
        label.text = text;
        label.transform.parent = parent;
        return label;
    }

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
        title.difficultyNames = new[] { "Easy", "Normal", "Hard", "Ultimate" };
        title.difficultyDescriptions = new[]
        {
            "For a first run.",
            "The standard challenge.",
            "For seasoned pilots.",
            "The hardest challenge.",
        };
    }

    static void Game()
    {
        Make<Camera>("Main Camera");
    }
}
