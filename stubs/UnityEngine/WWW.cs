// Stand-in for the Unity engine's WWW web request. A request goes only to the game server's stand-in on this
// machine: the URL's scheme and host are replaced by the setting GAME_SERVER_URL (environment variable), which
// must point at this machine; with none set, the request fails as an unreachable host does. The request is
// made when the WWW is created, so a run is the same every time; a coroutine that yields it resumes next frame.
using System;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            this.url = url;
            try
            {
                var target = ServerUrl(url);
                var response = Client.GetAsync(target).GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e is HttpRequestException || e is UriFormatException || e is InvalidOperationException ? e.Message : e.GetType().Name + ": " + e.Message;
                text = "";
            }
        }

        public string url { get; }
        public string text { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1f;
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
        public override bool keepWaiting => false;

        /// <summary>The game's URL with its scheme and host replaced by the server setting; loopback only.</summary>
        internal static Uri ServerUrl(string url)
        {
            string setting = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(setting))
            {
                throw new HttpRequestException("Cannot resolve destination host");
            }
            var server = new Uri(setting);
            if (!server.IsLoopback)
            {
                throw new HttpRequestException("GAME_SERVER_URL must point at this machine");
            }
            var game = new Uri(url);
            return new Uri(server, game.PathAndQuery);
        }

        public void Dispose()
        {
        }
    }
}
