using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the engine stand-in with the example's scene builders, as examples/Play does.
static class Game
{
    public static void Start(string scene = "TitleScene")
    {
        Scenes.Register();
        Engine.Start(scene);
    }

    public static void Press(KeyCode key)
    {
        Engine.Frame(key);
        Engine.Frame();
    }

    public static void Run(float seconds, params KeyCode[] keys)
    {
        for (int i = 0; i < seconds * 60f; i++)
        {
            Engine.Frame(keys);
        }
    }

    public static T Find<T>() where T : class => Object.FindObjectOfType<T>();

    public static int Count(string name) => Engine.Live().Count(g => g.name == name);
}
