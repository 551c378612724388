// The start: loads a scene, then plays it from typed commands, doing the engine's part.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

// Scenes are registered before the first load. The first command-line argument names the scene to
// load, and "Game" is used when none is given.
Scenes.Register();
Engine.Load(args.Length > 0 ? args[0] : "Game");
string line;
// One command per line is read until ReadLine returns null at end of input.
while ((line = Console.ReadLine()) != null)
{
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Parsing uses the invariant culture, so "0.5" reads the same on every locale. A missing
    // argument or a bad number throws, and the catch below turns that into the usage text.
    float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
    try
    {
        switch (word[0])
        {
            case "Move": case "Look":
                InputSystem.actions[word[0]].Hold(new Vector2(Number(1), Number(2)));
                break;
            case "Parry": case "Release": case "Jump":
                InputSystem.actions[word[0]].Press();
                break;
            case "turn":
                Scenes.Turn(Number(1), Number(2));
                break;
            case "click":
                Scenes.Click(word[1]);
                break;
            case "wait":
                // Time moves in fixed 1/60 s steps. For example, "wait 0.5" runs 30 steps and
                // "wait 0.51" runs 31, because 30.6 rounds up past i. The state line is printed
                // only after the whole wait.
                for (int i = 0; i < Number(1) * 60; i++) Engine.Step(1 / 60f);
                Console.WriteLine(State());
                break;
            default:
                // An unknown command throws FormatException on purpose, so it gets the same usage
                // message as a parse error.
                throw new FormatException();
        }
    }
    catch (SystemException)
    {
        // SystemException covers FormatException and IndexOutOfRangeException. The second is what
        // a blank line (word[0]) or a missing argument raises.
        Console.WriteLine("Commands: Move x y, Look x y, Parry, Release, Jump, turn yaw pitch, click SCENE, wait SECONDS");
    }
}

// Builds one space-separated line: the scene and timer text, then key=value pairs, with turrets as
// health@position. Death text is appended only while the death screen is active, and its newlines
// become spaces so the output stays on one line.
static string State()
{
    var player = GameObject.Find("Player").GetComponent<PlayerController>();
    var ui = player.UI.GetComponent<UIController>();
    var turrets = GameObject.FindGameObjectsWithTag("Enemy").Select(t => t.GetComponent<EnemyController>().health + "@" + t.transform.position);
    string state = string.Join(" ", Engine.loadedScene, ui.timer.text, $"health={player.health:F1}", $"score={player.score}", $"speed={player.speed}",
        $"cooldown={player.parryCooldown}", $"parrying={player.isParrying}", $"battery={ui.battery.value:F2}", $"warning={ui.warning.enabled}",
        $"crosshair={ui.crosshair.enabled}", $"powerup=\"{GameObject.Find("PowerUpText")?.GetComponent<TextMeshProUGUI>().text}\"",
        $"field={player.forceField.transform.localScale}", $"cursor={Cursor.lockState}", $"turrets=[{string.Join(" ", turrets)}]",
        $"shots={Object.FindObjectsByType<ProjectileController>(FindObjectsSortMode.None).Length}",
        $"music={GameObject.Find("Music").GetComponent<AudioSource>().clip.name}");
    return player.Death.activeSelf ? state + $" death=\"{player.Death.GetComponent<UIDController>().deathText.text.Replace('\n', ' ')}\"" : state;
}
