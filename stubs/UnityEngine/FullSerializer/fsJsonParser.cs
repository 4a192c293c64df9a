// Stands in for FullSerializer's fsJsonParser: parses JSON text with System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FullSerializer {
    public static class fsJsonParser {
        public static fsResult Parse(string input, out fsData data) {
            try {
                data = new fsData(JsonNode.Parse(input ?? string.Empty));
                return fsResult.Success;
            } catch (JsonException e) {
                data = new fsData();
                return fsResult.Fail(e.Message);
            }
        }
    }
}
