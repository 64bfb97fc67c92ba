// Plain stand-in for the game's ranking server, on 127.0.0.1 at the port it is given:
//   dotnet run --project stubs/RankingServer -- PORT
// POST setUserInfo (userid, email, ostype, nickname, score) keeps a player's best score; POST getTotalRanking
// (startnumber, rankingcount) answers the rows by score, highest first. Replies are JSON: error, message, data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class RankingServer
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, int> scores = new Dictionary<string, int>();

    public RankingServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8888;
        new RankingServer(port).Start();
        Console.WriteLine("Ranking server on port " + port + "; Ctrl+C or kill stops it.");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop() { listener.Close(); }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string reply;
            lock (scores) reply = Answer(context.Request.Url.AbsolutePath.Trim('/'), Form(body));
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static Dictionary<string, string> Form(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty;
        }
        return form;
    }

    string Answer(string service, Dictionary<string, string> form)
    {
        if (service == "setUserInfo")
        {
            if (!form.TryGetValue("nickname", out string nickname) || nickname.Length == 0) return Error("nickname is missing");
            if (!form.TryGetValue("score", out string text) || !int.TryParse(text, out int score)) return Error("score is not a number");
            if (!scores.TryGetValue(nickname, out int best) || score > best) scores[nickname] = score;
            return Reply(new Dictionary<string, object> { { "nickname", nickname }, { "score", scores[nickname] } });
        }
        if (service == "getTotalRanking")
        {
            if (!int.TryParse(form.GetValueOrDefault("startnumber"), out int start) || start < 0
                || !int.TryParse(form.GetValueOrDefault("rankingcount"), out int count) || count < 0)
                return Error("startnumber and rankingcount must be numbers");
            var rows = scores.OrderByDescending(s => s.Value).Select((s, i) => new Dictionary<string, object>
                { { "rank", i + 1 }, { "nickname", s.Key }, { "score", s.Value } }).Skip(start).Take(count).ToList();
            return Reply(rows);
        }
        return Error("unknown service " + service);
    }

    static string Reply(object data)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "error", "false" }, { "message", string.Empty }, { "data", data } });
    }

    static string Error(string message)
    {
        return JsonSerializer.Serialize(new Dictionary<string, object> { { "error", "true" }, { "message", message }, { "data", null } });
    }
}
