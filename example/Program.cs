// The start: builds the level and plays it from typed keys. Each line names the keys held and how
// many frames of 1/60 s to hold them ("Z RightArrow 12", or just "30"); after each line, one line
// says where things stand. End of input ends it.
using System;
using System.Linq;
using UnityEngine;

Engine.AddScene(Level.Scene, Level.Build);
Engine.Load(Level.Scene);
for (string line; (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string[] keys = words.SkipLast(1).ToArray();
    if (words.Length == 0 || !int.TryParse(words[^1], out int frames) || keys.Except(Enum.GetNames<KeyCode>()).Any())
    {
        Console.Error.WriteLine($"expected key names and a number of frames, as in: RightArrow 30; keys: {string.Join(" ", Enum.GetNames<KeyCode>())}");
        continue;
    }
    Engine.Hold(keys.Select(Enum.Parse<KeyCode>).ToArray());
    for (int i = 0; i < frames; i++)
    {
        Engine.Step(1 / 60f);
    }
    GameObject player = GameObject.Find("Player");
    CamFollowPlayer follow = Camera.main.GetComponent<CamFollowPlayer>();
    Console.WriteLine($"player {(Vector2)player.transform.position} {player.GetComponent<PlayerDirection>().state}"
        + $" health {player.GetComponent<PlayerHealth>().health_txt.text} missiles {player.GetComponent<PlayerInventory>().missiletxt.text}"
        + $" room {(follow.activeRoom ? follow.activeRoom.name : "-")} camera {(Vector2)follow.transform.position}");
}
