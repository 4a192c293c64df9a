// Stands in for FullSerializer's fsJsonPrinter: prints JSON with System.Text.Json.
namespace FullSerializer {
    public static class fsJsonPrinter {
        public static string CompressedJson(fsData data) {
            return data == null || data.node == null ? "null" : data.node.ToJsonString();
        }
    }
}
