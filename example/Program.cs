// The start: plays Unity's part for the game's scripts. It builds the scene, runs the frame loop in
// real time, applies one typed command per frame and prints the screen whenever its text changes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Rewired;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// Holds the scene root and the network manager that Screen and Command read, so BuildScene must
/// run before either of them.
/// </summary>
public static class Program
{
    static VisualElement root;
    static MatchNetworkManager networkManager;

    /// <summary>The scene: fields are set before the objects become active, as a scene load does.</summary>
    public static MatchNetworkManager BuildScene()
    {
        // Clears the objects, Invokes and coroutines left from any earlier scene, so each call
        // starts empty, as each test's construction needs.
        Engine.NewScene();
        var input = new GameObject("Rewired Input Manager");
        input.AddComponent<InputManager>();

        var ui = new GameObject("UI");
        var document = ui.AddComponent<UIDocument>();
        // The tree is only cloned when rootVisualElement is first read, so the asset has to be
        // assigned here, before the object is activated.
        document.visualTreeAsset = new VisualTreeAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "UI.uxml")));
        ui.AddComponent<AudioSource>();
        var script = ui.AddComponent<UI>();
        script.hoverSound = new AudioClip { name = "hover" };
        script.clickSound = new AudioClip { name = "click" };

        var assignment = new GameObject("PlayersAssignment");
        assignment.AddComponent<PlayersAssignment>();

        // Eight controller objects, ids 0 to 7, one for each Rewired player.
        var controllers = Enumerable.Range(0, 8).Select(id =>
        {
            var controller = new GameObject($"PlayerController{id}");
            controller.AddComponent<PlayerController>().playerId = id;
            return controller;
        }).ToList();

        var network = new GameObject("NetworkManager");
        networkManager = network.AddComponent<MatchNetworkManager>();
        networkManager.networkController = network.AddComponent<NetworkController>();

        // Activation runs each component's Awake and then OnEnable in this order, so
        // ReInput.players is already set up when the assignment, UI, network and controller
        // scripts activate.
        foreach (var gameObject in new[] { input, assignment, ui, network }.Concat(controllers))
            gameObject.SetActive(true);
        // rootVisualElement caches its tree, so this is the same instance that any script reading
        // it during activation received.
        root = document.rootVisualElement;
        return networkManager;
    }

    /// <summary>
    /// A depth-first walk with each parent before its children; an element whose display is None
    /// hides its whole subtree, even children set to Flex.
    /// </summary>
    static IEnumerable<VisualElement> Displayed(VisualElement element) =>
        element.style.display == DisplayStyle.None
            ? Enumerable.Empty<VisualElement>()
            : element.children.SelectMany(Displayed).Prepend(element);

    /// <summary>Each displayed Label and Button, a line each, with the colour of a green or red label.</summary>
    public static string Screen() => string.Concat(Displayed(root).OfType<TextElement>().Select(element =>
        $"{element.name}: {element.text}"
        + (element.style.color == Color.green ? " [green]" : element.style.color == Color.red ? " [red]" : "") + "\n"));

    /// <summary>Applies click NAME, hover NAME, press ID ACTION, host start or host stop.</summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so extra spaces between words are tolerated here, while host
        // start and host stop below need exactly one space; with a single word, argument is null.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var argument = words.ElementAtOrDefault(1);
        if (words.Length == 2 && (words[0] == "click" || words[0] == "hover"))
        {
            // Only buttons in the displayed tree are found, so a button inside a hidden panel
            // reports that it is not displayed.
            var button = Displayed(root).OfType<Button>().FirstOrDefault(b => b.name == argument);
            if (button == null) Console.WriteLine($"No button {argument} is displayed");
            else button.SendEvent(words[0] == "click" ? new ClickEvent() : new PointerEnterEvent());
        }
        else if (words.Length == 3 && words[0] == "press")
        {
            // A non-numeric id fails the parse, and an id outside 0-7 gets null from GetPlayer;
            // the press only counts during the next frame.
            var player = int.TryParse(argument, out var id) ? ReInput.players.GetPlayer(id) : null;
            if (player == null) Console.WriteLine($"No player {argument}");
            else player.Press(words[2]);
        }
        else if (line.Trim() == "host start") networkManager.StartHost();
        else if (line.Trim() == "host stop") networkManager.StopHost();
        else Console.WriteLine($"Unknown command: {line}");
    }

    static void Main()
    {
        BuildScene();
        // Carries lines from the reader thread to the frame loop, which takes at most one per
        // frame without blocking.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            // Marks the end of input so the loop can stop once the queue is drained.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        string shown = null;
        while (true)
        {
            Thread.Sleep(20);
            var now = clock.Elapsed.TotalSeconds;
            // The frame length is the real time elapsed, sleep overhead included: last 1.000 and
            // now 1.023 step 0.023 s.
            Engine.Step((float)(now - last));
            last = now;
            var screen = Screen();
            // shown starts as null, so the first frame always prints.
            if (screen != shown) Console.WriteLine($"--- screen ---\n{screen}");
            shown = screen;

            // During a wait, frames still run and screen changes still print, but no command is
            // taken.
            if (now < waitUntil) continue;
            if (!lines.TryTake(out var command))
            {
                // IsCompleted is only true after CompleteAdding and once the queue is empty, so
                // every typed line runs before exit.
                if (lines.IsCompleted) break;
                continue;
            }
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // At now 10, wait 2.5 holds commands until now reaches 12.5; a wait without a valid
            // number falls through to Command and is reported as unknown.
            if (words[0] == "wait" && words.Length == 2 && double.TryParse(words[1], out var seconds)) waitUntil = now + seconds;
            else Command(command);
        }
    }
}
