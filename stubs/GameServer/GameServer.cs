// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 serving the routes the game's requests go to
// (login, player data get/update/reset, data sheet version and download, level rating, daily challenge). It keeps what
// it is sent in memory and answers from it, in the server's envelope { result, message, content, error, error_description }.
// GameServer.Start(port) runs it in-process (port 0: any free port); point the game at it with GAME_SERVER_URL=Url.
// Daily challenge: a challenge lasts a UTC day (DayIdentifier "yyyy-MM-dd" of UtcNow); the first race proposed on a day
// is that day's race; each leaderboard keeps, per day, every player's best run (score, name, ghost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
    private readonly HttpListener listener = new HttpListener();
    private readonly object gate = new object();
    private readonly Dictionary<string, string> loginTokenByAccessToken = new Dictionary<string, string>();
    private readonly Dictionary<string, string> playerDataByLoginToken = new Dictionary<string, string>();
    private readonly Dictionary<string, Dictionary<string, bool>> ratingsByLevel = new Dictionary<string, Dictionary<string, bool>>();
    private string dataSheetIdentifier = string.Empty;
    private int dataSheetVersion = -1;
    private string dataSheetJson;
    private readonly Dictionary<string, JObject> dailyRaceByDay = new Dictionary<string, JObject>();
    private readonly Dictionary<string, List<JObject>> dailyRunsByBoardAndDay = new Dictionary<string, List<JObject>>();

    // The server's clock (a test may move it to another day).
    public Func<DateTime> UtcNow = () => DateTime.UtcNow;

    public string Url { get; private set; }

    public static GameServer Start(int port = 0)
    {
        var server = new GameServer();
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        server.Url = "http://127.0.0.1:" + port + "/";
        server.listener.Prefixes.Add(server.Url);
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
        return server;
    }

    public void Stop()
    {
        listener.Close();
    }

    // The publisher's side: the data sheet (the game's data sheet JSON, with its identifier and versionNumber)
    // that the version and download routes offer.
    public void PutDataSheet(string json)
    {
        JObject sheet = JObject.Parse(json);
        lock (gate)
        {
            dataSheetIdentifier = (string)sheet["identifier"] ?? string.Empty;
            dataSheetVersion = (int?)sheet["versionNumber"] ?? 0;
            dataSheetJson = json;
        }
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // A client that went away (or a stop) must not take the process down.
                try { Answer(context); }
                catch (Exception ex) when (ex is IOException || ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException) { }
            });
        }
    }

    private List<JObject> DailyRuns(string board, string day)
    {
        string key = board + "|" + day;
        if (!dailyRunsByBoardAndDay.ContainsKey(key)) { dailyRunsByBoardAndDay[key] = new List<JObject>(); }
        return dailyRunsByBoardAndDay[key];
    }

    // The day's board from the best score down (equal scores: the earlier run first), with ranks from 1, without ghosts.
    private List<JObject> DailyRanked(string board, string day)
    {
        var ranked = new List<JObject>();
        foreach (JObject run in DailyRuns(board, day)) { ranked.Add(new JObject { ["UserId"] = run["UserId"], ["PlayerName"] = run["PlayerName"], ["Score"] = run["Score"] }); }
        ranked = ranked.OrderByDescending(r => (float)r["Score"]).ToList();
        for (int i = 0; i < ranked.Count; i++) { ranked[i]["Rank"] = i + 1; }
        return ranked;
    }

    private void Answer(HttpListenerContext context)
    {
        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        JObject request;
        try { request = body.Length > 0 ? JObject.Parse(body) : new JObject(); }
        catch (JsonException) { request = new JObject(); }
        string route = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath.Trim('/');
        string loginToken = (string)request["LoginToken"] ?? context.Request.QueryString["LoginToken"] ?? string.Empty;

        int status = 200;
        object content = null;
        string error = null;
        lock (gate)
        {
            bool loggedIn = loginTokenByAccessToken.ContainsValue(loginToken) && loginToken.Length > 0;
            switch (route)
            {
                case "POST login":
                    string accessToken = (string)request["access_token"];
                    if (string.IsNullOrEmpty(accessToken)) { status = 400; error = "invalid_access_token"; break; }
                    bool isNew = !loginTokenByAccessToken.ContainsKey(accessToken);
                    if (isNew) { loginTokenByAccessToken[accessToken] = Guid.NewGuid().ToString("N"); }
                    content = new { LoginToken = loginTokenByAccessToken[accessToken], IsNewConnection = isNew };
                    break;
                case "GET playerdata":
                    if (!loggedIn) { status = 401; error = "invalid_login_token"; break; }
                    string saved;
                    content = new { data = playerDataByLoginToken.TryGetValue(loginToken, out saved) ? saved : null };
                    break;
                case "POST playerdata":
                    // An empty save resets the player's server copy.
                    if (!loggedIn) { status = 401; error = "invalid_login_token"; break; }
                    string json = (string)request["json"];
                    if (string.IsNullOrEmpty(json)) { playerDataByLoginToken.Remove(loginToken); }
                    else { playerDataByLoginToken[loginToken] = json; }
                    content = new { data = true };
                    break;
                case "POST ucl/rate":
                    string level = (string)request["UCLKey"];
                    if (!loggedIn) { status = 401; error = "invalid_login_token"; break; }
                    if (string.IsNullOrEmpty(level)) { status = 400; error = "invalid_level"; break; }
                    if (!ratingsByLevel.ContainsKey(level)) { ratingsByLevel[level] = new Dictionary<string, bool>(); }
                    ratingsByLevel[level][loginToken] = (bool?)request["IsRatedUp"] ?? false;
                    content = new { data = true };
                    break;
                case "POST datasheet/version":
                    content = new { DatasheetVersion = dataSheetVersion, DatasheetIdentifier = dataSheetIdentifier };
                    break;
                case "POST datasheet/download":
                    string wanted = (string)request["Identifier"];
                    if (dataSheetJson == null || (!string.IsNullOrEmpty(wanted) && wanted != dataSheetIdentifier)) { status = 404; error = "datasheet_not_found"; break; }
                    content = new { data = dataSheetJson };
                    break;
                case "POST dailychallenge/endlessfilenames":
                    string today = UtcNow().ToString("yyyy-MM-dd");
                    JArray proposed = request["EndlessTrackFilenames"] as JArray;
                    if (!dailyRaceByDay.ContainsKey(today) && proposed != null && proposed.Count > 0)
                    {
                        dailyRaceByDay[today] = new JObject { ["DayIdentifier"] = today, ["AppVersion"] = request["AppVersion"], ["EndlessTrackFilenames"] = proposed, ["RandomId"] = request["RandomId"] };
                    }
                    content = new { RaceData = dailyRaceByDay.ContainsKey(today) ? new[] { dailyRaceByDay[today] } : new JObject[0] };
                    break;
                case "POST dailychallenge/submitscore":
                    string runner = (string)request["UserId"];
                    if (string.IsNullOrEmpty(runner)) { status = 400; error = "invalid_user"; break; }
                    List<JObject> runs = DailyRuns((string)request["leaderboardIdentifier"], UtcNow().ToString("yyyy-MM-dd"));
                    JObject best = runs.Find(r => (string)r["UserId"] == runner);
                    if (best == null || (float)best["Score"] < ((float?)request["score"] ?? 0f))
                    {
                        runs.Remove(best);
                        runs.Add(new JObject { ["UserId"] = runner, ["PlayerName"] = request["PlayerName"], ["Score"] = (float?)request["score"] ?? 0f, ["JSONGhostData"] = request["JSONGhostData"] });
                    }
                    content = new { data = true };
                    break;
                case "POST dailychallenge/scores":
                    List<JObject> ranked = DailyRanked((string)request["leaderboardIdentifier"], UtcNow().ToString("yyyy-MM-dd"));
                    int from = (int?)request["startRange"] ?? 1, to = (int?)request["endRange"] ?? 0;
                    string self = (string)request["UserId"];
                    content = new
                    {
                        ownScore = (bool?)request["includeSelf"] == true ? ranked.Find(r => (string)r["UserId"] == self) : null,
                        scores = ranked.FindAll(r => (int)r["Rank"] >= from && (int)r["Rank"] <= to)
                    };
                    break;
                case "POST dailychallenge/ghost":
                    JObject run = DailyRuns((string)request["League"], (string)request["DayIdentifier"]).Find(r => (string)r["UserId"] == (string)request["UserId"]);
                    if (run == null || string.IsNullOrEmpty((string)run["JSONGhostData"])) { status = 404; error = "ghost_not_found"; break; }
                    content = new { JSONGhostData = (string)run["JSONGhostData"] };
                    break;
                case "POST dailychallenge/lastrank":
                    string board = (string)request["LeaderboardIdentifier"], day = (string)request["DayIdentifier"];
                    List<JObject> final = DailyRanked(board, day);
                    JObject mine = final.Find(r => (string)r["UserId"] == (string)request["GuestUserId"]);
                    content = new { lastRankDataList = mine == null ? new object[0] : new object[] { new { LeaderboardIdentifier = board, DayIdentifier = day, Rank = mine["Rank"], Score = mine["Score"], PlayerCount = final.Count } } };
                    break;
                default:
                    status = 404; error = "unknown_route";
                    break;
            }
        }

        byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { result = error == null ? "success" : "error", message = string.Empty, content, error, error_description = (string)null }));
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.ContentLength64 = answer.Length;
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }
}
