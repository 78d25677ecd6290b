using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalbeVik.Tests
{
    // Each test has a phone of its own: a fresh app folder, so a fresh store seeded from seed.json.
    public abstract class PhoneTest : IDisposable
    {
        // The statistics server AppMonitor reaches, on this machine as the phone's http proxy.
        protected static readonly string StatsHome = Path.Combine(Path.GetTempPath(), "calbevik-stats-" + Guid.NewGuid().ToString("N"));

        static PhoneTest()
        {
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Directory.CreateDirectory(StatsHome);
            new Stats.StatsServer(port, StatsHome).Start();
            Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
        }

        protected readonly string Home = Path.Combine(Path.GetTempPath(), "calbevik-" + Guid.NewGuid().ToString("N"));
        protected PhoneDriver Phone;

        protected PhoneTest()
        {
            foreach (var v in new[] { "CALBEVIK_LOCATION", "CALBEVIK_COUNTRY", "CALBEVIK_FB_ID", "CALBEVIK_FB_NAME", "CALBEVIK_FB_EMAIL" })
                Environment.SetEnvironmentVariable(v, null);
            Directory.CreateDirectory(Home);
        }

        // Starts (or restarts) the app on this phone and answers the screen.
        protected string Start()
        {
            Phone = new PhoneDriver(Home);
            return Phone.Start();
        }

        protected string Do(string command) => Phone.Do(command);

        protected JObject Store => JObject.Parse(File.ReadAllText(Path.Combine(Home, "firebase.json")));

        protected void EditStore(Action<JObject> edit)
        {
            var store = Store;
            edit(store);
            File.WriteAllText(Path.Combine(Home, "firebase.json"), store.ToString());
        }

        protected void SetFacebook(string id, string name, string email)
        {
            Environment.SetEnvironmentVariable("CALBEVIK_FB_ID", id);
            Environment.SetEnvironmentVariable("CALBEVIK_FB_NAME", name);
            Environment.SetEnvironmentVariable("CALBEVIK_FB_EMAIL", email);
        }

        // Runs the phone as its own process (for paths where the app ends the process) and answers all it printed.
        protected string RunPhoneProcess(string commands)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Phone.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            psi.Environment["CALBEVIK_HOME"] = Home;
            using var p = Process.Start(psi);
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            var output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return output;
        }

        public virtual void Dispose()
        {
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
