// Stands in for FullSerializer's fsResult: success or the failure messages of a JSON operation.
namespace FullSerializer {
    public struct fsResult {
        private readonly string message;

        private fsResult(string message) {
            this.message = message;
        }

        internal static readonly fsResult Success = new fsResult(null);

        public static fsResult Fail(string message) {
            return new fsResult(message ?? "failed");
        }

        public bool Succeeded {
            get { return message == null; }
        }

        public string FormattedMessages {
            get { return message ?? string.Empty; }
        }
    }
}
