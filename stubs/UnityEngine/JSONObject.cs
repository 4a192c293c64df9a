// Stands in for the JSONObject plug-in: builds objects and arrays of string fields, printed with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class JSONObject {
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }

    public Type type = Type.NULL;
    private readonly List<JSONObject> list = new List<JSONObject>();
    private readonly List<string> keys = new List<string>();
    private string str;

    public JSONObject() {
    }

    public JSONObject(Type t) {
        type = t;
    }

    // As in the plug-in, adding an element turns the object into an array.
    public void Add(JSONObject obj) {
        if (obj == null) {
            return;
        }
        if (type != Type.ARRAY) {
            type = Type.ARRAY;
            list.Clear();
            keys.Clear();
        }
        list.Add(obj);
    }

    // As in the plug-in, adding a field turns the object into an object.
    public void AddField(string name, string val) {
        if (type != Type.OBJECT) {
            type = Type.OBJECT;
            list.Clear();
            keys.Clear();
        }
        JSONObject field = new JSONObject(Type.STRING);
        field.str = val;
        keys.Add(name);
        list.Add(field);
    }

    public override string ToString() {
        JsonNode node = ToNode();
        return node == null ? "null" : node.ToJsonString();
    }

    private JsonNode ToNode() {
        switch (type) {
        case Type.STRING:
            return str == null ? null : JsonValue.Create(str);
        case Type.ARRAY:
            JsonArray array = new JsonArray();
            foreach (JSONObject o in list) {
                array.Add(o.ToNode());
            }
            return array;
        case Type.OBJECT:
            JsonObject obj = new JsonObject();
            for (int i = 0; i < keys.Count; i++) {
                obj[keys[i]] = list[i].ToNode();
            }
            return obj;
        default:
            return null;
        }
    }
}
