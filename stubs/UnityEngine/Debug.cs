// Stand-ins for the engine's UnityEngine.Debug and Application.logMessageReceived: a log line goes to
// the listeners (the console player prints it), or to standard error when none listens.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void Log(string message, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(message, "", type);
			else Console.Error.WriteLine(message);
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
		public static void LogWarning(object message) => Application.Log(message?.ToString(), LogType.Warning);
		public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
		public static void LogException(Exception exception) => Application.Log($"{exception.GetType().Name}: {exception.Message}", LogType.Exception);
	}
}
