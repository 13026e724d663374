// Does the engine's part: builds the scenes, feeds the keys typed on each line for a frame
// (or N frames with xN), and prints the screen when it changed.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Drives the game from standard input. It registers the scene builders and starts at the title
// scene. Each input line names the keys held for one frame, or for N frames when the line ends in
// xN. The text screen is printed only when it differs from the last one printed. The loop stops at
// end of input or once Application.quitting fires.
Scenes.Register();
Engine.Start("TitleScene");
bool quit = false;
Application.quitting += () => quit = true;
string shown = Screen();
Console.WriteLine(shown);
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    int frames = 1;
    // A trailing word such as x30 runs the line's keys for 30 frames and is then dropped from the
    // key list.
    if (words.Length > 0 && words[^1].StartsWith("x") && int.TryParse(words[^1][1..], out frames))
    {
        words = words[..^1];
    }
    // A lone - names no key and is skipped; any other word must be a KeyCode name, or Enum.Parse
    // throws.
    KeyCode[] keys = words.Where(w => w != "-").Select(Enum.Parse<KeyCode>).ToArray();
    // The quit flag is checked before every frame, so a quit during an xN run skips the frames
    // still left.
    for (int i = 0; i < frames && !quit; i++)
    {
        Engine.Frame(keys);
    }
    if (Screen() != shown)
    {
        Console.WriteLine(shown = Screen());
    }
}

static string Screen()
{
    AudioSource bgm = UnityEngine.Object.FindObjectOfType<AudioSource>();
    // ChatText labels are left out here and shown further down as Chat lines, ordered top to
    // bottom by their message's anchored y.
    var lines = Engine.Live().Where(g => g.name != "ChatText")
        .SelectMany(g => g.GetComponent<Text>() is Text t ? new[] { $"{g.name}: \"{t.text}\" {ColourName(t.color)}" } : new string[0])
        .Prepend($"== {Engine.scene} (BGM {(bgm != null && bgm.isPlaying ? "playing" : "stopped")})").ToList();
    if (UnityEngine.Object.FindObjectOfType<Player>() is Player player)
    {
        lines.Add($"Player {player.transform.position} lives {player.lives}");
        lines.AddRange(Engine.Live().Where(g => g.name == "ChatMessage(Clone)").OrderByDescending(g => g.GetComponent<RectTransform>().anchoredPosition.y)
            .Select(g => "Chat: " + g.GetComponentInChildren<Text>().text));
        lines.Add("Objects: " + string.Join(", ", Engine.Live().Where(g => g.transform.parent == null).GroupBy(g => g.name).Select(g => $"{g.Key} {g.Count()}")));
    }
    return string.Join("\n", lines);
}

static string ColourName(Color c) => c.Equals(Color.yellow) ? "yellow" : c.Equals(Color.white) ? "white" : c.ToString();
