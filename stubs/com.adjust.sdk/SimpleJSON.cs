// Stand-in for the SimpleJSON types bundled with the Adjust SDK (com.adjust.sdk): JSON.Parse builds a JSONNode tree (through Newtonsoft.Json).
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace com.adjust.sdk
{
    public static class JSON
    {
        /// <summary>The parsed tree, or null when the text is empty or not JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON)) return null;
            // Text that is not JSON gives null in this stub, while SimpleJSON's own parser throws
            // on some malformed input, such as unbalanced quotation marks.
            try { return JSONNode.From(JToken.Parse(aJSON)); }
            catch (Newtonsoft.Json.JsonException) { return null; }
        }
    }

    public class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        protected string m_Value;

        public JSONNode() { }
        public JSONNode(string value) { m_Value = value; }

        public virtual string Value { get { return m_Value; } set { m_Value = value; } }
        public virtual int Count { get { return 0; } }
        /// <summary>A missing key or index gives null.</summary>
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public JSONClass AsObject { get { return this as JSONClass; } }

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public override string ToString() { return m_Value; }

        internal static JSONNode From(JToken token)
        {
            if (token is JObject obj)
            {
                var c = new JSONClass();
                foreach (var p in obj.Properties()) c[p.Name] = From(p.Value);
                return c;
            }
            if (token is JArray arr)
            {
                var a = new JSONArray();
                foreach (var item in arr) a.Add(From(item));
                return a;
            }
            if (token.Type == JTokenType.Boolean) return new JSONNode((bool)token ? "true" : "false");
            return new JSONNode(System.Convert.ToString(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> m_Items = new List<KeyValuePair<string, JSONNode>>();

        public override int Count { get { return m_Items.Count; } }
        public override JSONNode this[string aKey]
        {
            get { foreach (var kv in m_Items) if (kv.Key == aKey) return kv.Value; return null; }
            set
            {
                int i = m_Items.FindIndex(kv => kv.Key == aKey);
                if (i >= 0) m_Items[i] = new KeyValuePair<string, JSONNode>(aKey, value);
                else m_Items.Add(new KeyValuePair<string, JSONNode>(aKey, value));
            }
        }
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return m_Items.GetEnumerator(); }
        /// <summary>
        /// This stub writes compact Newtonsoft JSON with no space after a comma (arrays too).
        /// SimpleJSON separates members with a comma and a space.
        /// </summary>
        public override string ToString() { return ToJ().ToString(Newtonsoft.Json.Formatting.None); }

        internal JObject ToJ()
        {
            var o = new JObject();
            foreach (var kv in m_Items) o[kv.Key] = Convert(kv.Value);
            return o;
        }
        internal static JToken Convert(JSONNode n)
        {
            if (n is JSONClass c) return c.ToJ();
            if (n is JSONArray a) { var arr = new JArray(); foreach (var kv in a) arr.Add(Convert(kv.Value)); return arr; }
            return n == null || n.Value == null ? JValue.CreateNull() : new JValue(n.Value);
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> m_List = new List<JSONNode>();

        public override int Count { get { return m_List.Count; } }
        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? null : m_List[aIndex]; }
            set { if (aIndex < 0 || aIndex >= m_List.Count) m_List.Add(value); else m_List[aIndex] = value; }
        }
        public void Add(JSONNode aItem) { m_List.Add(aItem); }
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var n in m_List) yield return new KeyValuePair<string, JSONNode>(string.Empty, n);
        }
        public override string ToString() { return JSONClass.Convert(this).ToString(Newtonsoft.Json.Formatting.None); }
    }
}
