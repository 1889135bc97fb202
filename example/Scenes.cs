// The scenes of the game, as Unity's scene files would hold them: objects, components, settings and event wiring.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// A default only; register replaces it with the server address passed to it.
    /// </summary>
    public static string serverURL = "http://127.0.0.1:8080/";
    /// <summary>
    /// Set each time the menu scene is built and read by the console commands; they keep pointing
    /// at the last menu's components.
    /// </summary>
    public static OptionsData options;
    public static SetupSettingsUI settings;

    /// <summary>
    /// Built once in register and shared by every game scene; the mixer is shared by the
    /// application manager and both volume sliders.
    /// </summary>
    static GameObject _buttonPrefab;
    static GameObject _chunkPrefab;
    static GameObject _messagePrefab;
    static AudioMixer _mixer;

    /// <summary>
    /// Must run once before any scene is loaded: it builds the shared prefabs first, because the
    /// scene builders registered below read them.
    /// </summary>
    public static void register(string server)
    {
        serverURL = server;
        _mixer = new AudioMixer { name = "master" };
        _buttonPrefab = EngineHost.prefab(buttonPrefab);
        _chunkPrefab = EngineHost.prefab(chunkPrefab);
        _messagePrefab = EngineHost.prefab(messagePrefab);
        // Registered under a Resources path, so a Resources.Load of that path returns this prefab
        // instead of looking for a file.
        EngineHost.registerPrefab("Prefabs/Kinematics/intro", EngineHost.prefab(() => kinematicPrefab("intro")));
        EngineHost.registerScene("menu", menu);
        // All three game scenes come from the one builder; the mode string picks the manager and
        // the objects that only some modes have.
        EngineHost.registerScene("solo", () => game("solo"));
        EngineHost.registerScene("offline", () => game("offline"));
        EngineHost.registerScene("online", () => game("online"));
    }

    // ------------------------------------------------------------ helpers

    public static GameObject ui(string name, Transform parent, float width = 100, float height = 100)
    {
        // Created with a RectTransform so the cast just below holds; a null parent makes a root
        // object.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static void stretch(GameObject go)
    {
        // Anchors span the whole parent and sizeDelta is zero, so the object fills its parent
        // exactly, whatever its earlier size.
        RectTransform rT = (RectTransform)go.transform;
        rT.anchorMin = Vector2.zero;
        rT.anchorMax = Vector2.one;
        rT.sizeDelta = Vector2.zero;
    }

    static void top(GameObject go, float height)
    {
        // Anchored along the parent's top edge with a top pivot: full width and the given height,
        // growing downward; a height of 0 starts an empty list.
        RectTransform rT = (RectTransform)go.transform;
        rT.anchorMin = new Vector2(0, 1);
        rT.anchorMax = Vector2.one;
        rT.pivot = new Vector2(0.5f, 1);
        rT.sizeDelta = new Vector2(0, height);
    }

    public static Text text(string name, Transform parent, string value)
    {
        // Every label is 600 by 40 with font size 30.
        Text t = ui(name, parent, 600, 40).AddComponent<Text>();
        t.fontSize = 30;
        t.text = value;
        return t;
    }

    public static Button button(string label, Transform parent, params UnityAction[] onClick)
    {
        // Actions are added as listeners in the order given, so a click runs them in that order;
        // "Start a new game" removes the save before loading the solo scene.
        GameObject go = ui("button_" + label, parent, 400, 80);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        b.targetGraphic = go.GetComponent<Image>();
        text("label", go.transform, label);
        foreach (UnityAction action in onClick)
        {
            b.onClick.AddListener(action);
        }
        return b;
    }

    static T load<T>(Transform parent, string scene) where T : MenuActionLoadScene
    {
        // The object is named after the action type and the scene, and _name holds the scene that
        // the action loads.
        T a = ui(typeof(T).Name + "_" + scene, parent).AddComponent<T>();
        a._name = scene;
        return a;
    }

    /// <summary>The pooler's pools are a serialized private field, set as the scene file sets it.</summary>
    public static void setPools(ObjectsPooler pooler, params Pool[] pools)
    {
        // The pools field is private, so it is set through reflection; if no such field exists,
        // GetField gives null and SetValue throws.
        typeof(ObjectsPooler).GetField("_pools", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(pooler, pools);
    }

    static Sprite blank(int width, int height)
    {
        // The sprite covers the whole blank texture.
        return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), Vector2.zero);
    }

    static GameObject canvas()
    {
        // A 1000 by 1600 root canvas with no parent; each scene builds its own.
        GameObject go = ui("canvas", null, 1000, 1600);
        go.AddComponent<Canvas>();
        return go;
    }

    static Slider slider(string name, Transform parent, float min, float max)
    {
        // Only the range is set; the value is left to the callers.
        Slider s = ui(name, parent).AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    static Dropdown dropdown(string name, Transform parent, params string[] choices)
    {
        // Options are added in the order given, so an entry's index is its position: in the
        // language dropdown 0 is English and 1 is French, matching the Language enum.
        Dropdown d = ui(name, parent).AddComponent<Dropdown>();
        foreach (string choice in choices)
        {
            d.options.Add(new Dropdown.OptionData(choice));
        }
        return d;
    }

    // ------------------------------------------------------------ prefabs

    static GameObject buttonPrefab()
    {
        // Template for the in-game choice buttons, reached through the values manager's settings:
        // a Button over an Image, a GameButton, an empty text child and a 60 by 60 portrait image.
        GameObject go = ui("game_button", null, 900, 80);
        Image image = go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        b.targetGraphic = image;
        go.AddComponent<GameButton>();
        text("text", go.transform, string.Empty);
        ui("portrait", go.transform, 60, 60).AddComponent<Image>();
        return go;
    }

    static GameObject chunkPrefab()
    {
        GameObject go = ui("chunk", null);
        RectTransform rT = (RectTransform)go.transform;
        // Anchors and pivot sit at top centre, so a chunk is placed by its top edge and extends
        // downward.
        rT.anchorMin = rT.anchorMax = rT.pivot = new Vector2(0.5f, 1);
        Chunk chunk = go.AddComponent<Chunk>();
        CreateMessageAnimation animation = go.AddComponent<CreateMessageAnimation>();
        animation.scaleInSpeed = 4;
        // The event is created here and forwarded to the chunk's own CreateMessageAnimation, so
        // each message creation reaches it.
        chunk.onMessageCreation = new UnityEventRectTransform();
        chunk.onMessageCreation.AddListener(animation.onMessageCreation);
        return go;
    }

    static GameObject messagePrefab()
    {
        // This name is the one MessageCreator passes to the pooler when it has no object to reuse.
        GameObject go = ui("message_template", null);
        RectTransform rT = (RectTransform)go.transform;
        rT.anchorMin = rT.anchorMax = rT.pivot = new Vector2(0.5f, 1);
        go.AddComponent<FlowMessage>();
        ui("text", go.transform).AddComponent<ExtendedText>().fontSize = 30;
        return go;
    }

    static GameObject kinematicPrefab(string name)
    {
        // Full-canvas size; its caption container starts invisible.
        GameObject go = ui(name, null, 1000, 1600);
        go.AddComponent<Kinematic>();
        GameObject container = ui("caption_container", go.transform, 900, 200);
        container.AddComponent<ReceiverCanvasAlpha>()._speed = 4;
        // Alpha 0 hides the caption and its button until the container is faded in.
        container.GetComponent<CanvasGroup>().alpha = 0;
        GameObject caption = ui("caption", container.transform, 900, 200);
        caption.AddComponent<Image>();
        text("caption_text", caption.transform, string.Empty);
        // The Next button gets no listener here.
        button("Next", container.transform);
        return go;
    }

    // ------------------------------------------------------------ scenes

    static void persistent()
    {
        // Objects built once for the whole run; menu calls this only when no ApplicationManager
        // exists, so coming back to the menu does not add a second set.
        GameObject app = new GameObject("application_manager");
        app.AddComponent<ApplicationManager>()._master = _mixer;
        text("loading", app.transform, "Loading...");
        GameObject plane = ui("plane_fader", app.transform, 1000, 1600);
        plane.AddComponent<Image>().color = Color.clear;
        plane.AddComponent<PlaneFader>();

        new GameObject("game_time").AddComponent<GameTime>();
        ValuesManager values = new GameObject("values_manager").AddComponent<ValuesManager>();
        // The settings asset is created in code and given the shared button prefab.
        values.settings = ScriptableObject.CreateInstance<ValuesManagerSettings>();
        values.settings.buttonPrefab = _buttonPrefab;
        // The address is copied when this object is built.
        values.serverURL = serverURL;
        new GameObject("player_data").AddComponent<PlayerData>();
        new GameObject("language").AddComponent<LanguageManager>();
        new GameObject("network_manager").AddComponent<AsynchronousNetworkManager>();
        new GameObject("network_data").AddComponent<NetworkDataManager>();
        new GameObject("success").AddComponent<SuccessManager>();
        new GameObject("google_play").AddComponent<GooglePlayManager>();
    }

    static void menu()
    {
        if (Object.FindObjectOfType<ApplicationManager>() == null)
        {
            persistent();
        }
        Transform root = canvas().transform;
        text("title", root, "Chat story");
        Text status = text("status", root, string.Empty);

        // Play solo goes through StartAction, whose onExistingSave shows the continue-or-new
        // choice.
        StartAction start = load<StartAction>(root, "solo");
        GameObject choice = ui("continue_or_new", root);
        // Continue loads the solo scene without touching the save.
        button("Continue the saved game", choice.transform, load<MenuActionLoadScene>(root, "solo").execute);
        RemoveSaveAction newGame = ui("new_game", root).AddComponent<RemoveSaveAction>();
        button("Start a new game", choice.transform, newGame.execute, load<MenuActionLoadScene>(root, "solo").execute);
        // Hidden until StartAction reports a save; "Remove the save" hides it again.
        choice.SetActive(false);
        start.onExistingSave.AddListener(() => choice.SetActive(true));
        button("Play solo", root, start.execute);
        button("Play offline", root, load<MenuActionLoadScene>(root, "offline").execute);
        button("Remove the save", root, ui("remove_save", root).AddComponent<RemoveSaveAction>().execute, () => choice.SetActive(false));

        FindPartner partner = ui("find_partner", root).AddComponent<FindPartner>();
        // Once started, the partner search repeats every second.
        partner.loopTime = 1f;
        partner.onSuccess.AddListener(() => status.text = "Partner found");
        // On success the status changes first and then the online scene loads.
        partner.onSuccess.AddListener(load<MenuActionLoadScene>(root, "online").execute);
        ServerConnectionAction connect = ui("connect", root).AddComponent<ServerConnectionAction>();
        connect.onSuccess.AddListener(() => status.text = "Connected to the server");
        connect.onFailure.AddListener(() => status.text = "Connection failed");
        button("Online: connect", root, connect.execute);
        EnterWaitingRoomAction enter = ui("enter", root).AddComponent<EnterWaitingRoomAction>();
        enter.onSuccess.AddListener(() => status.text = "Waiting for a partner...");
        // Entering the waiting room starts the partner search; leaving it, below, stops the
        // search.
        enter.onSuccess.AddListener(partner.start);
        enter.onFailure.AddListener(() => status.text = "Could not enter the waiting room");
        button("Online: enter the waiting room", root, enter.execute);
        ExitWaitingRoomAction exit = ui("exit", root).AddComponent<ExitWaitingRoomAction>();
        exit.onSuccess.AddListener(partner.stop);
        exit.onSuccess.AddListener(() => status.text = "Left the waiting room");
        exit.onFailure.AddListener(() => status.text = "Could not leave the waiting room");
        button("Online: exit the waiting room", root, exit.execute);
        LoadNetworkDataAction resume = ui("resume", root).AddComponent<LoadNetworkDataAction>();
        resume.sceneToLoad = "online";
        resume.onFailure.AddListener(() => status.text = "No online game to resume");
        button("Online: resume the game", root, resume.execute);
        ChangeServerAction server = ui("server", root).AddComponent<ChangeServerAction>();
        // All three addresses are the same here, so each dropdown entry selects the one server
        // given at start.
        server.serverURL = server.boxURL = server.localURL = serverURL;
        dropdown("server_choice", root, "server", "box", "local").onValueChanged.AddListener(server.onValueChanged);

        button("Achievements", root, ui("google_play", root).AddComponent<GooglePlayAction>().execute);
        button("Game Center", root, ui("game_center", root).AddComponent<GameCenterAction>().execute);
        OpenURLAction site = ui("site", root).AddComponent<OpenURLAction>();
        site.link = "https://example.com/chat-story";
        button("Website", root, site.execute);
        OpenURLByDeviceAction store = ui("store", root).AddComponent<OpenURLByDeviceAction>();
        store.android = "https://example.com/chat-story/android";
        store.ios = "https://example.com/chat-story/ios";
        button("Rate the game", root, store.execute);

        GameObject optionsPanel = ui("options", root);
        // Stored in the static field so that console commands can change the volumes and the
        // language.
        options = optionsPanel.AddComponent<OptionsData>();
        options.setDefaultLanguage = true;
        options.musicVolume = slider("music", optionsPanel.transform, 0, 1);
        options.FXVolume = slider("fx", optionsPanel.transform, 0, 1);
        // Both volumes start at 1 before any listener is attached, so this setting sends nothing
        // to the mixer.
        options.musicVolume.value = options.FXVolume.value = 1;
        options.language = dropdown("language", optionsPanel.transform, "English", "French");
        SliderVolume music = ui("music_volume", root).AddComponent<SliderVolume>();
        music.mixer = _mixer;
        // Names the mixer parameter that each slider drives.
        music.exposedParam = "musicVolume";
        SliderVolume fx = ui("fx_volume", root).AddComponent<SliderVolume>();
        fx.mixer = _mixer;
        fx.exposedParam = "fxVolume";
        DropdownLanguage language = ui("dropdown_language", root).AddComponent<DropdownLanguage>();
        options.musicVolume.onValueChanged.AddListener(music.execute);
        options.FXVolume.onValueChanged.AddListener(fx.execute);
        options.language.onValueChanged.AddListener(language.execute);
        // Closing saves the options before hiding the panel.
        button("Close the options", optionsPanel.transform, options.save, () => optionsPanel.SetActive(false));
        button("Options", root, () => optionsPanel.SetActive(true));

        GameObject settingsPanel = ui("settings", root);
        // Stored statically for the console commands "delay", "debug" and "player".
        settings = settingsPanel.AddComponent<SetupSettingsUI>();
        SetValuesManager setValues = settingsPanel.AddComponent<SetValuesManager>();
        settings.delaySlider = slider("delay", settingsPanel.transform, 0, 3);
        settings.debugModeToggle = ui("debug", settingsPanel.transform).AddComponent<Toggle>();
        settings.playersDropdown = dropdown("player", settingsPanel.transform, "Player 1", "Player 2");
        // Each control forwards its changes to SetValuesManager, so a change made from the console
        // reaches it through these listeners.
        settings.delaySlider.onValueChanged.AddListener(setValues.setDelay);
        settings.debugModeToggle.onValueChanged.AddListener(setValues.setDebugMode);
        settings.playersDropdown.onValueChanged.AddListener(setValues.setPlayer);

        MenuActionQuit quit = ui("quit", root).AddComponent<MenuActionQuit>();
        button("Quit", root, quit.execute);
        // The back input quits from the menu, the same as the Quit button.
        new GameObject("back").AddComponent<BackInput>().toExecute.AddListener(quit.execute);
    }

    static void game(string mode)
    {
        GameObject managers = new GameObject("[GAME]");
        // Any mode other than "solo" or "offline" gets the online manager; the cast gives the
        // conditional a common type.
        GameManager gameManager = mode == "solo" ? managers.AddComponent<GameManagerSolo>()
            : mode == "offline" ? (GameManager)managers.AddComponent<GameManagerOffline>()
            : managers.AddComponent<GameManagerOnline>();
        if (mode == "online")
        {
            // Only the online scene polls the network, once a second.
            NetworkReceiver receiver = managers.AddComponent<NetworkReceiver>();
            receiver.loopTime = 1f;
            receiver.secureWaitingTime = 0.5f;
        }
        managers.AddComponent<SearchEngine>();
        managers.AddComponent<TextReader>();
        managers.AddComponent<Simulation>();
        managers.AddComponent<TagsDelayer>();
        managers.AddComponent<CountersManager>();
        managers.AddComponent<CodedWordsManager>();
        managers.AddComponent<RegexManager>();
        new GameObject("[DELAYER]").AddComponent<Delayer>();
        EndingSave ending = managers.AddComponent<EndingSave>();
        new GameObject("[SOUNDS]").AddComponent<SoundsManager>();
        new GameObject("FX_source").AddComponent<AudioSource>();
        new GameObject("UI_cam").AddComponent<Camera>();

        List<Portrait> portraits = new List<Portrait>();
        // One portrait per sprite in the Portraits resource folder, named after that sprite.
        foreach (Sprite sprite in Resources.LoadAll<Sprite>("Portraits"))
        {
            portraits.Add(new Portrait { name = sprite.name, sprite = sprite });
        }
        new GameObject("[PORTRAITS]").AddComponent<PortraitsContainer>().portraits = portraits.ToArray();

        ObjectsPooler pooler = new GameObject("[POOLER]").AddComponent<ObjectsPooler>();
        // Four chunks and twenty messages are pooled up front.
        setPools(pooler, new Pool { prefab = _chunkPrefab, instancesNumber = 4 }, new Pool { prefab = _messagePrefab, instancesNumber = 20 });
        MessageCreator creator = new GameObject("[MESSAGE_CREATOR]").AddComponent<MessageCreator>();
        // Matched by name in MessageCreator: the two players' messages sit left and right with a
        // sprite, and neutral ones sit centred without a sprite and with wider spacing.
        creator.tilesStyles = new[]
        {
            new TilesStyle { name = "Player01", anchor = TextUpdater.AnchorType.Left, sprite = blank(64, 64), spacing = new Vector2(10, 10) },
            new TilesStyle { name = "Player02", anchor = TextUpdater.AnchorType.Right, sprite = blank(64, 64), spacing = new Vector2(10, 10) },
            new TilesStyle { name = "Neutral", anchor = TextUpdater.AnchorType.Center, spacing = new Vector2(20, 20) },
        };

        Transform root = canvas().transform;
        GameObject background = ui("background", root, 1600, 1600);
        background.AddComponent<Image>();
        ReceiverRectMoveAdd pan = background.AddComponent<ReceiverRectMoveAdd>();
        pan._speed = 0.5f;
        pan._defineValuesOnEachPlay = true;
        BackgroundsTransition backgrounds = background.AddComponent<BackgroundsTransition>();
        GameObject character = ui("character", root, 600, 1000);
        character.AddComponent<Image>();
        CharactersTransition characters = character.AddComponent<CharactersTransition>();
        ReceiverCanvasAlpha characterFade = character.AddComponent<ReceiverCanvasAlpha>();
        characterFade._speed = 2f;
        // The character starts fully transparent.
        character.GetComponent<CanvasGroup>().alpha = 0;
        GameObject fade = ui("fade", root, 1000, 1600);
        // The fade starts clear; the tween's target is black.
        fade.AddComponent<Image>().color = Color.clear;
        ReceiverColorTo fadeTween = fade.AddComponent<ReceiverColorTo>();
        fadeTween._desiredColor = Color.black;
        fadeTween._speed = 2f;

        GameObject gameUI = ui("game", root);
        stretch(gameUI);
        ReceiverCanvasAlpha gameAlpha = gameUI.AddComponent<ReceiverCanvasAlpha>();
        // The chat area starts at alpha 0 and, with _playOnStart set, its receiver plays when the
        // scene starts.
        gameUI.GetComponent<CanvasGroup>().alpha = 0;
        gameAlpha._playOnStart = true;
        gameAlpha._speed = 2f;
        GameObject scroll = ui("scroll", gameUI.transform);
        stretch(scroll);
        scroll.AddComponent<ScrollRect>();
        GameObject content = ui("content", scroll.transform);
        // Anchored at the top with zero height; ResizeRectAnimation, linked to the updater below,
        // changes its size.
        top(content, 0);
        scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        ReceiverRectMoveAdd scrolling = content.AddComponent<ReceiverRectMoveAdd>();
        scrolling._speed = 3f;
        scrolling._defineValuesOnEachPlay = true;
        ResizeRectAnimation resize = content.AddComponent<ResizeRectAnimation>();
        TextUpdater updater = content.AddComponent<TextUpdater>();
        top(ui("content", content.transform), 0);
        // Holds the choice buttons, top-centred and with no height at first.
        GameObject buttons = ui("buttons", content.transform, 1000, 0);
        RectTransform buttonsRect = (RectTransform)buttons.transform;
        buttonsRect.anchorMin = buttonsRect.anchorMax = buttonsRect.pivot = new Vector2(0.5f, 1);
        buttons.AddComponent<ButtonsManager>();
        updater.buttons = buttonsRect;
        MenuActionReset reset = ui("reset_action", root).AddComponent<MenuActionReset>();
        Button resetButton = button("Back to the menu", content.transform, reset.execute);
        // Hidden at start; the updater holds its rect.
        resetButton.gameObject.SetActive(false);
        updater.resetButton = (RectTransform)resetButton.transform;
        Button waiting = button("Tap to continue", content.transform);
        // A click is handled by the DelayerInputAction added to the same button.
        waiting.onClick.AddListener(waiting.gameObject.AddComponent<DelayerInputAction>().execute);
        waiting.gameObject.AddComponent<DelayerInputFeedback>();
        updater.waitingFeedback = (RectTransform)waiting.transform;
        GameObject otherTurn = ui("other_turn", content.transform);
        text("other_turn_text", otherTurn.transform, "The other player is writing...");
        // Hidden at start; the updater receives it as the feedback for the other player's turn.
        otherTurn.SetActive(false);
        updater.otherPlayerTurnFeedback = (RectTransform)otherTurn.transform;
        // Each rect resize that the updater reports goes to ResizeRectAnimation.
        updater.onResizeRect.AddListener(resize.onResizeRect);

        GameObject place = ui("place", root);
        text("place_text", place.transform, string.Empty);
        // BackgroundsTransition gets the place label, the black fade, the chat canvas and the
        // character image.
        backgrounds.place = place;
        backgrounds.fade = fadeTween;
        backgrounds.gameCanvas = gameAlpha;
        backgrounds.character = character.GetComponent<Image>();

        GameObject hud = ui("hud", root);
        UnityAction back;
        // Online, leaving quits the online game, then disconnects, then returns to the menu
        // whether the disconnection succeeds or fails.
        if (mode == "online")
        {
            QuitOnlineAction quitOnline = ui("quit_online", root).AddComponent<QuitOnlineAction>();
            ServerDisconnectionAction disconnect = ui("disconnect", root).AddComponent<ServerDisconnectionAction>();
            MenuActionLoadScene toMenu = load<MenuActionLoadScene>(root, "menu");
            quitOnline.onExecute.AddListener(disconnect.execute);
            disconnect.onSuccess.AddListener(toMenu.execute);
            disconnect.onFailure.AddListener(toMenu.execute);
            back = quitOnline.execute;
        }
        else
        {
            back = load<MenuActionLoadScene>(root, "menu").execute;
        }
        button("Menu", hud.transform, back);
        // The back input does the same as the Menu button.
        new GameObject("back").AddComponent<BackInput>().toExecute.AddListener(back);
        Button hide = button("Hide the chat", hud.transform);
        HideGUIButton hideGUI = hide.gameObject.AddComponent<HideGUIButton>();
        hideGUI._canvasReceiver = gameAlpha;
        hide.onClick.AddListener(hideGUI.onClick);
        GameTimeAction slow = ui("slow", root).AddComponent<GameTimeAction>();
        // The slow-motion action uses a scale of 0.25; the normal-speed one keeps its default
        // scale value.
        slow.scaleValue = 0.25f;
        button("Slow motion", hud.transform, slow.execute);
        button("Normal speed", hud.transform, ui("normal", root).AddComponent<GameTimeAction>().execute);
        if (mode == "solo")
        {
            // Solo only: the HUD button reloads the checkpoint and then reloads the solo scene.
            ReloadCheckpointAction reload = ui("reload_checkpoint", root).AddComponent<ReloadCheckpointAction>();
            button("Reload the last checkpoint", hud.transform, reload.execute, load<MenuActionLoadScene>(root, "solo").execute);
        }

        GameObject popup = ui("popup", root, 800, 400);
        InGamePopup inGamePopup = popup.AddComponent<InGamePopup>();
        text("popup_text", popup.transform, string.Empty);
        GameObject panel = ui("panel", popup.transform, 800, 100);
        inGamePopup.panel = (RectTransform)panel.transform;
        inGamePopup.yesButton = button("Yes", panel.transform);
        inGamePopup.noButton = button("No", panel.transform);
        inGamePopup.validationButton = button("OK", panel.transform);

        KinematicsTransition kinematics = new GameObject("kinematics").AddComponent<KinematicsTransition>();
        EventsManager events = managers.AddComponent<EventsManager>();
        // Each event is created here before its listener is added; background and character
        // changes carry a sprite, and the kinematic launch carries a string.
        events.onChangeBackground = new UnityEventSprite();
        events.onChangeBackground.AddListener(backgrounds.onTransition);
        events.onChangeCharacter = new UnityEventSprite();
        events.onChangeCharacter.AddListener(characters.onTransition);
        events.onLaunchKinematic = new UnityEventString();
        events.onLaunchKinematic.AddListener(kinematics.onTransition);
        // The end of the story triggers the ending save.
        events.onEnd.AddListener(ending.save);
    }
}
