// Stand-in for Unity's web transport (not a Unity type): sends a request to this machine only (localhost, 127.x.x.x, a host GAME_HOSTS maps there, or a file:// URL) on a background task; the next frame waits for the answer and hands it back; any other host fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal static class Http
    {
        static readonly HttpClient client = new HttpClient();

        /// <summary>The setting GAME_HOSTS ("host=http://127.0.0.1:port,..."): where a named host's requests go instead, as a hosts file would.</summary>
        static string Hosts(string host) => (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(e => e.Split('=', 2)).FirstOrDefault(e => e.Length == 2 && e[0].Trim() == host)?[1].Trim();

        internal static void Send(string url, string method, byte[] body, Dictionary<string, string> headers, Action<long, byte[], string> done)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && Hosts(uri.Host) is string server) uri = new Uri(new Uri(server), uri.PathAndQuery);
            if (uri == null || !(uri.IsFile || uri.IsLoopback && uri.Scheme.StartsWith("http")))
            {
                EngineHost.Later(() => done(0, null, "Cannot resolve destination host"));
                return;
            }
            var task = Task.Run(async () =>
            {
                long code = 0; byte[] data = null; string error = null;
                try
                {
                    if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); code = 200; }
                    else
                    {
                        using var request = new HttpRequestMessage(new HttpMethod(method), uri);
                        if (body != null) request.Content = new ByteArrayContent(body);
                        request.Content?.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        foreach (var h in headers ?? new Dictionary<string, string>())
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            {
                                request.Content.Headers.Remove(h.Key);
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        using var response = await client.SendAsync(request);
                        code = (long)response.StatusCode;
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) error = code + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                return (code, data, error);
            });
            EngineHost.Later(() =>
            {
                var (code, data, error) = task.Wait(TimeSpan.FromSeconds(30)) ? task.Result : (0, null, "Request timeout");
                done(code, data, error);
            });
        }
    }
}
