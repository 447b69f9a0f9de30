/*
 * Inlined shorthand helpers. The argumentless ConfigureAwait overloads always pass false, so code
 * after the await does not resume on the captured synchronization context. The span helpers return
 * their input, or the Span of a Memory, so callers can write one expression whether they hold a
 * span or a memory.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

internal static class TaskAndSpanExtensions
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ConfiguredTaskAwaitable<T> ConfigureAwait<T>(this Task<T> task)
        => task.ConfigureAwait(false);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ConfiguredTaskAwaitable ConfigureAwait(this Task task)
        => task.ConfigureAwait(false);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ReadOnlySpan<byte> AsReadOnlySpan(this ReadOnlySpan<byte> span)
        => span;

    /// <summary>
    /// Reads .Span on each call; a default ReadOnlyMemory gives an empty span.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ReadOnlySpan<byte> AsReadOnlySpanFromMemory(this ReadOnlyMemory<byte> memory)
        => memory.Span;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Span<byte> AsSpan(this Span<byte> span)
        => span;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static Span<byte> AsSpanFromMemory(this Memory<byte> memory)
        => memory.Span;
}
