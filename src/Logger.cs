/*
 * Static log entry points over Unity's console. Warnings and errors are forwarded, and each
 * error's text is also kept in lastError.
 */
using System;
using UnityEngine;

public class Logger {

	public static string lastError = string.Empty;

	public static void Debug(string message) {
	}

	public static void Info(string message, string textColor = "cyan") {
	}

	public static void Warning(string message) {
		UnityEngine.Debug.LogWarning (message);
	}

	public static void Error(string message) {
		lastError = message;
		UnityEngine.Debug.LogError (message);
	}

	public static void Exception(Exception e) {
		Error(e.Message);
		UnityEngine.Debug.LogException(e);
		// Runs after Error, so lastError ends up as the message, the exception type and the stack
		// trace on separate lines.
		lastError += "\n" + e.GetType() + "\n" + e.StackTrace;
	}
}
