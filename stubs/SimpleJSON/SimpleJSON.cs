// Stand-in for the SimpleJSON library (namespace SimpleJSON): the nodes the project reads and
// writes (JSONNode with its As* accessors, JSONClass, JSONArray, JSONData, JSONLazyCreator) and
// JSON.Parse, which hands the parsing on to System.Text.Json. ToString gives JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON {

    public static class JSON {
        /// <summary>Parses JSON text; invalid text throws.</summary>
        public static JSONNode Parse(string aJSON) {
            using (JsonDocument doc = JsonDocument.Parse(aJSON)) {
                return FromElement(doc.RootElement);
            }
        }

        private static JSONNode FromElement(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject()) {
                        obj[p.Name] = FromElement(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JSONArray arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) {
                        arr.Add(FromElement(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                default:
                    return new JSONData(e.GetRawText(), false);
            }
        }
    }

    public class JSONNode {

        public virtual JSONNode this[string aKey] {
            get { return null; }
            set { }
        }

        public virtual JSONNode this[int aIndex] {
            get { return null; }
            set { }
        }

        public virtual int Count { get { return 0; } }

        public virtual string Value {
            get { return string.Empty; }
            set { }
        }

        /// <summary>Stores a number or true/false as a JSON literal rather than a string.</summary>
        protected virtual void SetLiteral(string literal) {
            Value = literal;
        }

        public virtual int AsInt {
            get {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
                    return i;
                }
                return (int)AsDouble;
            }
            set { SetLiteral(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public virtual float AsFloat {
            get { return (float)AsDouble; }
            set { SetLiteral(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public virtual double AsDouble {
            get {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
                    return d;
                }
                return 0;
            }
            set { SetLiteral(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public virtual bool AsBool {
            get {
                bool b;
                if (bool.TryParse(Value, out b)) {
                    return b;
                }
                return AsDouble != 0;
            }
            set { SetLiteral(value ? "true" : "false"); }
        }

        public static implicit operator JSONNode(string s) {
            return new JSONData(s);
        }

        public static implicit operator string(JSONNode d) {
            return d == null ? null : d.Value;
        }

        internal static string Quote(string s) {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s) {
                switch (c) {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        } else {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }

    public class JSONClass : JSONNode {

        public Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

        /// <summary>A missing key gives a JSONLazyCreator that adds the key once it is given a value.</summary>
        public override JSONNode this[string aKey] {
            get {
                JSONNode node;
                if (m_Dict.TryGetValue(aKey, out node)) {
                    return node;
                }
                return new JSONLazyCreator(this, aKey);
            }
            set { m_Dict[aKey] = value; }
        }

        public override int Count { get { return m_Dict.Count; } }

        public override string ToString() {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, JSONNode> pair in m_Dict) {
                parts.Add(Quote(pair.Key) + ":" + pair.Value.ToString());
            }
            return "{" + string.Join(",", parts) + "}";
        }
    }

    public class JSONArray : JSONNode {

        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex] {
            // An index outside the list throws here, as List does. SimpleJSON's JSONArray instead
            // gives a JSONLazyCreator when such an index is read and appends the item when it is
            // written.
            get { return m_List[aIndex]; }
            set { m_List[aIndex] = value; }
        }

        public override int Count { get { return m_List.Count; } }

        public void Add(JSONNode aItem) {
            m_List.Add(aItem);
        }

        public override string ToString() {
            List<string> parts = new List<string>();
            foreach (JSONNode node in m_List) {
                parts.Add(node.ToString());
            }
            return "[" + string.Join(",", parts) + "]";
        }
    }

    /// <summary>A single value: a string, or a literal (number, true, false, null).</summary>
    public class JSONData : JSONNode {

        private string m_Data;
        private bool isString;

        public JSONData(string aData, bool isString = true) {
            m_Data = aData;
            this.isString = isString;
        }

        public override string Value {
            get { return m_Data; }
            set { m_Data = value; isString = true; }
        }

        protected override void SetLiteral(string literal) {
            m_Data = literal;
            isString = false;
        }

        public override string ToString() {
            return isString ? Quote(m_Data) : m_Data;
        }
    }

    /// <summary>
    /// What a missing key gives: reading it gives empty values; giving it a value adds the key to
    /// the node it came from.
    /// </summary>
    public class JSONLazyCreator : JSONNode {

        /// <summary>
        /// This class has no indexer, Equals or == of its own, unlike SimpleJSON's. There, a
        /// missing key compares equal to null, and assigning through a further key builds the
        /// nested JSONClass. Here node["a"] == null is false, node["a"]["b"] gives null, and
        /// assigning to node["a"]["b"] does nothing.
        /// </summary>
        private JSONNode m_Node;
        private string m_Key;

        public JSONLazyCreator(JSONNode aNode, string aKey) {
            m_Node = aNode;
            m_Key = aKey;
        }

        public override string Value {
            get { return string.Empty; }
            set { m_Node[m_Key] = new JSONData(value); }
        }

        protected override void SetLiteral(string literal) {
            m_Node[m_Key] = new JSONData(literal, false);
        }

        public override string ToString() {
            return string.Empty;
        }
    }
}
