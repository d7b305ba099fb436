using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Plays the game from typed commands, one a line: wait S, press KEY, axis NAME V, click NAME, show NAME.
Scenes.Register();
Engine.Load("Menu");
Console.WriteLine(Status());

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    string rest = string.Join(' ', words.Skip(1));
    switch (words[0])
    {
        case "wait":
            Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
            break;
        case "press":
            Engine.Press(Enum.Parse<KeyCode>(rest));
            Engine.Frame();
            break;
        case "axis":
            Engine.SetAxis(string.Join(' ', words[1..^1]), float.Parse(words[^1], CultureInfo.InvariantCulture));
            break;
        case "click":
            Button button = Engine.Objects.FirstOrDefault(o => o.name == rest && o.activeInHierarchy)?.GetComponent<Button>();
            if (button != null && button.enabled)
            {
                button.onClick.Invoke();
            }
            Engine.Frame();
            break;
        case "show":
            foreach (GameObject o in Engine.Objects.Where(o => o.name == rest))
            {
                Console.WriteLine($"{o.name} at {o.transform.position} scale {o.transform.lossyScale}");
            }
            break;
        default:
            Console.WriteLine("Commands: wait S, press KEY, axis NAME V, click NAME, show NAME");
            break;
    }
    Console.WriteLine(Status());
}

// The scene, the shown texts, the cursor and the active root objects.
static string Status()
{
    var texts = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<TextMeshProUGUI>()?.text).Where(t => !string.IsNullOrEmpty(t));
    var roots = Engine.Objects.Where(o => o.activeSelf && o.transform.parent == null).GroupBy(o => o.name)
        .Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key);
    return $"[{Engine.ActiveScene}] {string.Join(" ", texts)} | cursor {Cursor.lockState}, {(Cursor.visible ? "shown" : "hidden")} | {string.Join(", ", roots)}";
}
