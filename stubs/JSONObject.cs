// Stand-in for the JSONObject library, a small working replacement over Newtonsoft.Json.
using Newtonsoft.Json.Linq;

public class JSONObject {
    readonly JToken token;

    public JSONObject(string json) {
        token = string.IsNullOrEmpty(json) ? new JObject() : JToken.Parse(json);
    }

    JSONObject(JToken token) { this.token = token; }

    public float n { get { return token.Value<float>(); } }

    public bool HasField(string name) { return token is JObject o && o.ContainsKey(name); }

    public JSONObject this[string name] {
        get { return HasField(name) ? new JSONObject(token[name]) : null; }
    }

    public void AddField(string name, int value) { ((JObject)token).Add(name, value); }
    public void SetField(string name, int value) { token[name] = value; }
    public override string ToString() { return token.ToString(Newtonsoft.Json.Formatting.None); }
}
