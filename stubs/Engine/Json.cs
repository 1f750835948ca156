// Stand-ins for the Boomlagoon JSON and MiniJson parsers: both hand on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement m_elem;
        JSONObject(JsonElement a_elem) { m_elem = a_elem; }

        public static JSONObject Parse(string a_strJson)
        {
            try { return new JSONObject(JsonDocument.Parse(a_strJson).RootElement); }
            catch (JsonException) { return null; }
        }

        JsonElement? Get(string a_strKey)
        {
            return m_elem.ValueKind == JsonValueKind.Object && m_elem.TryGetProperty(a_strKey, out JsonElement e) ? e : (JsonElement?)null;
        }

        public string GetString(string a_strKey)
        {
            JsonElement? e = Get(a_strKey);
            return e == null ? null : e.Value.ValueKind == JsonValueKind.String ? e.Value.GetString() : e.Value.GetRawText();
        }

        public double GetNumber(string a_strKey) { return Get(a_strKey).Value.GetDouble(); }
        public JSONObject GetObject(string a_strKey) { JsonElement? e = Get(a_strKey); return e == null ? null : new JSONObject(e.Value); }
    }
}

public static class MiniJson
{
    /// <summary>
    /// A null string throws here, and so does malformed text, while MiniJSON's Deserialize returns
    /// null for a null string.
    /// </summary>
    public static object Deserialize(string a_strJson) { return Value(JsonDocument.Parse(a_strJson).RootElement); }

    static object Value(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
            case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
