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
    /// One command: down KEY, up KEY, press BUTTON [PLACE], set WIDGET VALUE, send OBJECT MESSAGE [ARG],
    /// wait SECONDS or show. A value that can't be read is printed, and play goes on.
    /// </summary>
    public static void Run(string line)
    {
        try
        {
            Play(line);
        }
        catch (Exception e) when (e is FormatException or ArgumentException or InvalidCastException or OverflowException or IndexOutOfRangeException)
        {
            Engine.Print("can't read: " + line);
        }
    }

    static void Play(string line)
    {
        var command = line.Split('#')[0].Trim();
        var words = command.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var rest = command.Substring(words.FirstOrDefault()?.Length ?? 0).Trim();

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

            case "press":
                Press(rest);
                break;

            case "set":
                Set(words[1], rest.Substring(words[1].Length).Trim());
                break;

            // Only the host's own messages: what a widget does, a player presses or sets.
            case "send" when !words[2].StartsWith("OnApplication"):
                Engine.Print($"{words[2]} is not the host's message: press or set its widget");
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
    /// Active, and not a form that is hidden.
    /// </summary>
    static bool Visible(GameObject g) => g.activeSelf && !(g.CompareTag("Panel") && g.GetComponent<Animator>() is Animator form && !form.GetBool("Show"));

    static bool OnScreen(GameObject g) => Visible(g) && (g.transform.parent == null || OnScreen(g.transform.parent.gameObject));

    /// <summary>
    /// A tap on a button on screen, found by its name or its label, or by its place among those of
    /// one name (press IAPItem 2); a button that is not there or is disabled takes no tap.
    /// </summary>
    static void Press(string name)
    {
        var buttons = Engine.Live().Where(OnScreen).Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
        var button = buttons.FirstOrDefault(b => b.gameObject.name == name || b.GetComponentInChildren<Text>()?.text == name);
        var words = name.Split(' ');

        if (button == null && words.Length > 1 && int.TryParse(words.Last(), out int place))
        {
            button = buttons.Where(b => b.gameObject.name == string.Join(" ", words.SkipLast(1))).ElementAtOrDefault(place - 1);
        }

        if (button == null || !button.interactable)
        {
            Engine.Print($"no {name} button to press on screen");
            return;
        }

        button.onClick.Invoke();
    }

    /// <summary>
    /// A player's use of a toggle (on or off), field (text), dropdown (choice or index), slider or
    /// scroll view (0..1) on screen: it takes the value, then its handlers get it.
    /// </summary>
    static void Set(string name, string value)
    {
        var g = Engine.Live().FirstOrDefault(o => o.name == name && OnScreen(o));
        var toggle = g?.GetComponent<Toggle>();
        var field = g?.GetComponent<InputField>();
        var dropdown = g?.GetComponent<Dropdown>();
        var slider = g?.GetComponent<Slider>();
        var scroll = g?.GetComponent<ScrollRect>();

        if (toggle != null)
        {
            toggle.isOn = value == "on" || value != "off" && bool.Parse(value);
        }
        else if (field != null)
        {
            field.text = value;
            field.onEndEdit.Invoke(value);
        }
        else if (dropdown != null)
        {
            int choice = dropdown.options.FindIndex(o => o.text == value);
            dropdown.value = choice >= 0 ? choice : int.Parse(value);
        }
        else if (slider != null)
        {
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else if (scroll != null)
        {
            scroll.verticalNormalizedPosition = float.Parse(value, CultureInfo.InvariantCulture);
        }
        else
        {
            Engine.Print($"no {name} to set on screen");
        }
    }

    /// <summary>
    /// Prints what is on screen: panels shown, texts, toggles, buttons, fields, images and sprites.
    /// </summary>
    static void Show(GameObject g)
    {
        if (!Visible(g))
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
