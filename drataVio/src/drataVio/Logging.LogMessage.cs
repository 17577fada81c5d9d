/*
 * Writes one log entry as a JSON object with when, condition, stacktrace and logType properties.
 */
namespace drataVio {
	using Newtonsoft.Json;

	public partial class Logging {
		private partial struct LogMessage {
			public void AddTo(JsonTextWriter writer) {
				writer.WriteStartObject();
				writer.WritePropertyName("when");
				writer.WriteValue(when);
				writer.WritePropertyName("condition");
				writer.WriteValue(condition);
				writer.WritePropertyName("stacktrace");
				writer.WriteValue(stacktrace);
				writer.WritePropertyName("logType");
				// The log type goes out as its enum name text, not as a number.
				writer.WriteValue(logType.ToString());
				writer.WriteEndObject();
			}
		}
	}
}
