/*
 * Sends log entries at fixed levels through extension methods on an ILogWriter and on a Context2.
 * The Context2 variants first ask the context for its writer and do nothing when it returns null.
 * The Write* helpers fix the level (Verbose, Information, Warning, Error or Critical) and forward
 * to LogAt. LogAt asks IsEnabled for that level and, only when it is enabled, packs the typed
 * message arguments into an object array and calls Write. Generic parameters for up to four values
 * defer boxing and array allocation until after that check, and no state is kept between calls.
 */
using System;
using System.ComponentModel;

/// <summary>
/// The attribute hides the class from editor completion lists, and because the class is internal,
/// its public methods are visible only where the class itself is.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal static class LoggerExtensions {
	/// <summary>
	/// Unlike the LogAt overloads, this skips the IsEnabled check and hands args, which may be
	/// null, straight to Write, so any filtering by level is left to the writer.
	/// </summary>
	internal static void Log(this Context2 context, LogLevel3 level, string message, Exception? e, object?[]? args) {
		// A null writer turns every Context2 overload in this class into a no-op, so callers never
		// need to check for one themselves.
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.Write(level, message, e, args);
	}

	public static void WriteVerbose<TArg>(this ILogWriter logger, string message, TArg t) {
		// Non-error overloads pass default, a null exception, so Verbose and Information entries
		// carry only the message and its arguments.
		logger.LogAt(LogLevel3.Verbose, default, message, t);
	}
	/// <summary>
	/// Each Context2 overload repeats the null-writer guard and then delegates to the matching
	/// ILogWriter LogAt, so the level check stays in LogAt.
	/// </summary>
	internal static void WriteVerbose<TArg>(this Context2 context, string message, TArg t) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Verbose, default, message, t);
	}
	public static void WriteVerbose<TArg, TArg2>(this ILogWriter logger, string message, TArg t, TArg2 t2) {
		logger.LogAt(LogLevel3.Verbose, default, message, t, t2);
	}
	internal static void WriteVerbose<TArg, TArg2>(this Context2 context, string message, TArg t, TArg2 t2) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Verbose, default, message, t, t2);
	}
	public static void WriteVerbose(this ILogWriter logger, string message) {
		logger.LogAt(LogLevel3.Verbose, default, message);
	}
	internal static void WriteVerbose(this Context2 context, string message) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		// With no arguments this reaches the LogAt overload that passes a shared empty array, so a
		// plain message allocates no argument array.
		writer.LogAt(LogLevel3.Verbose, default, message);
	}

	public static void WriteInformation(this ILogWriter logger, string message) {
		logger.LogAt(LogLevel3.Information, default, message);
	}
	internal static void WriteInformation(this Context2 context, string message) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Information, default, message);
	}
	public static void WriteInformation<TArg>(this ILogWriter logger, string message, TArg t) {
		logger.LogAt(LogLevel3.Information, default, message, t);
	}
	internal static void WriteInformation<TArg>(this Context2 context, string message, TArg t) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Information, default, message, t);
	}
	public static void WriteInformation<TArg, TArg2>(this ILogWriter logger, string message, TArg t, TArg2 t2) {
		logger.LogAt(LogLevel3.Information, default, message, t, t2);
	}
	internal static void WriteInformation<TArg, TArg2>(this Context2 context, string message, TArg t, TArg2 t2) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Information, default, message, t, t2);
	}
	public static void WriteInformation<TArg, TArg2, TArg3>(this ILogWriter logger, string message, TArg t, TArg2 t2, TArg3 t3) {
		logger.LogAt(LogLevel3.Information, default, message, t, t2, t3);
	}
	internal static void WriteInformation<TArg, TArg2, TArg3>(this Context2 context, string message, TArg t, TArg2 t2, TArg3 t3) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Information, default, message, t, t2, t3);
	}

	/// <summary>
	/// The exception is nullable here, so callers may log a warning without one; the
	/// argument-bearing WriteError overloads below declare it non-nullable instead.
	/// </summary>
	public static void WriteWarning(this ILogWriter logger, string message, Exception? e) {
		logger.LogAt(LogLevel3.Warning, e, message);
	}
	internal static void WriteWarning(this Context2 context, string message, Exception? e) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Warning, e, message);
	}
	/// <summary>
	/// This generic warning overload has no exception parameter; to attach one, use the overload
	/// that takes the message and the exception.
	/// </summary>
	public static void WriteWarning<TArg>(this ILogWriter logger, string message, TArg t) {
		logger.LogAt(LogLevel3.Warning, default, message, t);
	}
	internal static void WriteWarning<TArg>(this Context2 context, string message, TArg t) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Warning, default, message, t);
	}
	public static void WriteWarning<TArg, TArg2>(this ILogWriter logger, string message, TArg t, TArg2 t2) {
		logger.LogAt(LogLevel3.Warning, default, message, t, t2);
	}
	internal static void WriteWarning<TArg, TArg2>(this Context2 context, string message, TArg t, TArg2 t2) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Warning, default, message, t, t2);
	}

	public static void WriteError(this ILogWriter logger, string message, Exception? e) {
		logger.LogAt(LogLevel3.Error, e, message);
	}
	internal static void WriteError(this Context2 context, string message, Exception? e) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Error, e, message);
	}
	/// <summary>
	/// Error overloads forward the caller's exception into LogAt, so it reaches Write alongside the
	/// message and argument array.
	/// </summary>
	public static void WriteError<TArg>(this ILogWriter logger, string message, Exception e, TArg t) {
		logger.LogAt(LogLevel3.Error, e, message, t);
	}
	internal static void WriteError<TArg>(this Context2 context, string message, Exception e, TArg t) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Error, e, message, t);
	}
	public static void WriteError<TArg, TArg2>(this ILogWriter logger, string message, Exception e, TArg t, TArg2 t2) {
		logger.LogAt(LogLevel3.Error, e, message, t, t2);
	}
	internal static void WriteError<TArg, TArg2>(this Context2 context, string message, Exception e, TArg t, TArg2 t2) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Error, e, message, t, t2);
	}
	public static void WriteError<TArg, TArg2, TArg3, TArg4>(this ILogWriter logger, string message, Exception e, TArg t, TArg2 t2, TArg3 t3, TArg4 t4) {
		logger.LogAt(LogLevel3.Error, e, message, t, t2, t3, t4);
	}
	internal static void WriteError<TArg, TArg2, TArg3, TArg4>(this Context2 context, string message, Exception e, TArg t, TArg2 t2, TArg3 t3, TArg4 t4) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Error, e, message, t, t2, t3, t4);
	}
	/// <summary>
	/// Unlike the neighbouring WriteError overloads, this one takes the exception before the
	/// message: WriteError(ex, msg, a, b, c), against WriteError(msg, ex, a, b) for two values, so
	/// positional calls must follow each overload's own order.
	/// </summary>
	public static void WriteError<TArg, TArg2, TArg3>(this ILogWriter logger, Exception e, string message, TArg t, TArg2 t2, TArg3 t3) {
		logger.LogAt(LogLevel3.Error, e, message, t, t2, t3);
	}
	internal static void WriteError<TArg, TArg2, TArg3>(this Context2 context, Exception e, string message, TArg t, TArg2 t2, TArg3 t3) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Error, e, message, t, t2, t3);
	}

	public static void WriteCritical(this ILogWriter logger, string message, Exception? e) {
		logger.LogAt(LogLevel3.Critical, e, message);
	}
	/// <summary>
	/// Critical is logged through the same single-message path as Warning and the argument-free
	/// Error, with no argument array.
	/// </summary>
	internal static void WriteCritical(this Context2 context, string message, Exception? e) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;

		writer.LogAt(LogLevel3.Critical, e, message);
	}

	internal static void LogAt(this ILogWriter logger, LogLevel3 by, Exception? e, string message) {
		// IsEnabled is checked before Write, and Array.Empty<object>() returns a cached empty
		// array, so an enabled argument-free entry still allocates nothing here.
		if (logger.IsEnabled(by))
			logger.Write(by, message, e, Array.Empty<object>());
	}
	/// <summary>
	/// This Context2 version calls writer.Write directly rather than going through the ILogWriter
	/// LogAt, repeating the same enabled check.
	/// </summary>
	internal static void LogAt(this Context2 context, LogLevel3 by, Exception? e, string message) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;
		if (writer.IsEnabled(by))
			writer.Write(by, message, e, Array.Empty<object>());
	}

	internal static void LogAt<TArg>(this ILogWriter logger, LogLevel3 by, Exception? e, string message, TArg t) {
		// The array is built only after IsEnabled returns true, so a value-type TArg is boxed only
		// for entries that pass the check. For example, WriteVerbose("x", 42) with Verbose
		// disabled creates no array and no boxed int here.
		if (logger.IsEnabled(by))
			logger.Write(by, message, e, new object?[] { t });
	}
	internal static void LogAt<TArg>(this Context2 context, LogLevel3 by, Exception? e, string message, TArg t) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;
		if (writer.IsEnabled(by))
			writer.Write(by, message, e, new object?[] { t });
	}

	internal static void LogAt<TArg, TArg2>(this ILogWriter logger, LogLevel3 by, Exception? e, string message, TArg t, TArg2 t2) {
		// Arguments keep their call order in the array: t is at index 0 and t2 at index 1, which
		// is the order Write receives them in.
		if (logger.IsEnabled(by))
			logger.Write(by, message, e, new object?[] { t, t2 });
	}
	internal static void LogAt<TArg, TArg2>(this Context2 context, LogLevel3 by, Exception? e, string message, TArg t, TArg2 t2) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;
		if (writer.IsEnabled(by))
			writer.Write(by, message, e, new object?[] { t, t2 });
	}
	internal static void LogAt<TArg, TArg2, TArg3>(this ILogWriter logger, LogLevel3 by, Exception? e, string message, TArg t, TArg2 t2, TArg3 t3) {
		// Same pattern with three values; each is stored as object?, so a null reference argument
		// passes through as a null element.
		if (logger.IsEnabled(by))
			logger.Write(by, message, e, new object?[] { t, t2, t3 });
	}
	internal static void LogAt<TArg, TArg2, TArg3>(this Context2 context, LogLevel3 by, Exception? e, string message, TArg t, TArg2 t2, TArg3 t3) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;
		if (writer.IsEnabled(by))
			writer.Write(by, message, e, new object?[] { t, t2, t3 });
	}
	internal static void LogAt<TArg, TArg2, TArg3, TArg4>(this ILogWriter logger, LogLevel3 by, Exception? e, string message, TArg t, TArg2 t2, TArg3 t3, TArg4 t4) {
		// Four values is the largest count any overload here accepts; more need Log with an array
		// built by the caller.
		if (logger.IsEnabled(by))
			logger.Write(by, message, e, new object?[] { t, t2, t3, t4 });
	}
	internal static void LogAt<TArg, TArg2, TArg3, TArg4>(this Context2 context, LogLevel3 by, Exception? e, string message, TArg t, TArg2 t2, TArg3 t3, TArg4 t4) {
		ILogWriter? writer = context.GetLogWriter();
		if (writer == null)
			return;
		// As with the other Context2 variants, the null-writer return comes before IsEnabled, so a
		// missing writer is never asked about levels.
		if (writer.IsEnabled(by))
			writer.Write(by, message, e, new object?[] { t, t2, t3, t4 });
	}
}
