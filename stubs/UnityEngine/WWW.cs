// Stand-in of the game engine (UnityEngine): WWW as a real HTTP GET. When UNITY_WWW_BASE is set (for
// example http://127.0.0.1:8080), it replaces the scheme and host of every request, so that nothing
// leaves this machine.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task request;

        public WWW(string url)
        {
            this.url = url;
            request = Task.Run(() => Get(url));
        }

        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => request.IsCompleted;
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// The downloaded PNG's size; anything else gives the engine's small 8x8 placeholder.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                if (b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(8, 8);
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }

        /// <summary>
        /// Coroutines that yield the request wait for it here, so a frame sees it finished.
        /// </summary>
        internal bool WaitDone()
        {
            request.Wait(TimeSpan.FromSeconds(15));
            return true;
        }

        async Task Get(string address)
        {
            try
            {
                var uri = new Uri(address);
                var rebase = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
                if (!string.IsNullOrEmpty(rebase))
                {
                    var b = new Uri(rebase);
                    uri = new UriBuilder(uri) { Scheme = b.Scheme, Host = b.Host, Port = b.Port }.Uri;
                }
                using (var response = await client.GetAsync(uri))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
