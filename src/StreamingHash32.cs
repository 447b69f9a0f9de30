/*
 * Computes 32-bit xxHash values over raw memory, spans or array slices, either in one call through
 * Compute or piece by piece through a HashState held by each instance. The instance path seeds the
 * state with Reset or ResetWithSeed, feeds it with Update and reads it with Digest, each going
 * through static helpers that pin the state first. CreateAlgorithm exposes the instance as a
 * HashAlgorithm.
 */
using System;using System.Runtime.CompilerServices;using System.Security.Cryptography;

/// <summary>
/// 32-bit xxHash, usable in one call or incrementally.
/// </summary>
internal sealed unsafe partial class StreamingHash32 : HashBase
{
    private const uint Prime1 = 2654435761u;
    private const uint Prime2 = 2246822519u;
    private const uint Prime3 = 3266489917u;
    private const uint Prime4 = 668265263u;
    private const uint Prime5 = 374761393u;

    public StreamingHash32()
    {
        Reset();
    }

    public StreamingHash32(uint seed)
    {
        ResetWithSeed(seed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static uint RotateLeft(uint value, int shift) => (value << shift) | (value >> (32 - shift));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static uint MixHashAndData(uint hash, uint data)
    {
        // One lane round: add the word times Prime2, rotate left 13, multiply by Prime1, all
        // wrapping modulo 2^32.
        return RotateLeft(hash + (data * Prime2), 13) * Prime1;
    }

    private static uint Compute(void* firstSrc, int length, uint seed)
    {
        byte* src = (byte*)firstSrc;
        byte* lastSrc = src + length;

        uint hash1, hash2, hash3, hash4;

        // Inputs of 16 bytes or more go through four lanes, each taking one 4-byte word of every
        // 16-byte stripe; for length 20 the loop runs once and 4 bytes remain for the tail.
        if (length >= 16)
        {
            byte* lastSrcMinusBlock = lastSrc - 16;

            hash1 = seed + Prime1 + Prime2;
            hash2 = seed + Prime2;
            hash3 = seed;
            hash4 = seed - Prime1;

            do
            {
                hash1 = MixHashAndData(hash1, ReadUInt32(src));
                hash2 = MixHashAndData(hash2, ReadUInt32(src + 4));
                hash3 = MixHashAndData(hash3, ReadUInt32(src + 8));
                hash4 = MixHashAndData(hash4, ReadUInt32(src + 12));

                src += 16;
            } while (src <= lastSrcMinusBlock);

            hash1 = RotateLeft(hash1, 1) + RotateLeft(hash2, 7) + RotateLeft(hash3, 12) + RotateLeft(hash4, 18);
        }
        else
        {
            // Short inputs skip the lanes; length 7 takes this path, then one 4-byte word and
            // three single bytes below.
            hash1 = seed + Prime5;
        }

        hash1 += (uint)length;

        // Consumes leftover whole words, at most three, before the while loop takes the final 0 to
        // 3 bytes one at a time.
        for (; src + 4 <= lastSrc; src += 4)
        {
            hash1 = RotateLeft(hash1 + (ReadUInt32(src) * Prime3), 17) * Prime4;
        }
        while (src < lastSrc)
        {
            hash1 = RotateLeft(hash1 + (*src * Prime5), 11) * Prime1;
            src++;
        }

        hash1 ^= hash1 >> 15;
        hash1 *= Prime2;
        hash1 ^= hash1 >> 13;
        hash1 *= Prime3;
        hash1 ^= hash1 >> 16;

        return hash1;
    }

    private static void InitializeState(HashState* state, uint seed)
    {
        // Zeroes the whole struct first, then gives the lanes the same start values Compute uses
        // for long inputs.
        ClearMemory(state, sizeof(HashState));
        state->Lane1 = seed + Prime1 + Prime2;
        state->Lane2 = seed + Prime2;
        state->Lane3 = seed;
        state->Lane4 = seed - Prime1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint HashPointer(void* source, int length) => HashPointerWithSeed(source, length, 0);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint HashPointerWithSeed(void* source, int length, uint seed)
    {
        return Compute(source, length, seed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint HashSpan(ReadOnlySpan<byte> source)
    {
        // For an empty span the pinned pointer may be null, but with length 0 Compute reads no
        // memory.
        fixed (byte* firstByte = &source.GetPinnableReference())
            return HashPointer(firstByte, source.Length);
    }

    /// <summary>
    /// AsSpan throws ArgumentOutOfRangeException when index and count fall outside the array,
    /// before any hashing.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint HashArray(byte[] source, int index, int count) => 
        HashSpan(source.AsSpan(index, count));

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset() => ResetState(ref _state, 0);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ResetWithSeed(uint seed) => ResetState(ref _state, seed);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update(void* chunk, int length) => UpdateState(ref _state, chunk, length);
    public void Update(byte* chunk, int length) => UpdateState(ref _state, (void*)chunk, length);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update(ReadOnlySpan<byte> data) => UpdateState(ref _state, data);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update(byte[] data, int index, int count) => UpdateState(ref _state, data.AsSpan(index, count));
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint Digest() => ComputeDigest(in _state);
    /// <summary>
    /// BitConverter orders the four bytes by the machine's endianness, so the same Digest gives
    /// different bytes on little- and big-endian hosts.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte[] GetHashBytes() => BitConverter.GetBytes(Digest());
    /// <summary>
    /// The wrapper is bound to this instance's Reset, Update and GetHashBytes, so it reads and
    /// changes the same state as direct calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HashAlgorithm CreateAlgorithm() => new DelegateHashAlgorithm(4, Reset, Update, GetHashBytes);

    /// <summary>
    /// Instance methods pass this field by reference; because it lives inside a heap object, the
    /// static helpers pin it with fixed before taking its address.
    /// </summary>
    private HashState _state;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void ResetState(ref HashState state, uint seed)
    {
        fixed (HashState* state_ptr = &state)
            InitializeState(state_ptr, seed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void UpdateState(ref HashState state, void* chunk, int length)
    {
        fixed (HashState* state_ptr = &state)
            UpdateCore(state_ptr, chunk, length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static uint ComputeDigest(in HashState state)
    {
        fixed (HashState* state_ptr = &state)
        {
            return DigestCore(state_ptr);
        }
    }

    public struct HashState
    {
        public uint Seed;
        public bool HasPending;
        public uint Lane1;
        public uint Lane2;
        public uint Lane3;
        public uint Lane4;
        public fixed uint Buffer[4];
        public uint TotalLength;
    }
}
