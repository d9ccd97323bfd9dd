// Stand-in for the platform's web server and for the classroom SDK's cloud, on 127.0.0.1 at the
// port of its first argument: serves the pages of a folder, refreshes tokens, lists courseware
// snapshots from a data folder (<resId>/ with its images, seq from file order) and serves those
// images, prints class status reports, and under /tic/ keeps the SDK stand-in's sessions, rooms
// and messages.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PlatformServer
{
    public static class Server
    {
        private static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private static readonly HashSet<string> rooms = new HashSet<string>();
        private static int seq;

        /// <summary>
        /// Arguments: port [page folder] [data folder]; the folders default to page/ and data/ beside it.
        /// </summary>
        public static void Main(string[] args)
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            Start(int.Parse(args[0]), args.Length > 1 ? args[1] : Path.Combine(home, "page"), args.Length > 2 ? args[2] : Path.Combine(home, "data"));
            Console.WriteLine($"listening on http://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port, string pageDir, string dataDir)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    // A thread each: a poll waits long for the next message.
                    new Thread(() =>
                    {
                        try
                        {
                            Handle(context, pageDir, dataDir);
                        }
                        catch (Exception ex)
                        {
                            Console.Error.WriteLine($"{context.Request.Url}: {ex.Message}");
                            context.Response.Abort();
                        }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private static void Handle(HttpListenerContext context, string pageDir, string dataDir)
        {
            var request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            var snapshots = Regex.Match(path, "^/api/courseware/([^/]+)/snapshots$");
            int status = 200;
            JToken reply;
            if (path.StartsWith("/tic/"))
                reply = Tic(path.Substring(5), JObject.Parse(body), ref status);
            else if (path == "/api/token/refresh")
            {
                string rt = (string)JObject.Parse(body)["rt"];
                if (string.IsNullOrEmpty(rt))
                    reply = Reply(status = 401, "refresh token is empty");
                else
                    reply = new JObject { ["code"] = 0, ["token"] = Guid.NewGuid().ToString("N") };
            }
            else if (path == "/api/class/status")
            {
                Console.WriteLine($"class status: {body}");
                reply = Reply(0, "ok");
            }
            else if (snapshots.Success)
            {
                string folder = Path.Combine(dataDir, snapshots.Groups[1].Value);
                if (!Directory.Exists(folder))
                    reply = Reply(status = 404, "no such courseware");
                else
                    reply = new JArray(Directory.GetFiles(folder).OrderBy(f => f).Select((file, i) => new JObject
                    {
                        ["snapshotSeq"] = i + 1,
                        ["snapshotPicUrl"] = $"{request.Url.GetLeftPart(UriPartial.Authority)}/data/{snapshots.Groups[1].Value}/{Path.GetFileName(file)}"
                    }));
            }
            else
            {
                string file = path.StartsWith("/data/") ? Path.Combine(dataDir, path.Substring(6)) : Path.Combine(pageDir, path == "/" ? "index.html" : path.Substring(1));
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    return;
                }
                reply = Reply(status = 404, "not found");
            }
            var data = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private static JObject Reply(int code, string msg)
        {
            return new JObject { ["code"] = code, ["msg"] = msg };
        }

        /// <summary>
        /// The cloud of the classroom SDK; every answer but poll is (code, msg), code 0 for success.
        /// </summary>
        private static JToken Tic(string op, JObject body, ref int status)
        {
            Session me;
            lock (sessions)
            {
                sessions.TryGetValue((string)body["session"] ?? string.Empty, out me);
                if (op == "login")
                {
                    // A second login of the same user ends the earlier session; the caller's own
                    // earlier session ends quietly.
                    foreach (var old in sessions.Values.Where(s => !s.Closed && s.App == (string)body["app"] && (s.User == (string)body["user"] || s == me)))
                    {
                        old.Closed = true;
                        if (old != me)
                            old.Inbox.Add(new JObject { ["event"] = "{\"Action\":\"OnTICForceOffline\"}" });
                    }
                    me = new Session { Id = Guid.NewGuid().ToString("N"), App = (string)body["app"], User = (string)body["user"] };
                    sessions.Add(me.Id, me);
                    var ret = Reply(0, "ok");
                    ret["session"] = me.Id;
                    return ret;
                }
                if (me == null || me.Closed && op != "poll")
                    return Reply(6014, "not logged in");
                string room = $"{me.App}/{body["room"]}";
                switch (op)
                {
                    case "create":
                        return rooms.Add(room) ? Reply(0, "ok") : Reply(10021, "room already exists");
                    case "join":
                        if (!rooms.Contains(room))
                            return Reply(10010, "room does not exist");
                        me.Room = room;
                        return Reply(0, "ok");
                    case "send":
                        string to = (string)body["to"];
                        if (to == null && me.Room == null)
                            return Reply(10007, "not in a room");
                        var item = body["cmd"] != null
                            ? new JObject { ["event"] = new JObject { ["Action"] = "OnRecvCustomCmdMsg", ["UserId"] = me.User, ["Msg"] = body["text"] }.ToString() }
                            : new JObject { ["type"] = body["type"], ["from"] = me.User, ["text"] = body["text"], ["seq"] = (++seq).ToString(), ["id"] = Guid.NewGuid().ToString("N") };
                        foreach (var s in sessions.Values.Where(s => !s.Closed && s != me && s.App == me.App && (to == null ? s.Room == me.Room : s.User == to)))
                            s.Inbox.Add(item);
                        return Reply(0, "ok");
                }
            }
            // poll: waits for the session's next items; an ended session has none to come.
            var items = new JArray();
            if (me.Inbox.TryTake(out var first, me.Closed ? 0 : 20000))
            {
                items.Add(first);
                while (me.Inbox.TryTake(out var next))
                    items.Add(next);
            }
            else if (me.Closed)
                return Reply(status = 410, "session ended");
            return new JObject { ["items"] = items };
        }

        private class Session
        {
            public string Id, App, User, Room;
            public bool Closed;
            public readonly BlockingCollection<JObject> Inbox = new BlockingCollection<JObject>();
        }
    }
}
