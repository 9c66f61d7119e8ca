using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SelbeRio.SimpleJSON
{
    /// <summary>
    /// A JSON value kept as text, or an object of named nodes. Reading a missing key gives a node
    /// that joins the object once a value is assigned to it.
    /// </summary>
    public class JSONNode
    {
        private readonly Dictionary<string, JSONNode> children = new Dictionary<string, JSONNode>();
        private JSONNode owner;
        private string ownerKey;
        private string text = "";

        public string Value
        {
            get { return text; }
            set
            {
                text = value;
                if (owner != null)
                {
                    owner.children[ownerKey] = this;
                    owner = null;
                }
            }
        }

        public JSONNode this[string key]
        {
            get { return children.TryGetValue(key, out var node) ? node : new JSONNode { owner = this, ownerKey = key }; }
            set { children[key] = value; }
        }

        public bool HasKey(string key)
        {
            return children.ContainsKey(key);
        }

        public bool AsBool
        {
            get { return bool.TryParse(Value, out var result) && result; }
            set { Value = value ? "true" : "false"; }
        }

        public int AsInt
        {
            get { return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONNode { Value = value };
        }

        public static implicit operator string(JSONNode node)
        {
            return node?.Value;
        }

        /// <summary>
        /// Reads a JSON object of plain values; numbers and booleans keep their text.
        /// </summary>
        public static JSONNode Parse(string json)
        {
            var node = new JSONNode();
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json))
                node[pair.Key] = pair.Value.ValueKind == JsonValueKind.String ? pair.Value.GetString() : pair.Value.GetRawText();

            return node;
        }

        /// <summary>
        /// The object as JSON, each value as a string.
        /// </summary>
        public override string ToString()
        {
            return JsonSerializer.Serialize(children.ToDictionary(pair => pair.Key, pair => pair.Value.Value), new JsonSerializerOptions { WriteIndented = true });
        }
    }
}
