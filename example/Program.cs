// The start: runs the game's frames in real time, prints what a screen would newly show, and reads typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Filled by the input thread and drained by the main loop, so it must be a thread-safe queue;
    /// a null entry marks the end of standard input.
    /// </summary>
    static ConcurrentQueue<string> _commands = new ConcurrentQueue<string>();
    /// <summary>
    /// Clock time in seconds before which no queued command runs; it starts at zero, so commands
    /// run at once until a "wait" sets it.
    /// </summary>
    static double _waitUntil;

    public static int Main(string[] args)
    {
        string server = "http://127.0.0.1:8080/";
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".chat-story");
        // Arguments are read as flag and value pairs, stepping by two; a flag in the last position
        // has no value and is not read, and unrecognised pairs are skipped.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--server")
            {
                // A trailing slash is added so request paths can be appended to the address
                // directly.
                server = args[i + 1].EndsWith("/") ? args[i + 1] : args[i + 1] + "/";
            }
            else if (args[i] == "--data")
            {
                data = args[i + 1];
            }
        }
        Directory.CreateDirectory(data);
        EngineHost.setDataPath(data);
        EngineHost.printLogs = Array.IndexOf(args, "--logs") >= 0;
        Console.WriteLine("Chat story. Saves in " + data + ", server " + server);
        Console.WriteLine("Type a number to press that button, or: back, r, language english|french, player 1|2, debug on|off, delay S, music V, fx V, settings, wait S, quit.");

        // Scenes and prefabs must be registered before the first scene is loaded by name.
        Scenes.register(server);
        EngineHost.loadScene("menu");
        // A background thread, so a ReadLine still blocked at quit does not keep the process
        // alive.
        new Thread(readInput) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!EngineHost.quitRequested)
        {
            string command;
            // A pending wait holds back the whole queue, not only the next command: "wait 2" run
            // at 5 s keeps every later command queued until 7 s.
            while (clock.Elapsed.TotalSeconds >= _waitUntil && _commands.TryDequeue(out command))
            {
                if (command == null || command == "quit")
                {
                    EngineHost.quitRequested = true;
                    break;
                }
                execute(command, clock.Elapsed.TotalSeconds);
            }
            double now = clock.Elapsed.TotalSeconds;
            // The frame step is capped at 0.1 s, so a gap of 0.35 s between frames advances the
            // game by only 0.1 s.
            EngineHost.step((float)Math.Min(now - last, 0.1));
            last = now;
            Screen.update();
            // Sleeping 20 ms bounds the loop to about 50 frames per second.
            Thread.Sleep(20);
        }
        Console.WriteLine("Bye.");
        return 0;
    }

    static void readInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            _commands.Enqueue(line.Trim().ToLowerInvariant());
        }
        _commands.Enqueue(null);
    }

    static void execute(string command, double now)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        int number;
        float value = 0f;
        // The second word is parsed with the invariant culture, so "0.5" reads as one half
        // whatever the system locale.
        bool hasValue = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        if (int.TryParse(words[0], out number))
        {
            Screen.press(number);
            return;
        }
        switch (words[0])
        {
            case "wait":
                // Without a readable number the wait lasts one second.
                _waitUntil = now + (hasValue ? value : 1f);
                return;
            case "back":
            case "escape":
                EngineHost.pressKey(KeyCode.Escape);
                return;
            case "r":
            case "reload":
                EngineHost.pressKey(KeyCode.R);
                return;
            case "settings":
                Screen.printSettings();
                return;
        }
        // The remaining commands change components that the menu scene builds; until it has been
        // built once, both fields are null.
        if (Scenes.settings == null || Scenes.options == null)
        {
            Console.WriteLine("(settings and options are set in the menu)");
            return;
        }
        string argument = words.Length > 1 ? words[1] : string.Empty;
        if (!hasValue && (words[0] == "music" || words[0] == "fx" || words[0] == "delay"))
        {
            Console.WriteLine("(" + words[0] + " needs a number)");
            return;
        }
        switch (words[0])
        {
            case "language":
                // Any argument beginning with "fr" chooses French; anything else, including none,
                // chooses English.
                Scenes.options.language.value = argument.StartsWith("fr") ? (int)Language.French : (int)Language.English;
                Scenes.options.save();
                break;
            case "music":
                Scenes.options.musicVolume.value = value;
                Scenes.options.save();
                break;
            case "fx":
                Scenes.options.FXVolume.value = value;
                Scenes.options.save();
                break;
            case "player":
                // "2" selects the second dropdown entry; any other argument selects the first.
                Scenes.settings.playersDropdown.value = argument == "2" ? 1 : 0;
                break;
            case "debug":
                Scenes.settings.debugModeToggle.isOn = argument == "on";
                break;
            case "delay":
                Scenes.settings.delaySlider.value = value;
                break;
            default:
                Console.WriteLine("(unknown command: " + command + ")");
                return;
        }
        // Only successful changes reach this print, because an unknown command returned above.
        Screen.printSettings();
    }
}
