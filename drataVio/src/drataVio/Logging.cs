/*
 * Collects Unity log messages and unhandled promise exceptions, filters them by the log levels and
 * filters in the constants and the user model, and every 3 seconds posts a batch of up to 15 to a
 * reporting endpoint. Messages that arrive before Models.con and Models.user both exist wait in a
 * bootstrap list. They are filtered and queued with the first message after both are set.
 */
namespace drataVio {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using BestHTTP;
	using static models.types.Log;
	using Newtonsoft.Json;
	using UnityEngine;

	public partial class Logging : MonoBehaviour {
		private partial struct LogMessage {
			public readonly DateTime when;
			public readonly string condition;
			public readonly string stacktrace;
			public readonly LogType logType;

			public LogMessage(string _condition, string _stacktrace, LogType _logType) {
				when = App.ServerNow;
				condition = _condition;
				// Plain Log entries drop their stack trace.
				stacktrace = _logType == LogType.Log ? string.Empty : _stacktrace;
				logType = _logType;
			}
		}

		private static Logging _instance;
		private readonly List<LogMessage> _bootstrapLogMessages = new List<LogMessage>();
		private readonly List<LogMessage> _logMessages = new List<LogMessage>();

		private void Awake() {
			_instance = this;
			RSG.Promise.UnhandledException += OnPromiseUnhandledException;
			Application.logMessageReceived += ApplicationOnLogMessageReceived;
			StartCoroutine(PumpLogMessage());
		}

		private void OnPromiseUnhandledException(object sender, RSG.ExceptionEventArgs e) {
			// Cancellations and timeouts are expected outcomes and are not logged.
			if (e.Exception is RSG.PromiseCancelledException) {
				return;
			}
			if (e.Exception is TimeoutException) {
				return;
			}
			
			global::Debug.LogException("promise unhandled exception", e.Exception);
		}

		public static void AddSimpleLogMessage(string condition) {
			if (_instance == null) {
				return;
			}
			_instance.ApplicationOnLogMessageReceived(condition, "", LogType.Log);
		}

		private void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType type) {
			// Either model missing means the levels cannot be judged yet, so the message is held.
			if (drataVio.models.Models.con == null || models.Models.user == null) {
				_bootstrapLogMessages.Add(new LogMessage(condition, stacktrace, type));
				return;
			}

			// Bootstrap messages are filtered with the levels in force when they are flushed, not
			// when they arrived.
			if (_bootstrapLogMessages.Count > 0) {
				var bootstrap = _bootstrapLogMessages.ToArray();
				_bootstrapLogMessages.Clear();
				foreach (var logMessage in bootstrap) {
					if (IsLoggable(logMessage.condition, logMessage.logType)) {
						_logMessages.Add(logMessage);
					}
				}
			}

			if (IsLoggable(condition, type)) {
				_logMessages.Add(new LogMessage(condition, stacktrace, type));
			}
		}

		private bool IsLoggable(string condition, LogType type) {
			// Defaults are info for the maximum and warn for the user. A user level above the
			// maximum is lowered to it.
			var maxLogLevel = drataVio.models.Models.con == null ? LogLevel.info : models.Models.con.game.maxLogLevel;
			var userLogLevel = models.Models.user == null ? LogLevel.warn : models.Models.user.logLevel;
			if (userLogLevel > maxLogLevel) {
				userLogLevel = maxLogLevel;
			}
			// none drops everything, error drops Log and Warning, warn drops Log, and info drops
			// only messages prefixed "[PLM]".
			switch (userLogLevel) {
				case LogLevel.none:
					return false;
				case LogLevel.error:
					if (type == LogType.Log || type == LogType.Warning) {
						return false;
					}
					break;
				case LogLevel.warn:
					if (type == LogType.Log) {
						return false;
					}
					break;
				case LogLevel.info:
					if(condition.StartsWith("[PLM]")) {
						return false;
					}
					break;
			}
			// Any configured filter substring found in the message drops it.
			foreach (var filter in drataVio.models.Models.con == null ? new string[0] : models.Models.con.game.logFilters) {
				if (condition.Contains(filter)) {
					return false;
				}
			}

			// Once more than 150 messages are queued, new ones are dropped.
			if (_logMessages.Count > 150) {
				return false;
			}
			return true;
		}

		private IEnumerator PumpLogMessage() {
			while (true) {
				yield return new WaitForSeconds(3);
				if (_logMessages.Count == 0) {
					continue;
				}
				// Messages are removed from the queue before sending, so a failed send loses that
				// batch.
				var linesToSend = Math.Min(_logMessages.Count, 15);
				var datagram = _logMessages.GetRange(0, linesToSend);
				_logMessages.RemoveRange(0, linesToSend);
				try {
					var request = new HTTPRequest(new Uri(Request.BASE_URL, "request/reporting.rq.php"), HTTPMethods.Post);
					request.AddField("platform", App.instance.deviceIdentifier.GetPlatformName());
					request.AddField("version", App.APP_VERSION);
					request.AddField("token", App.instance.deviceIdentifier.GetToken());
					using (var sw = new StringWriter())
					using (var writer = new JsonTextWriter(sw)) {
						writer.WriteStartArray();
						foreach (var m in datagram) {
							m.AddTo(writer);
						}
						writer.WriteEndArray();
						request.AddField("logs", sw.ToString());
					}
					request.Send();
				} catch (Exception e) {
					// The "[PLM]" prefix keeps this failure out of the queue at info level, and at
					// warn or error plain Log is dropped anyway.
					Debug.Log("[PLM] failed w/ " + e.Message);
				}
			}
		}
	}
}
