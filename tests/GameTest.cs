using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the game as the host does (its scenes, from the menu) and plays it through the real buttons, frame by frame.</summary>
public abstract class GameTest : EngineTest
{
    /// <summary>
    /// Points at a loopback address where no game server is started, so online actions fail unless
    /// a subclass passes its own server.
    /// </summary>
    protected GameTest() : this("http://127.0.0.1:9/")
    {
    }

    protected GameTest(string server)
    {
        // A fixed seed makes the random picks, such as the partner's lines offline, the same on
        // every run.
        UnityEngine.Random.seed = 7;
        Scenes.register(server);
        start();
    }

    /// <summary>Starts the program again on the same data folder.</summary>
    protected static void start()
    {
        // The world is cleared but dataPath is kept, so a restart finds the saves and settings the
        // previous run left.
        EngineHost.clear();
        EngineHost.loadScene("menu");
        frames(3);
    }

    protected static IEnumerable<Button> buttons()
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.interactable);
    }

    protected static string label(Button b)
    {
        return Screen.plain(b.GetComponentInChildren<Text>().text);
    }

    protected static bool press(string text)
    {
        Button b = buttons().FirstOrDefault(x => label(x).Contains(text));
        if (b == null)
        {
            return false;
        }
        b.onClick.Invoke();
        return true;
    }

    /// <summary>Steps frames until the condition holds; with a pause, in real time, so that web requests get their answers.</summary>
    protected static void until(Func<bool> condition, int maxFrames = 600, int pauseMilliseconds = 0)
    {
        // The condition is checked before each frame. If it still fails after maxFrames, the
        // Assert below fails the test rather than looping forever.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            frames(1);
            System.Threading.Thread.Sleep(pauseMilliseconds);
        }
        Assert.True(condition());
    }

    protected static void enter(string button, string level)
    {
        Assert.True(press(button), "no button " + button);
        until(() => Application.loadedLevelName == level);
        frames(5);
    }

    protected static Button[] choices()
    {
        return UnityEngine.Object.FindObjectsOfType<GameButton>().Where(g => g.isInteractable()).Select(g => g.GetComponent<Button>()).ToArray();
    }

    protected static Button prefer(Button[] offered, params string[] texts)
    {
        foreach (string text in texts)
        {
            Button b = offered.FirstOrDefault(x => label(x).Contains(text));
            if (b != null)
            {
                return b;
            }
        }
        // Falls back to the first offered button when no text matches; offered must not be empty.
        return offered[0];
    }

    /// <summary>The chat as shown, in order: texts, or [picture name].</summary>
    protected static List<string> chat()
    {
        return Screen.messages()
            .Select(m => m.isPicture() ? "[picture " + m.GetComponent<Image>().sprite.name + "]" : Screen.plain(m.GetComponentInChildren<Text>().text))
            .ToList();
    }

    /// <summary>Each frame: picks one of the offered lines, or taps to continue, or clicks a caption through; until done.</summary>
    protected static void play(Func<Button[], Button> pick, Func<bool> done, Action everyFrame = null)
    {
        // The 4000-frame cap stops a story that never reaches done from hanging the run; the
        // Assert after the loop then fails.
        for (int i = 0; i < 4000 && !done(); i++)
        {
            frames(1);
            if (everyFrame != null)
            {
                everyFrame();
            }
            // Checked again after the frame, so nothing is clicked once the goal is reached.
            if (done())
            {
                break;
            }
            Button[] offered = choices();
            if (offered.Length > 0)
            {
                pick(offered).onClick.Invoke();
            }
            else if (!press("Tap to continue"))
            {
                press("Next");
            }
        }
        Assert.True(done());
        // Exceptions the engine caught during play fail the test even when done holds.
        Assert.Empty(EngineHost.exceptions);
    }

    /// <summary>Leaves a saved solo game behind, as a player who quit in the middle does, and starts again.</summary>
    protected void withSavedSoloGame()
    {
        GameStateSave state = new GameStateSave();
        state.fileName = "Test";
        // A single line, id 0, so that the save is not empty.
        state.punchlinesID.Add(0);
        DataManager.SaveBinaryData(file("gameState.save"), state);
        // Restarts so that the menu is built with the save already on disk.
        start();
    }

    protected string file(string name)
    {
        return Path.Combine(dataPath, name);
    }

    protected static List<int> saved(string path)
    {
        GameStateSave state;
        DataManager.LoadBinaryData(path, out state);
        return state.punchlinesID;
    }
}
