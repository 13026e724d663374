using System.Collections.Generic;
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
        // The key is released on the next frame, so GetKeyDown is true only once and a following
        // press registers.
        Engine.Frame(key);
        Engine.Frame();
    }

    public static void Run(float seconds, params KeyCode[] keys)
    {
        // The frame count is rounded up: 1.01 s gives 61 frames.
        for (int i = 0; i < seconds * 60f; i++)
        {
            Engine.Frame(keys);
        }
    }

    public static T Find<T>() where T : class => Object.FindObjectOfType<T>();

    public static List<GameObject> All(string name) => Engine.Live().Where(g => g.name == name).ToList();
}

// The game scene with only the enemy of this variation left in its wave.
static class Wave
{
    public static EnemyVariation Only(System.Func<EnemyVariation, bool> which)
    {
        Game.Start("GameEasyScene");
        var wave = Game.Find<EnemySpawner>().enemyVariations;
        // First throws if no variation matches.
        EnemyVariation variation = wave.First(which);
        wave.RemoveAll(v => v != variation);
        return variation;
    }

    public static EnemyController Enemy(EnemyVariation variation) =>
        Engine.Live().Select(g => g.GetComponent<EnemyController>()).FirstOrDefault(e => e != null && e.currentVariation == variation);

    // Runs frames until objects of that name are made; returns the new ones.
    public static List<GameObject> Next(string name, ICollection<GameObject> seen)
    {
        // 1200 frames are 20 s. An empty list means nothing new appeared in that time.
        for (int i = 0; i < 1200; i++)
        {
            Engine.Frame();
            var made = Game.All(name).Where(g => !seen.Contains(g)).ToList();
            if (made.Count > 0)
            {
                made.ForEach(seen.Add);
                return made;
            }
        }
        return new List<GameObject>();
    }

    // Direction in degrees from one point to another.
    public static float Angle(Vector3 from, Vector3 to) => (System.MathF.Atan2(to.y - from.y, to.x - from.x) * 180f / System.MathF.PI + 360f) % 360f;
}
