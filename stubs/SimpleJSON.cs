// Stand-in for the SimpleJSON plug-in: JSON.Parse and JSONNode[key] / .Value, with the parsing handed on
// to Newtonsoft.Json. As in SimpleJSON, Parse gives null for text that holds no object or array, and a
// missing key gives a node whose Value is "".
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;

        internal JSONNode(JToken token) { this.token = token; }

        public JSONNode this[string key] => new JSONNode((token as JObject)?[key]);

        public string Value
        {
            get
            {
                if (!(token is JValue v) || v.Value == null) return "";
                if (v.Value is bool b) return b ? "true" : "false";
                return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return null;
            using var reader = new JsonTextReader(new StringReader(aJSON))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Decimal,
            };
            JToken token;
            try { token = JToken.ReadFrom(reader); }
            catch (JsonReaderException) when (!aJSON.TrimStart().StartsWith("{") && !aJSON.TrimStart().StartsWith("["))
            {
                return null;
            }
            return token is JContainer ? new JSONNode(token) : null;
        }
    }
}
