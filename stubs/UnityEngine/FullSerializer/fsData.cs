// Stands in for FullSerializer's fsData: one JSON value, held as a System.Text.Json node.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FullSerializer {
    public sealed class fsData {
        internal readonly JsonNode node;

        public fsData() {
        }

        internal fsData(JsonNode node) {
            this.node = node;
        }

        public bool AsBool {
            get { return Value().GetValue<bool>(); }
        }

        public string AsString {
            get { return Value().GetValue<string>(); }
        }

        public bool IsDictionary {
            get { return node is JsonObject; }
        }

        /// <summary>
        /// Builds a new dictionary on each get, so edits to it leave this fsData unchanged, unlike
        /// FullSerializer, which returns the dictionary it holds.
        /// </summary>
        public Dictionary<string, fsData> AsDictionary {
            get {
                JsonObject obj = node as JsonObject;
                if (obj == null) {
                    throw new InvalidCastException("fsData is not a dictionary: " + Describe());
                }
                Dictionary<string, fsData> dict = new Dictionary<string, fsData>();
                foreach (KeyValuePair<string, JsonNode> p in obj) {
                    dict[p.Key] = new fsData(p.Value);
                }
                return dict;
            }
        }

        public override string ToString() {
            return Describe();
        }

        private JsonValue Value() {
            JsonValue v = node as JsonValue;
            if (v == null) {
                throw new InvalidCastException("fsData is not a plain value: " + Describe());
            }
            return v;
        }

        private string Describe() {
            return node == null ? "null" : node.ToJsonString();
        }
    }
}
