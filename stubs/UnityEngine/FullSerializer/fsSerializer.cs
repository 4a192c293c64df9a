// Stands in for FullSerializer's fsSerializer: maps objects' public fields and properties to JSON and back with System.Text.Json.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FullSerializer {
    public class fsSerializer {
        // Public fields and properties by their own names; enums by name, as FullSerializer writes them.
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public fsResult TrySerialize(Type storageType, object instance, out fsData data) {
            try {
                data = new fsData(instance == null ? null : JsonSerializer.SerializeToNode(instance, storageType, options));
                return fsResult.Success;
            } catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException) {
                data = new fsData();
                return fsResult.Fail(e.Message);
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance) {
            try {
                Type type = instance != null ? instance.GetType() : typeof(T);
                object value = data == null || data.node == null ? null : data.node.Deserialize(type, options);
                instance = (T)value;
                return fsResult.Success;
            } catch (Exception e) when (e is JsonException || e is NotSupportedException || e is InvalidOperationException || e is InvalidCastException) {
                return fsResult.Fail(e.Message);
            }
        }
    }
}
