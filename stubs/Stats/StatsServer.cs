// Stand-in for the statistics web service (http://stats.example/StatisticsNew/SnapAppMonitorV4.php), which can't be
// reached here: a small server on this machine that the app reaches as its http proxy (http_proxy=http://127.0.0.1:PORT).
// It keeps the snapshots in stats.json: ?ReqEnt=uid&ReqEnt2=..&PntEnt=..&CinEnt=..&MsgEnt=.. takes one,
// ?GetLists=uid lists them (all for 0 or nothing) as the JSON array of JSON arrays [uid, date] the app reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Stats
{
    public class StatsServer
    {
        class Snap { public string Uid, Date, Pnt, Cin, Msg, Ref; }

        readonly HttpListener listener = new HttpListener();
        readonly string file;
        readonly object gate = new object();

        public StatsServer(int port, string folder)
        {
            file = Path.Combine(folder, "stats.json");
            listener.Prefixes.Add($"http://+:{port}/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    Answer(ctx);
                }
            });
        }

        List<Snap> Read() => File.Exists(file) ? JsonConvert.DeserializeObject<List<Snap>>(File.ReadAllText(file)) : new List<Snap>();

        void Answer(HttpListenerContext ctx)
        {
            var q = ctx.Request.QueryString;
            string body = "";
            if (!ctx.Request.Url.AbsolutePath.EndsWith("/SnapAppMonitorV4.php"))
                ctx.Response.StatusCode = 404;
            else
                lock (gate)
                {
                    var snaps = Read();
                    if (q["GetLists"] != null)
                    {
                        var uid = q["GetLists"];
                        body = JsonConvert.SerializeObject(snaps.Where(s => uid == "" || uid == "0" || s.Uid == uid)
                            .Select(s => JsonConvert.SerializeObject(new[] { s.Uid, s.Date })).ToArray());
                    }
                    else if (q["ReqEnt"] != null)
                    {
                        snaps.Add(new Snap { Uid = q["ReqEnt"], Ref = q["ReqEnt2"], Pnt = q["PntEnt"], Cin = q["CinEnt"], Msg = q["MsgEnt"], Date = DateTime.Now.ToString("s") });
                        File.WriteAllText(file, JsonConvert.SerializeObject(snaps, Formatting.Indented));
                        body = "OK";
                    }
                }
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            new StatsServer(port, Directory.GetCurrentDirectory()).Start();
            Console.WriteLine($"stats server on 127.0.0.1:{port}; start the phone with HTTP_PROXY=http://127.0.0.1:{port}");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
