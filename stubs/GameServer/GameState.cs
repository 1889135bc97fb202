// Stand-in for the game's online server: in-memory players, waiting room and rooms.
// Not thread-safe by itself: Program takes one lock around every call.
namespace GameServer;

public class GameState
{
    private class Player
    {
        public string pseudo = "";
        public string? waitingVersion; // null when not in the waiting room
        public long waitingSince;
        public string? pairing;        // "true|ROOM|ISFIRST|SEED" once paired
    }

    private class Room
    {
        public int first;
        public int second;
        public bool closed;
        public List<(int sender, int punchline)> lines = new List<(int, int)>();
        public Dictionary<int, int> readUpTo = new Dictionary<int, int>();
    }

    private readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
    private readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
    private int nextPlayerID = 1;
    private int nextRoomID = 1;
    private long waitingCounter;

    public (int, string) addPlayer(string pseudo)
    {
        int id = nextPlayerID++;
        players[id] = new Player { pseudo = pseudo };
        return (200, id.ToString());
    }

    public (int, string) playerExists(int id)
    {
        return (200, players.ContainsKey(id) ? "True" : "False");
    }

    public (int, string) removePlayer(int id)
    {
        return players.Remove(id) ? (200, "ok") : (404, "unknown player");
    }

    public (int, string) enterWaitingRoom(int id, string version)
    {
        if (!players.TryGetValue(id, out Player? player))
        {
            return (404, "unknown player");
        }
        player.waitingVersion = version;
        player.waitingSince = ++waitingCounter;
        player.pairing = null; // a new search forgets the previous game
        return (200, "ok");
    }

    public (int, string) exitWaitingRoom(int id)
    {
        if (!players.TryGetValue(id, out Player? player))
        {
            return (404, "unknown player");
        }
        player.waitingVersion = null;
        return (200, "ok");
    }

    public (int, string) findPartner(int id)
    {
        if (!players.TryGetValue(id, out Player? player))
        {
            return (404, "unknown player");
        }
        if (player.pairing != null)
        {
            return (200, player.pairing);
        }
        if (player.waitingVersion == null)
        {
            return (200, "false");
        }
        KeyValuePair<int, Player> other = players
            .Where(p => p.Key != id && p.Value.waitingVersion == player.waitingVersion)
            .OrderBy(p => p.Value.waitingSince)
            .FirstOrDefault();
        if (other.Value == null)
        {
            return (200, "false");
        }

        bool thisIsFirst = player.waitingSince < other.Value.waitingSince;
        int roomID = nextRoomID++;
        int seed = Random.Shared.Next();
        rooms[roomID] = new Room { first = thisIsFirst ? id : other.Key, second = thisIsFirst ? other.Key : id };
        player.pairing = $"true|{roomID}|{thisIsFirst}|{seed}";
        other.Value.pairing = $"true|{roomID}|{!thisIsFirst}|{seed}";
        player.waitingVersion = null;
        other.Value.waitingVersion = null;
        return (200, player.pairing);
    }

    public (int, string) send(int roomID, int playerID, int punchline)
    {
        if (!rooms.TryGetValue(roomID, out Room? room))
        {
            return (404, "unknown room");
        }
        if (playerID != room.first && playerID != room.second)
        {
            return (400, "player not in room");
        }
        room.lines.Add((playerID, punchline));
        return (200, "ok");
    }

    public (int, string) receive(int roomID, int playerID)
    {
        if (!rooms.TryGetValue(roomID, out Room? room))
        {
            return (200, "end");
        }
        if (playerID != room.first && playerID != room.second)
        {
            return (400, "player not in room");
        }
        room.readUpTo.TryGetValue(playerID, out int start);
        List<int> unread = room.lines.Skip(start).Where(l => l.sender != playerID).Select(l => l.punchline).ToList();
        room.readUpTo[playerID] = room.lines.Count;
        if (unread.Count > 0)
        {
            return (200, string.Join(",", unread) + "|" + room.closed);
        }
        return (200, room.closed ? "end" : "none|" + room.closed);
    }

    // Everything so far, "a,b,c,". Also marks it read for that player: the client replays
    // the whole list on resume, so receive must not hand the same lines over again.
    public (int, string) retrieve(int roomID, int? playerID)
    {
        if (!rooms.TryGetValue(roomID, out Room? room))
        {
            return (200, "deleted");
        }
        if (playerID == room.first || playerID == room.second)
        {
            room.readUpTo[playerID.Value] = room.lines.Count;
        }
        return (200, string.Concat(room.lines.Select(l => l.punchline + ",")));
    }

    public (int, string) closeRoom(int roomID)
    {
        if (!rooms.TryGetValue(roomID, out Room? room))
        {
            return (404, "unknown room");
        }
        room.closed = true;
        return (200, "ok");
    }
}
