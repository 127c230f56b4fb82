// Stand-in for Unity's UnityEngine.Debug, UnityEngine.Application (log callback, OpenURL, persistentDataPath),
// UnityEngine.LogType and the engine's exception types: log lines go to standard error and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		/// <summary>
		/// Unity's LogType also has Assert = 1 between Error and Warning. This stub has no member
		/// for it, so the value 1 names nothing here.
		/// </summary>
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, Str(message), "");
		public static void LogWarning(object message) => Write(LogType.Warning, Str(message), "");
		public static void LogError(object message) => Write(LogType.Error, Str(message), new System.Diagnostics.StackTrace(1, true).ToString());
		public static void LogException(Exception exception)
		{
			if (exception == null) return;
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static string Str(object message) => message == null ? "Null" : message.ToString();

		static void Write(LogType type, string condition, string stackTrace)
		{
			string line = type == LogType.Log ? condition : "[" + type + "] " + condition;
			if (type == LogType.Exception && stackTrace.Length > 0) line += Environment.NewLine + stackTrace;
			Console.Error.WriteLine(line);
			Application.RaiseLog(condition, stackTrace, type);
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static string persistentDataPath => EngineHost.persistentDataPath;

		// there is no browser: the request is only logged
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = logMessageReceived;
			if (handlers == null) return;
			foreach (LogCallback h in handlers.GetInvocationList())
			{
				try { ((LogCallback)h)(condition, stackTrace, type); }
				catch (Exception e) { Console.Error.WriteLine("[Exception in log callback] " + e); }
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
