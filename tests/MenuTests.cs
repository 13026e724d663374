/*
 * Drives the title, difficulty, credits and end-screen menus with simulated key presses, then
 * checks which entry is yellow, which scene is loaded and whether the app quits. Each test starts
 * fresh with Game.Start, feeds keys through Game.Press, and reads state through Game.Find,
 * Game.All and Engine.scene. Lit and Quits are the shared checks: one for highlight colour, one
 * for a quit raised during an action.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// An entry counts as highlighted only when its colour equals yellow exactly; any other colour
    /// reads as not highlighted.
    /// </summary>
    static bool Lit(Text text) => text.color.Equals(Color.yellow);

    static void Quits(System.Action act)
    {
        bool quit = false;
        // The handler is attached before act runs so that a quit raised during the action sets the
        // local flag.
        Application.quitting += () => quit = true;
        act();
        Assert.True(quit);
    }

    [Fact]
    public void TitleHighlightMovesAndStopsAtTheEnds()
    {
        Game.Start();
        var title = Game.Find<TitleManager>();
        Assert.True(Lit(title.playText));
        // Up on the top entry keeps play highlighted, so the list does not wrap.
        Game.Press(KeyCode.UpArrow);
        Assert.True(Lit(title.playText));
        Game.Press(KeyCode.DownArrow);
        Assert.True(Lit(title.creditText) && !Lit(title.playText));
        // The menu is play, credit, exit, so the first down reaches exit and the second checks
        // that it stays there.
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.DownArrow);
        Assert.True(Lit(title.exitText) && !Lit(title.creditText));
    }

    [Fact]
    public void DifficultyPanelOpensCyclesAndCloses()
    {
        Game.Start();
        var title = Game.Find<TitleManager>();
        Assert.False(title.difficultyUI.activeSelf);
        Game.Press(KeyCode.Z);
        Assert.True(title.difficultyUI.activeSelf);
        // The panel opens on Easy with Ultimate shown before it, so the difficulty carousel wraps
        // around.
        Assert.Equal(("Ultimate", "Easy", "Normal"), (title.previousDifficultyText.text, title.currentDifficultyText.text, title.nextDifficultyText.text));
        Game.Press(KeyCode.UpArrow);
        Assert.Equal("Ultimate", title.currentDifficultyText.text);
        // The description follows the current difficulty, and Ultimate's text sits at index 3.
        Assert.Equal(title.difficultyDescriptions[3], title.difficultyDescriptionText.text);
        // From Ultimate, down wraps to Easy and then moves to Normal.
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.DownArrow);
        Assert.Equal("Normal", title.currentDifficultyText.text);
        // X closes the panel and hands the highlight back to play.
        Game.Press(KeyCode.X);
        Assert.False(title.difficultyUI.activeSelf);
        Assert.True(Lit(title.playText));
    }

    [Fact]
    public void ZInThePanelStartsTheChosenGame()
    {
        Game.Start();
        Game.Press(KeyCode.Z);
        Game.Press(KeyCode.UpArrow);
        Game.Press(KeyCode.Z);
        // The loaded scene is named after the chosen difficulty: Ultimate gives GameUltimateScene.
        Assert.Equal("GameUltimateScene", Engine.scene);
    }

    [Fact]
    public void CreditsOpenAndReturn()
    {
        Game.Start();
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Z);
        Assert.Equal("CreditScene", Engine.scene);
        Game.Press(KeyCode.X);
        Assert.Equal("TitleScene", Engine.scene);
        Assert.True(Lit(Game.Find<TitleManager>().playText));
    }

    [Fact]
    public void ExitQuits()
    {
        Game.Start();
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.DownArrow);
        Quits(() => Game.Press(KeyCode.Z));
    }

    [Fact]
    public void OneAudioManagerPlaysOnlyInGameScenes()
    {
        Game.Start();
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.Z);
        Game.Press(KeyCode.X);
        // A trip to credits and back still leaves exactly one AudioManager, and it is silent on
        // the title.
        Assert.Equal(1, Game.All("AudioManager").Count);
        Assert.False(Game.Find<AudioSource>().isPlaying);
        // The first Z opens the panel and the second starts the Easy game. Music then plays with
        // the same single manager's bgmClip.
        Game.Press(KeyCode.Z);
        Game.Press(KeyCode.Z);
        Assert.Equal(1, Game.All("AudioManager").Count);
        Assert.True(Game.Find<AudioSource>().isPlaying);
        Assert.Same(AudioManager.instance.bgmClip, Game.Find<AudioSource>().clip);
    }

    [Theory]
    [InlineData("GameOverScene")]
    [InlineData("GameClearScene")]
    public void EndScreenMenuReturnsToTitleOrQuits(string scene)
    {
        Game.Start();
        // Starting a game first makes music play before the end screen loads, so stopping it on
        // return can be checked.
        Game.Press(KeyCode.Z);
        Game.Press(KeyCode.Z);
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Frame();
        Assert.Equal(scene, Engine.scene);
        // Down then up lands back on the first entry, which goes to the title and stops the music.
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.UpArrow);
        Game.Press(KeyCode.Z);
        Assert.Equal("TitleScene", Engine.scene);
        Assert.False(Game.Find<AudioSource>().isPlaying);

        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Frame();
        // Two downs from the first entry select the quit entry.
        Game.Press(KeyCode.DownArrow);
        Game.Press(KeyCode.DownArrow);
        Quits(() => Game.Press(KeyCode.Z));
    }
}
