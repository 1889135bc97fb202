/*
 * Tests the story rules behind the offered lines: which lines follow a given line under the
 * player's tags, counters, used lines and banned tags. It also covers each counter comparison,
 * delayed tags, reloading a checkpoint never reached, and messages when no server answers. Indices
 * refer to the punchlines of the test story.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Maps the following lines to their ids in SearchEngine's order, so that ordered assertions
    /// check priority.
    /// </summary>
    static int[] next(Punchline from)
    {
        return SearchEngine.instance.nextTurn(from).Select(p => SearchEngine.instance.getPunchlineID(p)).ToArray();
    }

    [Fact]
    public void theNextLinesMeetTheirTagsAndCountersAreUnusedNotBannedAndSortedByPriority()
    {
        enter("Play solo", "solo");
        until(() => choices().Length > 0);
        Punchline[] lines = SearchEngine.instance.punchlines;
        PlayerInfo player = GameManager.instance.currentPlayer;
        // Tags and counters are emptied so that only the rules set below decide the next lines.
        player.clearTags();
        CountersManager.instance.copyCountersFrom(new Dictionary<string, int>());

        Assert.Equal(new[] { 4, 6 }, next(lines[3]).OrderBy(i => i));
        player.addTag("panic");
        Assert.Equal(new[] { 5, 4 }, next(lines[3]));

        Assert.Equal(14, next(lines[10])[0]);
        Assert.Equal(3, next(lines[10]).Length);
        CountersManager.instance.setCounter("trust", 2);
        Assert.Equal(new[] { 12, 13 }, next(lines[10]).OrderBy(i => i));
        CountersManager.instance.setCounter("trust", 3);
        Assert.Equal(new[] { 14, 12 }, next(lines[10]));

        Assert.Contains(8, next(lines[4]));
        lines[8].wasUsed = true;
        Assert.DoesNotContain(8, next(lines[4]));

        // Once panic is banned, adding it stores "!panic" instead, so lines needing panic are no
        // longer offered.
        Punchline.BanTags("panic");
        player.addTag("panic");
        Assert.False(player.containsTag("panic"));
        Assert.True(player.containsTag("!panic"));
        Assert.Equal(new[] { 4, 6 }, next(lines[3]).OrderBy(i => i));
    }

    [Fact]
    public void aCounterComparesWithEachSymbol()
    {
        string[] symbols = { "=", ">", "<", ">=", "<=", "?" };
        // Expected results for values below, equal to and above 3, per symbol; "?" gives false in
        // every case.
        bool[] below = { false, false, true, false, true, false };
        bool[] equal = { true, false, false, true, true, false };
        bool[] above = { false, true, false, true, false, false };
        for (int i = 0; i < symbols.Length; i++)
        {
            Counter counter = new Counter("trust", symbols[i], 3);
            Assert.Equal(below[i], counter.CompareTo(2));
            Assert.Equal(equal[i], counter.CompareTo(3));
            Assert.Equal(above[i], counter.CompareTo(4));
        }
    }

    [Fact]
    public void tagsGivenWithADelayArriveAfterTheirTurns()
    {
        enter("Play solo", "solo");
        until(() => choices().Length > 0);
        PlayerInfo player = GameManager.instance.player01;
        player.addTag("panic");

        // With a delay of 2, dawn arrives on the second update, and panic is removed at the same
        // time.
        Punchline.ActivateTagsWithDelay("dawn", "panic", 2, "Both");
        TagsDelayer.instance.update();
        Assert.False(player.containsTag("dawn"));
        TagsDelayer.instance.update();
        Assert.True(player.containsTag("dawn"));
        Assert.False(player.containsTag("panic"));
    }

    [Fact]
    public void reloadingACheckpointThatWasNeverReachedRemovesTheSave()
    {
        enter("Play solo", "solo");
        play(offered => offered[0], () => choices().Length > 0 && chat().Count >= 4);
        Assert.True(File.Exists(file("gameState.save")));

        Assert.True(press("Reload the last checkpoint"));
        // The press deletes the save at once, before the reloaded scene starts empty.
        Assert.False(File.Exists(file("gameState.save")));
        until(() => Application.loadedLevelName == "solo" && chat().Count == 0 && choices().Length > 0);
    }

    [Fact]
    public void anUnreachableServerAndAMissingOnlineGameAreReported()
    {
        Assert.True(press("Online: connect"));
        // The connection failure gets up to 3000 frames instead of the default 600.
        until(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "Connection failed"), 3000);
        Assert.True(press("Online: resume the game"));
        until(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "No online game to resume"));
        Assert.Equal("menu", Application.loadedLevelName);
    }
}
