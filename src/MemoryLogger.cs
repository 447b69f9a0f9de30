/*
 * Keeps a bounded in-memory log of trace messages, each stamped with the local time and its level.
 * Write formats the text outside the lock, then enqueues it under messagesLock and drops the
 * oldest entry once 1000 are held. ToString reads the queue under the same lock and joins the
 * entries with line breaks.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

/// <summary>
/// Keeps the most recent trace messages in memory.
/// </summary>
sealed class MemoryLogger:ITraceWriter
{
	private const int MaximumMessages=1000;
	private readonly Queue<string> messages;
	private readonly object messagesLock;
	private TraceLevel traceLevel;
	public MemoryLogger()
	{
		SetMinimumLevel(TraceLevel.Verbose);
		messages=new Queue<String>();
		messagesLock=new object();
	}
	public TraceLevel GetTraceLevel()
	{
		return traceLevel;
	}
	public void SetMinimumLevel(TraceLevel level)
	{
		traceLevel=level;
	}
	public void Trace(TraceLevel level,String message,Exception? exception) => Write(level,message,exception);
	public void Write(TraceLevel level,String message,Exception? exception)
	{
		string enqueued;
		StringBuilder template=new StringBuilder();
		DateTime now=DateTime.Now;
		template.Append(now.ToString(StringResolver.GetString(-1079681961),CultureInfo.InvariantCulture));
		template.Append(' ');
		template.Append(level.ToString(StringResolver.GetString(-1079682035)));
		template.Append(' ');
		template.Append(message);
		enqueued=template.ToString();
		lock(messagesLock)
		{
			// Only one entry is removed per write, which is enough because each write adds exactly
			// one, so the count never exceeds MaximumMessages.
			if(messages.Count>=MaximumMessages)
			{
				messages.Dequeue();
			}
			messages.Enqueue(enqueued);
		}
	}
	/// <summary>Returns the messages queue</summary>
	/// <returns></returns>
	public IEnumerable<String> GetMessages()=>messages;
	/// <summary>Returns all messages, one per line</summary>
	/// <returns></returns>
	public override string ToString()
	{
		StringBuilder target;
		string text;
		lock(messagesLock)
		{
			target=new StringBuilder();
			foreach(string message in messages)
			{
				// Line breaks go only between messages, so the text has no trailing newline and an
				// empty queue gives an empty string.
				if(target.Length>0)
				{
					target.AppendLine();
				}
				target.Append(message);
			}
			text=target.ToString();
		}
		return text;
	}
}
