// Stand-in for the game's server: a small HTTP server on this machine (HttpListener on the loopback address
// that GAME_SERVER_URL names). It answers the gift-code route: each code of GiftCodes.json gives its bonus once
// per user; and the PvP opponent route (getRandomUid): another user id of the database stand-in's tree. The
// console player and the tests start it; the game reaches it through WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public static class GameServer
    {
        private static HttpListener _listener;
        private static readonly HashSet<string> Redeemed = new HashSet<string>();

        /// <summary>Starts the server at GAME_SERVER_URL when that names this machine; returns whether it runs.</summary>
        public static bool StartFromSetting()
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (_listener != null || string.IsNullOrEmpty(setting) || !new Uri(setting).IsLoopback)
            {
                return _listener != null;
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add(setting.TrimEnd('/') + "/");
            _listener.Start();
            Task.Run(Serve);
            return true;
        }

        private static async Task Serve()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                string path = context.Request.Url.AbsolutePath;
                string body = path.EndsWith("/getRandomUid") ? RandomOpponent(context.Request.QueryString["uid"])
                    : Answer(path, context.Request.QueryString["code"], context.Request.QueryString["user"]);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes ?? new byte[0], 0, bytes?.Length ?? 0);
                context.Response.Close();
            }
        }

        private static string Answer(string path, string code, string user)
        {
            if (!path.EndsWith("/api/redeem"))
            {
                return null;
            }
            var codes = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "GiftCodes.json")));
            if (string.IsNullOrEmpty(code) || !codes.TryGetValue(code, out var bonus))
            {
                return Message("The gift code is not valid", 0, "");
            }
            lock (Redeemed)
            {
                if (!Redeemed.Add(code + "|" + user))
                {
                    return Message("The gift code has been used", 0, "");
                }
            }
            return Message("The gift has been sent to you", 1, bonus.ToString(Formatting.None));
        }

        /// <summary>The id of a user of the database (its "users" node) other than the one asking; none: not found.</summary>
        private static string RandomOpponent(string uid)
        {
            var users = Firebase.Database.FirebaseDatabase.ReadTree()["users"] as JObject;
            var others = users?.Properties().Select(user => user.Name).Where(name => name != uid).ToList();
            return others == null || others.Count == 0 ? null : others[new Random().Next(others.Count)];
        }

        private static string Message(string message, int status, string bonus)
        {
            return new JObject { ["message"] = message, ["status"] = status, ["bonus"] = bonus }.ToString(Formatting.None);
        }
    }
}
