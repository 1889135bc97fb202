/*
 * Drives the menu scene through its real buttons and keys to check offline play, settings and
 * options kept across restarts, keyboard shortcuts and the achievements button. Every test starts
 * from the menu that GameTest loads, and state is read through the engine's singletons.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Reads which player a choice speaks for, through the punchline its GameButton holds.
    /// </summary>
    static PlayerToAffect author(Button choice)
    {
        return choice.GetComponent<GameButton>().currentPunchline.playerToAffect;
    }

    [Fact]
    public void offlineThePartnersLinesArePickedAtRandomAndDebugModeOffersEveryLineToBoth()
    {
        withSavedSoloGame();
        // Index 1 makes the local player not Player01, as the settings test checks. The partner
        // therefore opens the chat with a random first-turn line, and the offered choices belong
        // to Player02.
        Scenes.settings.playersDropdown.value = 1;
        enter("Play offline", "offline");
        play(offered => offered[0], () => choices().Length > 0);
        Assert.Contains(chat()[0], SearchEngine.instance.firstTurn().Select(p => p.text));
        Assert.All(choices(), c => Assert.Equal(PlayerToAffect.Player02, author(c)));

        enter("Menu", "menu");
        // With debug mode on, no line is picked for the partner. The chat stays empty, Player01's
        // lines are offered first, and then Player02's lines are offered.
        Scenes.settings.debugModeToggle.isOn = true;
        enter("Play offline", "offline");
        until(() => choices().Length > 0);
        Assert.Empty(chat());
        Assert.All(choices(), c => Assert.Equal(PlayerToAffect.Player01, author(c)));
        play(offered => offered[0], () => choices().Length > 0 && author(choices()[0]) == PlayerToAffect.Player02);
        Assert.Empty(EngineHost.exceptions);
    }

    [Fact]
    public void theLanguageOptionsAndSettingsAreSetSavedAndRestoredAtTheNextStart()
    {
        Assert.Equal(0.7f, Scenes.settings.delaySlider.value);
        Scenes.settings.delaySlider.value = 0.2f;
        Scenes.settings.debugModeToggle.isOn = true;
        Scenes.settings.playersDropdown.value = 1;
        Assert.Equal(0.2f, ValuesManager.instance.settings.delayBetweenActions);
        Assert.True(ValuesManager.instance.debugMode);
        Assert.False(ValuesManager.instance.isPlayer01());

        Assert.True(press("Options"));
        Scenes.options.language.value = (int)Language.French;
        Scenes.options.FXVolume.value = 0.5f;
        Assert.True(press("Close the options"));
        Assert.Equal(Language.French, LanguageManager.instance.lang);
        Assert.Equal("Voulez-vous vraiment quitter cette partie en ligne ?", LanguageManager.instance.loadTraduction("ui", 2));
        enter("Play solo", "solo");
        until(() => choices().Length > 0);
        Assert.Contains(choices(), c => label(c).StartsWith("Leo ? Tu es réveillé ?"));

        // Restarting on the same data folder shows what was saved: the language and the FX volume
        // come back, the untouched music volume stays at 1, and the options panel starts hidden.
        start();
        Assert.Equal(Language.French, LanguageManager.instance.lang);
        Assert.Equal(0.5f, Scenes.options.FXVolume.value);
        Assert.Equal(1f, Scenes.options.musicVolume.value);
        Assert.False(Scenes.options.gameObject.activeSelf);
    }

    [Fact]
    public void escapeRunsTheBackActionRReloadsTheSceneTheGameTimeActionSlowsAndQuitEnds()
    {
        enter("Play solo", "solo");
        until(() => choices().Length > 0);
        float volume = -1f;
        System.Func<bool> heard = () => ApplicationManager.instance._master.GetFloat("masterVolume", out volume) && volume == 0f;
        Assert.True(heard());
        choices()[0].onClick.Invoke();
        until(() => chat().Count == 1);
        // Kept so the reload can be seen: after R, the old TextUpdater is destroyed and compares
        // equal to null, while a new one exists.
        TextUpdater before = Object.FindObjectOfType<TextUpdater>();

        EngineHost.pressKey(KeyCode.R);
        until(() => before == null && Object.FindObjectOfType<TextUpdater>() != null);
        until(() => choices().Length > 0 || chat().Count > 1);

        Assert.True(press("Slow motion"));
        frames(1);
        // The frames helper steps 0.1 s, so a DeltaTime of 0.025 is a quarter of the normal speed.
        Assert.Equal(0.025f, GameTime.instance.DeltaTime, 4);
        Assert.True(press("Normal speed"));

        ApplicationManager.instance._canReset = false;
        EngineHost.pressKey(KeyCode.Escape);
        until(() => Application.loadedLevelName == "menu");
        until(heard);
        Assert.False(EngineHost.quitRequested);
        EngineHost.pressKey(KeyCode.Escape);
        frames(1);
        Assert.True(EngineHost.quitRequested);
    }

    [Fact]
    public void theGameCenterButtonSignsInAndShowsTheAchievementsOnItsFirstPress()
    {
        // Output is redirected into a list and restored in finally, so a failing press still
        // leaves the engine's printer in place for later tests.
        System.Action<string> print = EngineHost.output;
        System.Collections.Generic.List<string> printed = new System.Collections.Generic.List<string>();
        EngineHost.output = printed.Add;
        try
        {
            Assert.True(press("Game Center"));
            frames(2);
        }
        finally
        {
            EngineHost.output = print;
        }
        Assert.Contains(printed, line => line.StartsWith("[achievements]"));
    }
}
