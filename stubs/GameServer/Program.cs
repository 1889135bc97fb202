// Stand-in for the game's online server: HTTP front end (HttpListener, routing, forms, logging).
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Web;

namespace GameServer;

public static class Program
{
    private static readonly GameState state = new GameState();
    private static readonly string[] routes =
    {
        "findexistingplayer", "removeplayer", "enterwaitingroom", "exitwaitingroom",
        "findpartner", "close", "retrieve", "receive", "send",
    };

    public static int Main(string[] args)
    {
        int port = 8080;
        if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
        {
            Console.Error.WriteLine("usage: GameServer [port]   (default 8080)");
            return 1;
        }

        using HttpListener listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        try
        {
            listener.Start();
        }
        catch (HttpListenerException e)
        {
            Console.Error.WriteLine($"cannot listen on port {port}: {e.Message}");
            return 1;
        }
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            listener.Stop();
        };
        Console.WriteLine($"GameServer listening on http://127.0.0.1:{port}/ (Ctrl+C to stop)");

        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                break;
            }
            ThreadPool.QueueUserWorkItem(_ => serve(context));
        }
        Console.WriteLine("GameServer stopped.");
        return 0;
    }

    private static void serve(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url?.AbsolutePath ?? "/";
        int status;
        string answer;
        try
        {
            NameValueCollection form = readForm(request);
            lock (state)
            {
                (status, answer) = route(path, form);
            }
        }
        catch (Exception e)
        {
            (status, answer) = (500, "internal error: " + e.Message);
        }
        Console.WriteLine($"{DateTime.Now:HH:mm:ss} {request.HttpMethod} {path} -> {status} {answer}");

        try
        {
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException)
        {
            // client went away or the server is stopping
        }
    }

    private static NameValueCollection readForm(HttpListenerRequest request)
    {
        if (!request.HasEntityBody)
        {
            return new NameValueCollection();
        }
        using StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding);
        return HttpUtility.ParseQueryString(reader.ReadToEnd());
    }

    // path is "/v-1-0-0/<route>[/<id>]"; the version segment is checked but not interpreted.
    private static (int, string) route(string path, NameValueCollection form)
    {
        string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length < 2 || !parts[0].StartsWith("v-", StringComparison.OrdinalIgnoreCase))
        {
            return (404, "unknown route");
        }
        string name = parts[1].ToLowerInvariant();
        if (name == "addnewplayer" && parts.Length == 2)
        {
            string? pseudo = form["pseudo"];
            return pseudo == null ? (400, "missing pseudo") : state.addPlayer(pseudo);
        }
        if (parts.Length != 3 || !routes.Contains(name))
        {
            return (404, "unknown route");
        }
        if (!int.TryParse(parts[2], out int id))
        {
            return (400, "bad id");
        }
        string? version = form["file_version"];
        int? playerID = formInt(form, "playerID");
        int? punchline = formInt(form, "punchline");
        return name switch
        {
            "findexistingplayer" => state.playerExists(id),
            "removeplayer" => state.removePlayer(id),
            "enterwaitingroom" => version == null ? (400, "missing file_version") : state.enterWaitingRoom(id, version),
            "exitwaitingroom" => state.exitWaitingRoom(id),
            "findpartner" => state.findPartner(id),
            "close" => state.closeRoom(id),
            "retrieve" => state.retrieve(id, playerID),
            _ when playerID == null => (400, "missing or bad playerID"),
            "receive" => state.receive(id, playerID.Value),
            _ => punchline == null ? (400, "missing or bad punchline") : state.send(id, playerID.Value, punchline.Value),
        };
    }

    private static int? formInt(NameValueCollection form, string key)
    {
        return int.TryParse(form[key], out int value) ? value : null;
    }
}
