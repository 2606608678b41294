// The host's part: starts on the Menu scene, runs frames and plays the commands read from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        string line;

        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }

        // As the engine does on quitting, what is not saved yet is saved.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads the Menu scene and runs its first frame.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// One command: down KEY, up KEY, send OBJECT METHOD [ARG], wait SECONDS or show.
    /// </summary>
    public static void Run(string line)
    {
        var words = line.Split('#')[0].Split(' ', 4, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        switch (words.FirstOrDefault())
        {
            case null:
                break;

            case "down":
                Engine.Press(Enum.Parse<KeyCode>(words[1]));
                break;

            case "up":
                Engine.Release(Enum.Parse<KeyCode>(words[1]));
                break;

            case "send":
                if (!Engine.Send(words[1], words[2], words.ElementAtOrDefault(3)))
                {
                    Engine.Print($"no active {words[1]} takes {words[2]}");
                }
                break;

            case "wait":
                Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;

            case "show":
                foreach (var root in Engine.Live().Where(g => g.transform.parent == null).ToList())
                {
                    Show(root);
                }
                break;

            default:
                Engine.Print("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Prints what is on screen: panels shown, texts, toggles, buttons, fields, images and sprites.
    /// </summary>
    static void Show(GameObject g)
    {
        var form = g.GetComponent<Animator>();

        if (!g.activeSelf || g.CompareTag("Panel") && form != null && !form.GetBool("Show"))
        {
            return;
        }

        if (g.CompareTag("Panel"))
        {
            Engine.Print($"[{g.name}]");
        }

        // A list row shows on one line.
        if (g.tag.EndsWith("ItemUI"))
        {
            var texts = g.transform.Cast<Transform>().Select(c => c.GetComponent<Text>()?.text ?? c.GetComponent<Image>()?.sprite?.name);
            bool highlighted = g.GetComponentInChildren<Text>().color.b < 0.5f;
            Engine.Print("  " + string.Join(" | ", texts) + (highlighted ? "  <- you" : ""));
            return;
        }

        var text = g.GetComponent<Text>();
        var toggle = g.GetComponent<Toggle>();
        var button = g.GetComponent<Button>();
        var image = g.GetComponent<Image>();
        var field = g.GetComponent<InputField>();
        var dropdown = g.GetComponent<Dropdown>();
        var slider = g.GetComponent<Slider>();
        var scroll = g.GetComponent<ScrollRect>();
        var sprite = g.GetComponent<SpriteRenderer>();

        if (text != null)
        {
            Engine.Print($"  {g.name}: {text.text}");
        }

        if (toggle != null)
        {
            Engine.Print($"  {g.name} toggle: {(toggle.isOn ? "on" : "off")}");
        }

        if (button != null)
        {
            Engine.Print($"  ({g.name}){(button.interactable ? "" : " disabled")}");
        }

        if (image != null)
        {
            Engine.Print($"  {g.name}: {image.sprite?.name ?? "no sprite"}, fill {image.fillAmount:0.00}, {image.color}");
        }

        if (field != null)
        {
            Engine.Print($"  {g.name}: [{field.text}]");
        }

        if (dropdown != null && dropdown.options.Count > 0)
        {
            Engine.Print($"  {g.name}: {dropdown.options[dropdown.value].text} ({dropdown.options.Count} choices)");
        }

        if (slider != null || scroll != null)
        {
            Engine.Print($"  {g.name}: {slider?.value ?? scroll.verticalNormalizedPosition:0.00}");
        }

        if (sprite != null)
        {
            Engine.Print($"  {g.name}: {sprite.sprite?.name} at {g.transform.position}{(sprite.color.a < 1f ? $" alpha {sprite.color.a:0.00}" : "")}");
        }

        foreach (Transform child in g.transform)
        {
            Show(child.gameObject);
        }
    }
}
