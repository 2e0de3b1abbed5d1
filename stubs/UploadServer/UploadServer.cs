// Stand-in for the game's upload server: on this machine only, keeps each posted image (a base64 form field) as <folder>/<kind>/<id>.jpg and answers its url; GET serves the kept files.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UploadServer
{
    public static class Server
    {
        /// <summary>`dotnet run --project stubs/UploadServer [port] [folder]`; the game reaches it with GAME_HOSTS=api.example=http://127.0.0.1:port.</summary>
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 5080, args.Length > 1 ? args[1] : "uploads");
            Console.WriteLine("Upload server on port " + (args.Length > 0 ? args[0] : "5080") + "; Enter stops it.");
            Console.ReadLine();
        }

        public static HttpListener Start(int port, string folder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    Answer(context, port, folder);
                }
            });
            return listener;
        }

        static void Answer(HttpListenerContext context, int port, string folder)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Trim('/');
            byte[] reply;
            if (request.HttpMethod == "GET")
            {
                var file = Path.Combine(folder, path.Replace("files/", ""));
                if (!path.StartsWith("files/") || !File.Exists(file)) { context.Response.StatusCode = 404; reply = new byte[0]; }
                else reply = File.ReadAllBytes(file);
            }
            else
            {
                var form = new StreamReader(request.InputStream).ReadToEnd().Split('&').Select(p => p.Split('='))
                    .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
                var image = form.Where(f => f.Key != "id" && f.Key != "type").Select(f => f.Value).FirstOrDefault();
                if (!form.TryGetValue("id", out var id) || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(image))
                    reply = Encoding.UTF8.GetBytes("{\"url\":\"\"}");
                else
                {
                    var kind = path.Split('/').Last();
                    Directory.CreateDirectory(Path.Combine(folder, kind));
                    File.WriteAllBytes(Path.Combine(folder, kind, id + ".jpg"), Convert.FromBase64String(image));
                    reply = Encoding.UTF8.GetBytes("{\"url\":\"http://127.0.0.1:" + port + "/files/" + kind + "/" + id + ".jpg\"}");
                }
            }
            context.Response.OutputStream.Write(reply);
            context.Response.Close();
        }
    }
}
