// What a screen would show: each frame, the newly shown chat messages, scenery and texts, and the buttons that can be pressed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Screen
{
    /// <summary>
    /// Only Texts named exactly as one of these are printed, with "_text" cut from the label:
    /// "popup_text" prints as "[popup] ...", and "status" as "[status] ...".
    /// </summary>
    static readonly string[] _watchedTexts = { "status", "popup_text", "place_text", "caption_text", "other_turn_text" };
    /// <summary>
    /// Keys of chat messages already printed: parent name, message name, then the text or
    /// "picture". The set is emptied when a new TextUpdater appears.
    /// </summary>
    static HashSet<string> _shownMessages = new HashSet<string>();
    /// <summary>
    /// The last text seen for each watched Text. An entry goes once its Text is destroyed or
    /// inactive, so the Text's content prints again when it returns.
    /// </summary>
    static Dictionary<Text, string> _shownTexts = new Dictionary<Text, string>();
    static TextUpdater _chat;
    static GameObject _canvas;
    static string _background;
    static string _character;
    static bool _kinematic;
    static bool _faded;
    static int _sounds;
    static int _exceptions;
    /// <summary>
    /// Pressables in the order of the last listing; press(n) takes entry n - 1.
    /// </summary>
    static List<object> _pressables = new List<object>();
    /// <summary>
    /// The last listing printed, kept so that an unchanged listing isn't printed again.
    /// </summary>
    static string _listing = string.Empty;

    /// <summary>
    /// Prints what changed since the last call: a scene header for a new canvas, then chat,
    /// scenery, watched texts, new sounds, and new exceptions to the error stream. The numbered
    /// pressables come last.
    /// </summary>
    public static void update()
    {
        GameObject canvas = GameObject.Find("canvas");
        // Any change of the canvas reference prints the header, including a change to or from
        // null; Find gives null when no active "canvas" exists.
        if (canvas != _canvas)
        {
            _canvas = canvas;
            Console.WriteLine("=== " + Application.loadedLevelName + " ===");
            if (Application.loadedLevelName == "menu")
            {
                printSettings();
            }
        }
        chat();
        scenery();
        texts();
        while (_sounds < EngineHost.playedClips.Count)
        {
            Console.WriteLine("[sound] " + EngineHost.playedClips[_sounds++]);
        }
        while (_exceptions < EngineHost.exceptions.Count)
        {
            Console.Error.WriteLine("[exception] " + EngineHost.exceptions[_exceptions++]);
        }
        pressables();
    }

    /// <summary>
    /// Drops anything in angle brackets, such as rich-text tags, turns line breaks into " / " and
    /// trims. For example, "&lt;b&gt;Hi&lt;/b&gt;\nthere " gives "Hi / there", and null gives an
    /// empty string.
    /// </summary>
    public static string plain(string text)
    {
        return Regex.Replace(text ?? string.Empty, "<[^>]+>", string.Empty).Replace("\n", " / ").Trim();
    }

    /// <summary>
    /// Parses what follows the last underscore, so "chunk_12" gives 12. A name with no underscore
    /// is parsed whole, since LastIndexOf gives -1, and a non-integer gives 0. Because the sort is
    /// numeric, "m_10" comes after "m_9".
    /// </summary>
    static int number(string name)
    {
        int n;
        return int.TryParse(name.Substring(name.LastIndexOf('_') + 1), out n) ? n : 0;
    }

    /// <summary>The chat's messages now shown, in their order: by chunk, then by place in the chunk.</summary>
    public static IEnumerable<FlowMessage> messages()
    {
        return UnityEngine.Object.FindObjectsOfType<FlowMessage>()
            .Where(m => m.transform.parent != null && m.transform.parent.GetComponent<Chunk>() != null)
            .OrderBy(m => number(m.transform.parent.name)).ThenBy(m => number(m.name));
    }

    static void chat()
    {
        TextUpdater chat = UnityEngine.Object.FindObjectOfType<TextUpdater>();
        if (chat != _chat)
        {
            _chat = chat;
            _shownMessages.Clear();
        }
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        ValuesManager values = UnityEngine.Object.FindObjectOfType<ValuesManager>();
        // While retrieving, nothing is printed or recorded; messages still present print once
        // retrieving ends.
        if (values != null && values.retrieving)
        {
            return;
        }
        foreach (FlowMessage message in messages())
        {
            Text label = message.GetComponentInChildren<Text>();
            // Because the text is in the key, a message whose text changes prints again. A picture
            // prints once per chunk and message name.
            string key = message.transform.parent.name + "/" + message.name + "/" + (message.isPicture() ? "picture" : label.text);
            if (_shownMessages.Contains(key))
            {
                continue;
            }
            _shownMessages.Add(key);
            if (message.isPicture())
            {
                Image image = message.GetComponent<Image>();
                Console.WriteLine("        [picture: " + (image != null && image.sprite != null ? image.sprite.name : "?") + "]");
                continue;
            }
            string text = plain(label.text);
            if (message.isNeutralMessage())
            {
                Console.WriteLine("        ~ " + text + " ~");
                continue;
            }
            // && binds before ||: tiles "Player01" means player 1 and "Player02" means player 2.
            // Any other value defers to isPlayer01Message().
            bool first = message.tiles == "Player01" || message.tiles != "Player02" && message.isPlayer01Message();
            string who = first ? "Player 1" : "Player 2";
            // Outside solo games the speaker is marked "(you)" when being first matches
            // isFirstPlayer(), and "(partner)" otherwise.
            if (game != null && !game.solo)
            {
                who += first == game.isFirstPlayer() ? " (you)" : " (partner)";
            }
            Console.WriteLine((first ? string.Empty : "    ") + who + ": " + text);
        }
    }

    static void scenery()
    {
        BackgroundsTransition background = UnityEngine.Object.FindObjectOfType<BackgroundsTransition>();
        string backgroundName = background == null || background.GetComponent<Image>().sprite == null ? null : background.GetComponent<Image>().sprite.name;
        // A lost background prints nothing but is recorded as null, so the same background
        // returning prints again.
        if (backgroundName != _background && backgroundName != null)
        {
            Console.WriteLine("[background: " + backgroundName + "]");
        }
        _background = backgroundName;

        CharactersTransition character = UnityEngine.Object.FindObjectOfType<CharactersTransition>();
        string characterName = character == null || character.GetComponent<Image>().sprite == null ? "none" : character.GetComponent<Image>().sprite.name;
        // A change prints only if a CharactersTransition exists now and also existed on the last
        // call. For example, with no component, then sprite "a", then "b", then no sprite, the
        // four calls print nothing, nothing, "[character: b]" and "[character: none]".
        if (characterName != _character && character != null && _character != null)
        {
            Console.WriteLine("[character: " + characterName + "]");
        }
        _character = character == null ? null : characterName;

        bool kinematic = UnityEngine.Object.FindObjectOfType<Kinematic>() != null;
        if (kinematic != _kinematic)
        {
            Console.WriteLine(kinematic ? "[kinematic starts]" : "[kinematic ends]");
        }
        _kinematic = kinematic;

        PlaneFader fader = UnityEngine.Object.FindObjectOfType<PlaneFader>();
        // Faded means the fader's alpha has reached 1, and the message prints only on the call
        // where that starts. Channels summing to 0 are named black, and channels summing to 3 are
        // named white.
        bool faded = fader != null && fader.GetComponent<Image>().color.a >= 1f;
        if (faded && !_faded)
        {
            Color c = fader.GetComponent<Image>().color;
            Console.WriteLine("[screen faded to " + (c.r + c.g + c.b == 0 ? "black" : c.r + c.g + c.b == 3 ? "white" : c.ToString()) + "]");
        }
        _faded = faded;
    }

    static void texts()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (Array.IndexOf(_watchedTexts, text.name) < 0)
            {
                continue;
            }
            string shown;
            _shownTexts.TryGetValue(text, out shown);
            // An unseen Text gets null from TryGetValue, so its first non-empty text prints. Empty
            // text is recorded without printing, so a text repeated after being cleared prints
            // again.
            if (text.text != shown && !string.IsNullOrEmpty(text.text))
            {
                Console.WriteLine("[" + text.name.Replace("_text", string.Empty) + "] " + plain(text.text));
            }
            _shownTexts[text] = text.text;
        }
        // The keys are copied first because removing entries while enumerating them would throw. A
        // destroyed Text equals null through the engine's == overload.
        foreach (Text text in _shownTexts.Keys.ToArray())
        {
            if (text == null || !text.gameObject.activeInHierarchy)
            {
                _shownTexts.Remove(text);
            }
        }
    }

    static bool blocked(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts)
            {
                return true;
            }
        }
        return false;
    }

    static void pressables()
    {
        List<object> pressables = new List<object>();
        List<string> labels = new List<string>();
        // OrderBy is stable, so GameButtons come first and other buttons after, each group in
        // search order. Click entries of EventTriggers follow all buttons.
        IEnumerable<Button> buttons = UnityEngine.Object.FindObjectsOfType<Button>()
            .Where(b => b.interactable && b.enabled && !blocked(b.transform))
            .OrderBy(b => b.GetComponent<GameButton>() == null ? 1 : 0);
        foreach (Button b in buttons)
        {
            Text label = b.GetComponentInChildren<Text>();
            string text = label == null ? b.name : plain(label.text);
            Image portrait = b.GetComponent<GameButton>() == null ? null : b.transform.FindChild("portrait").GetComponent<Image>();
            if (portrait != null && portrait.enabled && portrait.sprite != null)
            {
                text += "   (to " + portrait.sprite.name + ")";
            }
            pressables.Add(b);
            labels.Add(text);
        }
        foreach (EventTrigger trigger in UnityEngine.Object.FindObjectsOfType<EventTrigger>())
        {
            foreach (EventTrigger.Entry entry in trigger.triggers)
            {
                if (entry.eventID == EventTriggerType.PointerClick)
                {
                    pressables.Add(entry);
                    labels.Add("link in \"" + plain(trigger.transform.parent.GetComponent<Text>().text) + "\"");
                }
            }
        }
        // Numbering starts at 1: buttons "Yes" and "No" give "  1) Yes" and "  2) No" on two
        // lines.
        string listing = string.Join("\n", labels.Select((l, i) => "  " + (i + 1) + ") " + l));
        // The pressables are replaced on every call, even when the listing is unchanged, so press
        // acts on the current objects.
        _pressables = pressables;
        if (listing != _listing)
        {
            _listing = listing;
            if (listing.Length > 0)
            {
                Console.WriteLine(listing);
            }
        }
    }

    public static void press(int number)
    {
        // Numbers are 1-based; a number out of range prints a note and changes nothing.
        if (number < 1 || number > _pressables.Count)
        {
            Console.WriteLine("(no button " + number + ")");
            return;
        }
        object pressable = _pressables[number - 1];
        // Emptying the kept listing makes the next pressables() print the list even if it is
        // unchanged.
        _listing = string.Empty;
        // Buttons run their onClick listeners. Any other entry is a PointerClick entry, whose
        // callback gets a new BaseEventData.
        if (pressable is Button b)
        {
            b.onClick.Invoke();
        }
        else
        {
            ((EventTrigger.Entry)pressable).callback.Invoke(new BaseEventData());
        }
    }

    /// <summary>
    /// Prints nothing when there is no ValuesManager. Volumes appear only when Scenes.options
    /// exists, and numbers keep at most two decimals, so 0.333 gives "0.33".
    /// </summary>
    public static void printSettings()
    {
        ValuesManager values = UnityEngine.Object.FindObjectOfType<ValuesManager>();
        if (values == null)
        {
            return;
        }
        Console.WriteLine("[settings] delay " + values.settings.delayBetweenActions.ToString("0.##") + " s, debug " + (values.debugMode ? "on" : "off")
            + ", player " + (values.isPlayer01() ? 1 : 2) + ", language " + LanguageManager.instance.lang
            + (Scenes.options == null ? string.Empty : ", music " + Scenes.options.musicVolume.value.ToString("0.##") + ", fx " + Scenes.options.FXVolume.value.ToString("0.##")));
    }
}
