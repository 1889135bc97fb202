/*
 * Plays the online mode against a GameServer started in this process on a free loopback port,
 * while the test acts as the partner by posting forms to the server's routes. pair connects the
 * game and puts it in the waiting room, then registers a partner that enters and asks for a
 * partner, which puts both in one room. firstTurn plays the game's opening line. Waits pause in
 * real time so that the game's web requests get their answers between frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game against the game server stand-in, on a free loopback port; the partner is a plain client of the server.</summary>
public class OnlineTests : GameTest
{
    /// <summary>
    /// Initialised once, when the static fields are, and shared by every test; the constructor
    /// hands its address to GameTest.
    /// </summary>
    static readonly string server = startServer();
    static readonly HttpClient client = new HttpClient();
    int _partner;
    int _room;

    public OnlineTests() : base(server)
    {
    }

    static string startServer()
    {
        // Binding port 0 lets the system choose a free port. The listener is stopped at once so
        // the server can take that port, and the 300 ms sleep gives the server time to start.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        new Thread(() => GameServer.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
        Thread.Sleep(300);
        return "http://127.0.0.1:" + port + "/";
    }

    static string call(string route, params string[] form)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        // Arguments are name, value pairs, and an odd last argument is dropped. For example
        // ("pseudo", "partner") becomes the single field pseudo=partner.
        for (int i = 0; i + 1 < form.Length; i += 2)
        {
            fields[form[i]] = form[i + 1];
        }
        // Routes sit under a version prefix. .Result blocks until the server replies, and the body
        // comes back as raw text.
        HttpResponseMessage response = client.PostAsync(server + "v-1-0-0/" + route, new FormUrlEncodedContent(fields)).Result;
        return response.Content.ReadAsStringAsync().Result;
    }

    static void wait(Func<bool> condition)
    {
        // Allows up to 1000 frames with 10 ms pauses, so at least ten seconds of real time.
        until(condition, 1000, 10);
    }

    static bool popup(string text)
    {
        return UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.name == "popup_text" && t.text == text);
    }

    void pair()
    {
        Assert.True(press("Online: connect"));
        wait(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "Connected to the server"));
        Assert.True(press("Online: enter the waiting room"));
        wait(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "Waiting for a partner..."));
        _partner = int.Parse(call("addnewplayer", "pseudo", "partner"));
        call("enterwaitingroom/" + _partner, "file_version", "Test");
        // The answer is split on '|'. The second field is the room id, and the third is False for
        // this partner, while the game reports itself as the first player.
        string[] answer = call("findpartner/" + _partner).Split('|');
        _room = int.Parse(answer[1]);
        Assert.Equal("False", answer[2]);
        wait(() => Application.loadedLevelName == "online" && choices().Length > 0);
    }

    /// <summary>The game (first player) picks its first line, and taps through until the partner's turn.</summary>
    int firstTurn()
    {
        Button first = choices()[0];
        // The id is read before the click, while the button still holds its punchline.
        int id = SearchEngine.instance.getPunchlineID(first.GetComponent<GameButton>().currentPunchline);
        first.onClick.Invoke();
        play(offered => offered[0], () => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.name == "other_turn_text"));
        return id;
    }

    [Fact]
    public void twoPlayersArePairedInOneRoomWithOneSeedForANewGameEvenBesideASavedSoloGame()
    {
        withSavedSoloGame();
        pair();
        Assert.Equal(_room, AsynchronousNetworkManager.instance.roomID);
        Assert.True(AsynchronousNetworkManager.instance.isFirstPlayer);
        Assert.True(choices().All(c => c.GetComponent<GameButton>().currentPunchline.isTagged("Start")));
    }

    [Fact]
    public void aPickedLineReachesThePartnerAndThePartnersLineAppearsInTheChat()
    {
        pair();
        int mine = firstTurn();
        // receive answers with the line the game sent, as an id and a flag joined by '|'.
        Assert.Equal(mine + "|False", call("receive/" + _room, "playerID", _partner.ToString()));

        call("send/" + _room, "playerID", _partner.ToString(), "punchline", "4");
        wait(() => chat().Contains(Screen.plain(SearchEngine.instance.punchlines[4].text)));
    }

    [Fact]
    public void whenThePartnerLeavesThePlayerIsToldAndReturnsToTheMenu()
    {
        pair();
        firstTurn();
        call("close/" + _room);
        wait(() => popup("Sorry, your partner has left."));
        Assert.True(press("OK"));
        wait(() => Application.loadedLevelName == "menu");
    }

    [Fact]
    public void quittingOnlineClosesTheRoomAfterAYesNoQuestion()
    {
        pair();
        Assert.True(press("Menu"));
        // The first Menu press shows a question that hides the chat button, and No brings it back.
        // Only the second press, answered Yes, closes the room, and receive then reports end.
        Assert.DoesNotContain(buttons(), b => label(b) == "Hide the chat");
        buttons().First(b => label(b) == "No").onClick.Invoke();
        Assert.Contains(buttons(), b => label(b) == "Hide the chat");
        Assert.True(press("Menu"));
        Assert.True(popup("Do you really want to quit this online game?"));
        Assert.True(press("Yes"));
        wait(() => Application.loadedLevelName == "menu");
        Assert.Equal("end", call("receive/" + _room, "playerID", _partner.ToString()));
    }

    [Fact]
    public void aRestartedPlayerResumesTheRoomsGameFromTheServer()
    {
        pair();
        firstTurn();
        call("send/" + _room, "playerID", _partner.ToString(), "punchline", "4");
        wait(() => choices().Length > 0);
        string[] before = chat().ToArray();

        // start clears the world but keeps the data folder, so resuming relies on what the game
        // saved there and on the server's room.
        start();
        Assert.True(press("Online: resume the game"));
        wait(() => Application.loadedLevelName == "online" && chat().Count >= before.Length && choices().Length > 0);
        Assert.Equal(before, chat().Take(before.Length));
    }

    [Fact]
    public void leavingTheWaitingRoomBeforeAPairingMeansNoPartnerIsFound()
    {
        Assert.True(press("Online: connect"));
        wait(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "Connected to the server"));
        Assert.True(press("Online: enter the waiting room"));
        Assert.True(press("Online: exit the waiting room"));
        wait(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "Left the waiting room"));
        int other = int.Parse(call("addnewplayer", "pseudo", "other"));
        call("enterwaitingroom/" + other, "file_version", "Test");
        // Because the game left the waiting room, the other player finds nobody, and the server
        // answers false.
        Assert.Equal("false", call("findpartner/" + other));
        call("exitwaitingroom/" + other);
    }
}
