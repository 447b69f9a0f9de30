/*
 * Turns an exception into a flat list of ErrorEntry records and attaches it to an ErrorTarget.
 * OnError logs the message, then BuildErrorChain walks the exception tree through InnerExceptions
 * and ExceptionInfo, numbering each node from one shared IdCounter. PopulateException then moves
 * Data entries with certain key prefixes out of each entry's details and into the record's
 * properties or settings. HelpLinkProperties removes the keys it consumes from exception.Data, so
 * reporting the same exception a second time sees a reduced Data set.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ExceptionRecorder : IErrorHandler
{
	private readonly Context2 f_context;

	private readonly Func<Timestamp> f_timestamp_provider;

	public ExceptionRecorder(Context2 context, Func<Timestamp> timestamp_provider)
	{
		f_context = context;
		f_timestamp_provider = timestamp_provider;
	}

	internal Func<Timestamp> GetTimestampProvider()
	{
		return f_timestamp_provider;
	}

	public void OnError(Exception exception, ErrorTarget record)
	{
		LoggerExtensions.WriteVerbose(f_context, StringResolver.GetString(-1079671690), exception.Message);

		var exceptions = BuildErrorChain(exception);

		PopulateException(record, exceptions);

		record.Exceptions = exceptions;
	}

	internal IReadOnlyList<ErrorEntry> BuildErrorChain(Exception exception)
	{
		// The walk yields the outermost exception first, so reversing puts the last one yielded
		// first: A wrapping B wrapping C yields A(0), B(1), C(2) and becomes C, B, A.
		var exceptions = InnerExceptions(exception).Reverse().ToList();

		// A lone entry has no relatives, so Number and Parent are cleared, and Details is dropped
		// entirely if nothing else remains in it.
		if (exceptions.Count == 1)
		{
			var exc_data = exceptions[0].Details;

			if (exc_data != null)
			{
				exc_data.Number = null;
				exc_data.Parent = null;

				if (exc_data.IsEmpty)
					exceptions[0].Details = null;
			}
		}

		return exceptions;
	}

	private IEnumerable<ErrorEntry> InnerExceptions(Exception outer)
	{
		return InnerExceptions(outer, new IdCounter(), null, null);
	}

	/// <summary>
	/// The counter is shared across recursive calls so that numbers stay unique over the whole
	/// tree, while parent_count and parent_number link each entry to the entry that led to it.
	/// </summary>
	private IEnumerable<ErrorEntry> InnerExceptions(Exception? outer, IdCounter count, int? parent_count, string? parent_number)
	{
		while (outer != null)
		{
			int local_count = count.NextId();

			yield return ExceptionInfo(outer, local_count, parent_count, parent_number);

			// Each child of an aggregate is walked recursively with an indexed path, and then the
			// loop stops. Following InnerException here would revisit the first child, because an
			// AggregateException's InnerException is its first inner exception.
			if (outer is AggregateException exception)
			{
				for (int index = 0; index < exception.InnerExceptions.Count; index++)
				{
					var item = exception.InnerExceptions[index];
					var child_number = string.Format(StringResolver.GetString(-1079671632), StringResolver.GetString(-1079671743), index);

					foreach (var sub_item in InnerExceptions(item, count, local_count, child_number))
					{
						yield return sub_item;
					}
				}

				yield break;
			}

			outer = outer.InnerException;

			// In a plain chain, the next inner exception becomes the child of the current one.
			parent_count = local_count;
			parent_number = StringResolver.GetString(-1079671701);
		}
	}

	private static void PopulateException(ErrorTarget record, IEnumerable<ErrorEntry> exceptions)
	{
		IDictionary<string, object>? dict = null;
		// The position of the entry in the list, counted even for entries without data, so it
		// matches the list index used in setting names.
		var count = 0;
		var to_be_removed = new List<string>();	// We can only remove it once not using the enumerator

		foreach (var item in exceptions)
		{
			dict = item.Details?.All;

			if (dict == null || dict.Count == 0)
			{
				count++;
				continue;
			}

			foreach (var key in dict)
			{
				var value = key.Value;

				var type = key.Key;
				// The Length checks keep Substring from producing an empty name. Only string
				// values qualify here, and the rest of the key after its 11-character prefix
				// becomes the property name.
				if (type.Length > 11 && value is string n && type.StartsWith(StringResolver.GetString(-1079671764), StringComparison.OrdinalIgnoreCase))
				{
					record.SetProperty(type.Substring(11), n);

					to_be_removed.Add(type);

					continue;
				}

				// Non-null values go into Settings under the key minus its 15-character prefix,
				// replacing any earlier value for that name.
				if (type.Length > 15 && !CoreExtensions.IsNull(value) && type.StartsWith(StringResolver.GetString(-1079671750), StringComparison.OrdinalIgnoreCase))
				{
					record.Settings[type.Substring(15)] = value;
					to_be_removed.Add(type);
				}
				else if (type.StartsWith(StringResolver.GetString(-1079669820), StringComparison.OrdinalIgnoreCase))
				{
					// Here the name is formatted from the entry index and the full key, so equal
					// keys on different entries don't collide.
					record.AddSetting(string.Format(StringResolver.GetString(-1079669802), count, type), value);

					to_be_removed.Add(type);
				}
			}

			foreach (var item_name in to_be_removed)
			{
				dict.Remove(item_name);
			}
			to_be_removed.Clear();

			count++;
		}
	}

	/// <summary>
	/// The aggregate's message is built with TrimInnerMessage instead of Message. The stack trace
	/// is formatted by a fresh object from the provider on each call.
	/// </summary>
	private ErrorEntry ExceptionInfo(Exception exception, int count, int? parent_count, string? parent_number)
	{
		var exc_info = new ErrorEntry {
			Type = exception.GetType().FullName,
			Assembly = exception.GetType().Assembly.FullName,
			Message = (exception is AggregateException aggregate_exception) ? CoreExtensions.TrimInnerMessage(aggregate_exception) : exception.Message,
			ThreadId = Environment.CurrentManagedThreadId,
		};

		var details = HelpLinkProperties(exception, count, parent_count, parent_number);
		if (!details.IsEmpty)
			exc_info.Details = details;

		exc_info.StackTrace = GetTimestampProvider()().FormatStackTrace(exception);

		return exc_info;
	}

	private static ErrorDetails HelpLinkProperties(Exception exception, int count, int? parent_count, string? parent_number)
	{
		var details = new ErrorDetails();

		if (exception.HelpLink != null)
			details.HelpLink = exception.HelpLink;

		// When the flag is present as a bool, it is taken and removed. Otherwise LocalRemote is
		// true only if the exception has a stack trace, meaning it was thrown, and null if not.
		var helplink_data = exception.Data[ErrorDetails.HasDescriptionKey];
		switch (helplink_data)
		{
		case bool b:
			details.LocalRemote = b;

			exception.Data.Remove(ErrorDetails.HasDescriptionKey);
			break;
		default:
			if (exception.StackTrace != null)
				details.LocalRemote = true;
			else
				details.LocalRemote = null;
			break;
		}

		var legacy_details = exception.Data[ErrorDetails.HelpCommentsKey] as string;
		if (legacy_details != null)
		{
			details.AddComment(legacy_details);

			exception.Data.Remove(ErrorDetails.HelpCommentsKey);
		}

		var oldest_info = exception.Data[ErrorDetails.OldestInfoKey] as string;
		if (oldest_info != null)
		{
			details.OldestInfo = oldest_info;

			exception.Data.Remove(ErrorDetails.OldestInfoKey);
		}

		// Runs after the known keys are removed, so only the remaining string-keyed entries are
		// copied. Keys of other types are ignored.
		var keys = exception.Data.Keys.OfType<string>();

		foreach (string key in keys)
		{
			details.All[key] = exception.Data[key]!;
		}

		details.Number = count;
		details.Parent = parent_count;
		details.Path = parent_number;

		details.IsAggregate = exception is AggregateException;

		// Only entries reached from a parent get this comment. The outermost exception always has
		// a null parent_number.
		if (parent_number != null)
			details.AddComment(StringResolver.GetString(-1079669764));

		return details;
	}

	/// <summary>
	/// Ids start at 0 and rise by one per call.
	/// </summary>
	private sealed class IdCounter
	{
		private int f_count;

		public int NextId()
		{
			return f_count++;
		}
	}
}
