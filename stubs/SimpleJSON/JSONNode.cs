// Stand-in for the SimpleJSON parser's JSONNode: a JSON node that hands on to Newtonsoft.Json.Linq (JToken).
// src/SimpleJSON holds the JSON.Parse entry point.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JToken token;

        private JSONNode(JToken token) { this.token = token; }

        public static JSONNode Parse(string aJSON) => new JSONNode(JToken.Parse(aJSON));

        private static JSONNode Wrap(JToken t) => t == null ? null : new JSONNode(t);

        /// <summary>
        /// A missing key gives null in this stub; SimpleJSON returns a lazy-creator node instead.
        /// </summary>
        public JSONNode this[string aKey] => Wrap((token as JObject)?[aKey]);
        public JSONNode this[int aIndex] => token is JArray a && aIndex >= 0 && aIndex < a.Count ? Wrap(a[aIndex]) : null;

        public string Value => token is JValue v ? System.Convert.ToString(v.Value, CultureInfo.InvariantCulture) ?? "" : token.ToString();
        public int Count => token is JContainer c ? c.Count : 0;
        public IEnumerable<string> Keys => token is JObject o ? o.Properties().Select(p => p.Name) : Enumerable.Empty<string>();
        public IEnumerable<JSONNode> Children => token is JObject o ? o.PropertyValues().Select(Wrap) : token is JArray a ? a.Select(Wrap) : Enumerable.Empty<JSONNode>();

        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;
        public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;
        public bool AsBool => bool.TryParse(Value, out var b) ? b : Value == "1";

        public static implicit operator string(JSONNode n) => n?.Value;
        public override string ToString() => token.ToString(Newtonsoft.Json.Formatting.None);
    }
}
