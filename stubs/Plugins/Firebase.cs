// Stand-in for the FirebaseDatabase.net client (the Firebase Realtime Database can't be reached here): the database
// is one JSON tree kept in firebase.json in the app's folder. A fresh store starts from seed.json, the seed file
// that ships beside the app. Only the client calls FirebaseHelper makes are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseObject<T>
    {
        public string Key { get; }
        public T Object { get; }
        public FirebaseObject(string key, T obj) { Key = key; Object = obj; }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class FirebaseClient
    {
        static readonly object gate = new object();
        public string BaseUrl { get; }
        public FirebaseClient(string baseUrl) { BaseUrl = baseUrl; }

        public Query.ChildQuery Child(string resourceName) => new Query.ChildQuery(this, new[] { resourceName });

        static string StorePath => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "firebase.json");

        internal static T Use<T>(Func<JObject, (T result, bool changed)> work, string node = null)
        {
            lock (gate)
            {
                var path = StorePath;
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                    var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
                    File.WriteAllText(path, File.Exists(seed) ? File.ReadAllText(seed) : "{}");
                }
                var tree = JObject.Parse(File.ReadAllText(path));
                var (result, changed) = work(tree);
                // CALBEVIK_DB_READONLY=1: the database rules deny every write, as on a lost connection; a node's name:
                // they deny the writes under that node.
                var readOnly = Environment.GetEnvironmentVariable("CALBEVIK_DB_READONLY");
                if (changed && (readOnly == "1" || readOnly == node)) throw new FirebaseException("Permission denied");
                if (changed) File.WriteAllText(path, tree.ToString(Formatting.Indented));
                return result;
            }
        }
    }
}

namespace Firebase.Database.Query
{
    public class ChildQuery
    {
        readonly FirebaseClient client;
        readonly string[] path;
        internal ChildQuery(FirebaseClient client, string[] path) { this.client = client; this.path = path; }

        public ChildQuery Child(string resourceName) => new ChildQuery(client, path.Append(resourceName).ToArray());

        JToken Find(JObject tree)
        {
            JToken cur = tree;
            foreach (var p in path) { cur = (cur as JObject)?[p]; if (cur == null) return null; }
            return cur;
        }

        JObject Parent(JObject tree)
        {
            var cur = tree;
            foreach (var p in path.Take(path.Length - 1))
            {
                if (!(cur[p] is JObject next)) cur[p] = next = new JObject();
                cur = next;
            }
            return cur;
        }

        static JToken ToJson(object data) => JToken.FromObject(data);

        public async Task<T> OnceSingleAsync<T>()
        {
            await Task.Yield();
            return FirebaseClient.Use(tree => { var t = Find(tree); return (t == null ? default : t.ToObject<T>(), false); });
        }

        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            await Task.Yield();
            return FirebaseClient.Use(tree =>
            {
                var items = (Find(tree) as JObject)?.Properties().Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>())).ToList()
                    ?? new List<FirebaseObject<T>>();
                return ((IReadOnlyCollection<FirebaseObject<T>>)items, false);
            });
        }

        public async Task PutAsync<T>(T data)
        {
            await Task.Yield();
            FirebaseClient.Use(tree => { Parent(tree)[path.Last()] = ToJson(data); return (0, true); }, path[0]);
        }

        public async Task PatchAsync<T>(T data)
        {
            await Task.Yield();
            FirebaseClient.Use(tree =>
            {
                var parent = Parent(tree);
                if (!(parent[path.Last()] is JObject target)) parent[path.Last()] = target = new JObject();
                foreach (var p in ((JObject)ToJson(data)).Properties()) target[p.Name] = p.Value;
                return (0, true);
            }, path[0]);
        }

        public async Task DeleteAsync()
        {
            await Task.Yield();
            FirebaseClient.Use(tree => { (Find(tree)?.Parent as JProperty)?.Remove(); return (0, true); }, path[0]);
        }
    }
}
