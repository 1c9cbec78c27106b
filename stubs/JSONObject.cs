// Stand-in for the JSONObject library (the Unity Asset Store JSON class): the few members src/ calls, on System.Text.Json.
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
    private readonly JsonNode node;

    /// <summary>An empty JSON object.</summary>
    public JSONObject()
    {
        node = new JsonObject();
    }

    /// <summary>Parses the text. Unparsable text gives a null value (strict: throws); the depth settings are not used.</summary>
    public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
    {
        try
        {
            node = JsonNode.Parse(json ?? "");
        }
        catch (JsonException)
        {
            if (strict) throw;
            node = null;
        }
    }

    private JSONObject(JsonNode node)
    {
        this.node = node;
    }

    public void AddField(string name, int value)
    {
        if (node is JsonObject obj) obj[name] = value;
    }

    /// <summary>The named field of an object, or null when absent (or this is not an object).</summary>
    public JSONObject GetField(string name)
    {
        if (node is JsonObject obj && obj.TryGetPropertyValue(name, out JsonNode child)) return new JSONObject(child);
        return null;
    }

    /// <summary>The integer value of a number (fractions truncated); 0 for anything else.</summary>
    public long i
    {
        get
        {
            if (node is JsonValue v && v.GetValueKind() == JsonValueKind.Number)
            {
                string s = v.ToJsonString();
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return (long)d;
            }
            return 0;
        }
    }

    public override string ToString()
    {
        return node == null ? "null" : node.ToJsonString();
    }
}
