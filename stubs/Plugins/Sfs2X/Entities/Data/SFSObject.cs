// Stand-in for SmartFoxServer 2X's SFSObject: typed values that keep their type across the wire ({"key":["int",5]}).
// The game server stand-in compiles this same file into its namespace GameServer.Data (GAME_SERVER) for its end of the wire.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

#if GAME_SERVER
namespace GameServer.Data
#else
namespace Sfs2X.Entities.Data
#endif
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        void PutBool(string key, bool value);
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutFloat(string key, float value);
        void PutDouble(string key, double value);
        void PutUtfString(string key, string value);
        void PutIntArray(string key, int[] value);
        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        int[] GetIntArray(string key);
    }

    public class SFSObject : ISFSObject
    {
        private static readonly Dictionary<Type, string> typeNames = new Dictionary<Type, string>
        {
            { typeof(bool), "bool" }, { typeof(int), "int" }, { typeof(long), "long" }, { typeof(float), "float" },
            { typeof(double), "double" }, { typeof(string), "utf" }, { typeof(int[]), "int[]" }
        };

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static SFSObject NewInstance()
        {
            return new SFSObject();
        }

        public bool ContainsKey(string key) => values.ContainsKey(key);
        public string[] GetKeys() => values.Keys.ToArray();
        public void PutBool(string key, bool value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutFloat(string key, float value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public void PutUtfString(string key, string value) => values[key] = value;
        public void PutIntArray(string key, int[] value) => values[key] = value;
        public bool GetBool(string key) => Get<bool>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public float GetFloat(string key) => Get<float>(key);
        public double GetDouble(string key) => Get<double>(key);
        public string GetUtfString(string key) => Get<string>(key);
        public int[] GetIntArray(string key) => Get<int[]>(key);

        internal object this[string key] => values.TryGetValue(key, out object v) ? v : null;

        private T Get<T>(string key)
        {
            return values.TryGetValue(key, out object value) && value != null ? (T)value : default(T);
        }

        internal JsonObject ToWire()
        {
            JsonObject wire = new JsonObject();
            foreach (KeyValuePair<string, object> pair in values)
            {
                JsonNode value = pair.Value switch
                {
                    bool b => b, int i => i, long l => l, float f => f, double d => d, string s => s,
                    int[] ints => new JsonArray(ints.Select(i => (JsonNode)i).ToArray()),
                    _ => null
                };
                wire[pair.Key] = new JsonArray(typeNames[pair.Value == null ? typeof(string) : pair.Value.GetType()], value);
            }
            return wire;
        }

        internal static SFSObject FromWire(JsonObject wire)
        {
            SFSObject obj = new SFSObject();
            foreach (KeyValuePair<string, JsonNode> pair in wire ?? new JsonObject())
            {
                JsonNode v = pair.Value[1];
                obj.values[pair.Key] = (string)pair.Value[0] switch
                {
                    "bool" => (bool)v,
                    "int" => (int)v,
                    "long" => (long)v,
                    "float" => (float)v,
                    "double" => (double)v,
                    "int[]" => v.AsArray().Select(i => (int)i).ToArray(),
                    _ => (string)v
                };
            }
            return obj;
        }
    }
}
