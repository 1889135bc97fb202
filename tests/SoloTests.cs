/*
 * Plays the solo story through its buttons in four ways: to the end and back to the menu, quitting
 * and continuing a saved game, reloading a checkpoint and keeping it as the final save, and
 * watching each visible effect along the way. Saves are read straight from the test's data folder.
 * gameState.save holds the current game, storm.save holds the checkpoint, and ending.dat appears
 * once the story ends.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoloTests : GameTest
{
    static bool resetShown()
    {
        // The ending is recognised by its Back to the menu button.
        return buttons().Any(b => label(b) == "Back to the menu");
    }

    [Fact]
    public void aNewSoloGameIsPlayedToTheStorysEndThenItsResetButtonLeadsToTheMenu()
    {
        enter("Play solo", "solo");
        Assert.True(choices().All(c => c.GetComponent<GameButton>().currentPunchline.isTagged("Start")));

        play(offered => offered[0], resetShown);
        Assert.Contains(chat(), line => line.Contains("THE END"));
        Assert.True(File.Exists(file("ending.dat")));

        press("Back to the menu");
        until(() => Application.loadedLevelName == "menu");
    }

    [Fact]
    public void aQuitGameIsReplayedOnRestartAndRemovingTheSaveStartsANewOne()
    {
        enter("Play solo", "solo");
        play(offered => offered[0], () => choices().Length > 0 && chat().Count >= 4);
        string[] before = chat().ToArray();
        enter("Menu", "menu");

        start();
        Assert.True(press("Play solo"));
        // One frame lets the saved-game choice appear before Continue is pressed.
        frames(1);
        enter("Continue the saved game", "solo");
        until(() => chat().Count >= before.Length && choices().Length > 0);
        // The replayed game reproduces the earlier chat as its first lines.
        Assert.Equal(before, chat().Take(before.Length));

        enter("Menu", "menu");
        Assert.True(press("Remove the save"));
        enter("Play solo", "solo");
        until(() => choices().Length > 0);
        Assert.Empty(chat());
        Assert.True(choices().All(c => c.GetComponent<GameButton>().currentPunchline.isTagged("Start")));
    }

    [Fact]
    public void aCheckpointIsReloadedAndAtTheEndTheCheckpointTheStoryNamesBecomesTheSave()
    {
        enter("Play solo", "solo");
        // Plays until the checkpoint file exists; its line count is then the length of the
        // checkpoint.
        play(offered => offered[0], () => File.Exists(file("storm.save")) && choices().Length > 0);
        int atCheckpoint = saved(file("storm.save")).Count;
        // Goes at least two lines past the checkpoint, so that a reload visibly rolls back.
        play(offered => offered[0], () => saved(file("gameState.save")).Count > atCheckpoint + 1 && choices().Length > 0);

        Assert.True(press("Reload the last checkpoint"));
        frames(1);
        until(() => Application.loadedLevelName == "solo" && choices().Length > 0);
        Assert.Equal(saved(file("storm.save")), saved(file("gameState.save")));

        // Choosing "going back down" reaches the ending that names this checkpoint, and that
        // ending leaves gameState.save equal to storm.save.
        play(offered => prefer(offered, "going back down"), () => buttons().Any(b => label(b) == "Back to the menu"));
        Assert.Contains(chat(), line => line.Contains("THE END... for now"));
        Assert.Equal(saved(file("storm.save")), saved(file("gameState.save")));
    }

    [Fact]
    public void theStorysEffectsAreSeenAlongTheWay()
    {
        // The French culture lasts only for this test, because EngineTest's Dispose restores the
        // saved one.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        Assert.True(press("Achievements"));
        enter("Play solo", "solo");
        bool tapAwaited = false, faded = false, placeShown = false, kinematicShown = false;
        string codedBefore = null;
        System.Collections.Generic.HashSet<string> backgrounds = new System.Collections.Generic.HashSet<string>(), characters = new System.Collections.Generic.HashSet<string>(), captions = new System.Collections.Generic.HashSet<string>();
        Image background = Object.FindObjectOfType<BackgroundsTransition>().GetComponent<Image>();
        Image character = Object.FindObjectOfType<CharactersTransition>().GetComponent<Image>();
        Image fader = Object.FindObjectOfType<PlaneFader>().GetComponent<Image>();
        string link = null;

        // prefer takes the first offered line containing one of these texts, tried in this order,
        // or else the first line. This steers the run through the branches that show each effect.
        play(offered => prefer(offered, "Leo? Are you awake", "I'm here", "Wait...", "Only the wind", "I found", "Read me", "With you", "Who is with you", "The keeper says", "Strike", "The lamp is burning"),
            () => buttons().Any(b => label(b) == "Back to the menu"),
            () =>
            {
                // Flags use |= so an effect seen on any single frame stays recorded.
                tapAwaited |= buttons().Any(b => label(b) == "Tap to continue");
                // Full opacity with blue under 0.7 marks a dark fade rather than a white one.
                faded |= fader.color.a == 1f && fader.color.b < 0.7f;
                if (background.sprite != null) backgrounds.Add(background.sprite.name);
                if (character.sprite != null) characters.Add(character.sprite.name);
                Text place = Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == "place_text");
                placeShown |= place != null && place.text.Length > 0;
                Kinematic kinematic = Object.FindObjectOfType<Kinematic>();
                kinematicShown |= kinematic != null;
                Text caption = Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == "caption_text");
                if (caption != null && caption.text.Length > 0) captions.Add(caption.text);
                // Keeps the first logbook line seen, which must lack the word FIRE that a later
                // line shows.
                codedBefore = codedBefore ?? chat().FirstOrDefault(line => line.StartsWith("I found the keeper's logbook"));
                // The first EventTrigger found is invoked only once, as a tap would do, and the
                // opened URL is checked at the end.
                if (link == null && Object.FindObjectOfType<UnityEngine.EventSystems.EventTrigger>() != null)
                {
                    link = "found";
                    Object.FindObjectOfType<UnityEngine.EventSystems.EventTrigger>().triggers[0].callback.Invoke(null);
                }
            });

        Assert.True(tapAwaited);
        Assert.Contains("[picture logbook]", chat());
        Assert.Equal(new[] { "lamproom", "lighthouse", "shore" }, backgrounds.OrderBy(b => b));
        Assert.True(placeShown);
        Assert.Contains("keeper", characters);
        Assert.True(faded);
        // Exactly three captions were seen, and no Kinematic object remains once it has played.
        Assert.True(kinematicShown && captions.Count == 3 && Object.FindObjectOfType<Kinematic>() == null);
        Assert.Contains("thunder", EngineHost.playedClips);
        Assert.DoesNotContain("FIRE", codedBefore);
        Assert.Contains(chat(), line => line.StartsWith("The keeper says the FIRE"));
        int trust;
        // The chat's trust line must match the counter's final value.
        CountersManager.instance.getCounterValue("trust", out trust);
        Assert.Contains(chat(), line => line.Contains("Trust earned: " + trust + "."));
        Assert.Equal(new[] { "https://example.org/lamp" }, EngineHost.openedURLs);
        Assert.True(File.Exists(file("ending.dat")));
        UnityEngine.SocialPlatforms.IAchievement[] achievements = null;
        Social.LoadAchievements(a => achievements = a);
        Assert.Equal("CgkItest_keeper_of_light", Assert.Single(achievements).id);
    }
}
