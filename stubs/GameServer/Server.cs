// Stand-in for the game's server (not rebuilt): answers on 127.0.0.1, ports 8111 and 8085, what
// the game sends. It keeps what it is sent in memory and logs each request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public static class Server
    {
        class Profile { public string name, fbId, email, photoLink, friends; }

        static readonly Dictionary<string, Profile> profiles = new Dictionary<string, Profile>();
        static readonly Dictionary<(string id, string level), int> scores = new Dictionary<(string, string), int>();

        /// <summary>Each request as "METHOD path?query", with a form post's body after it.</summary>
        public static readonly List<string> Requests = new List<string>();

        public static void Start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8111/");
            listener.Prefixes.Add("http://127.0.0.1:8085/");
            listener.Start();
            new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var query = request.QueryString;
            var body = new StreamReader(request.InputStream).ReadToEnd();
            var line = request.HttpMethod + " " + request.Url.PathAndQuery + (body == "" ? "" : " " + Uri.UnescapeDataString(body.Replace('+', ' ')));
            lock (Requests) Requests.Add(line);
            Console.WriteLine(line);

            var answer = "ok";
            var parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var id = parts.Length == 4 && parts[0] == "game" ? parts[3] : null;
            if (id != null && !profiles.ContainsKey(id)) profiles[id] = new Profile();
            switch (id == null ? request.Url.AbsolutePath : parts[1] + "/" + parts[2])
            {
                case "/lick/save":
                case "profile/login":
                    break;
                case "profile/save":
                    profiles[id] = new Profile { name = query["name"], fbId = query["fbId"], email = query["email"], photoLink = query["photoLink"], friends = profiles[id].friends };
                    break;
                case "friendship/save":
                    profiles[id].friends = query["friends"];
                    break;
                case "highscore/score":
                    scores[(id, query["level"])] = Math.Max(scores.GetValueOrDefault((id, query["level"])), int.Parse(query["score"]));
                    break;
                case "highscore/result":
                    answer = JsonSerializer.Serialize(profiles.Where(p => !string.IsNullOrEmpty(p.Value.fbId))
                        .Select(p => new { fbId = p.Value.fbId, score = scores.GetValueOrDefault((p.Key, query["level"])) }));
                    break;
                default:
                    context.Response.StatusCode = 404;
                    answer = "not found";
                    break;
            }
            using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(answer);
        }

        static void Main()
        {
            Start();
            Console.WriteLine("Game server stand-in on 127.0.0.1:8111 and 127.0.0.1:8085");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
