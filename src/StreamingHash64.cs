/*
 * Static entry points hash a whole buffer at once by pinning it and running CalculateXXHash64 with
 * a seed, 0 by default. An instance instead keeps one HashState in _state, which the constructors
 * seed; Append calls feed bytes into it and Finish reads the result. Reset or ResetWithSeed starts
 * a new hash. AsHashAlgorithm exposes the streaming path as a HashAlgorithm bound to this
 * instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

// 64-bit xxHash, computed in one go or streamed through a HashState.
internal sealed partial class StreamingHash64 : HashBase {
    /// <summary>
    /// Multipliers and offsets used by every round; changing any one of them changes every hash
    /// value.
    /// </summary>
    private const ulong PRIME64_1 = 11400714785074694791UL;
    private const ulong PRIME64_2 = 14029467366897019727UL;
    private const ulong PRIME64_3 = 1609587929392839161UL;
    private const ulong PRIME64_4 = 9650029242287828579UL;
    private const ulong PRIME64_5 = 2870177450012600261UL;

    /// <summary>
    /// Running state of the instance's streaming hash.
    /// </summary>
    private HashState _state;

    public StreamingHash64() {
        this.Reset();
    }

    public StreamingHash64(ulong seed) {
        this.ResetWithSeed(seed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ulong RotL(ulong acc, int x) {
        // Rotate left; the callers here pass shift amounts between 1 and 31.
        return (acc << x) | (acc >> (64 - x));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ulong Round(ulong acc, ulong input) {
        // One lane step: add the input times PRIME64_2, rotate by 31, then multiply by PRIME64_1.
        return RotL(acc + input * PRIME64_2, 31) * PRIME64_1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static ulong MergeRound(ulong acc, ulong val) {
        // Folds one finished lane into the combined hash.
        return (acc ^ Round(0, val)) * PRIME64_1 + PRIME64_4;
    }

    private static unsafe ulong CalculateXXHash64(void* input, int length, ulong seed) {
        byte* p = (byte*)input;
        byte* end = p + length;
        ulong hash;

        // Inputs of 32 bytes or more run four lanes, each taking 8 bytes of every 32-byte stripe,
        // until fewer than 32 bytes remain; e.g. 70 bytes give two stripes, then one 4-byte step
        // and two single bytes.
        if (length >= 32) {
            byte* limit = end - 32;
            ulong v1 = seed + PRIME64_1 + PRIME64_2;
            ulong v2 = seed + PRIME64_2;
            ulong v3 = seed;
            ulong v4 = seed - PRIME64_1;
            do {
                v1 = Round(v1, HashBase.ReadUInt64(p));
                v2 = Round(v2, HashBase.ReadUInt64(p + 8));
                v3 = Round(v3, HashBase.ReadUInt64(p + 16));
                v4 = Round(v4, HashBase.ReadUInt64(p + 24));
                p += 32;
            } while (p <= limit);
            // The lanes are rotated by different amounts and summed, then each is merged in again.
            hash = RotL(v1, 1) + RotL(v2, 7) + RotL(v3, 12) + RotL(v4, 18);
            hash = MergeRound(hash, v1);
            hash = MergeRound(hash, v2);
            hash = MergeRound(hash, v3);
            hash = MergeRound(hash, v4);
        } else {
            // Short inputs skip the lanes and start from the seed plus PRIME64_5.
            hash = seed + PRIME64_5;
        }
        // Adds the byte count so inputs of different sizes enter the tail from different values.
        hash += (ulong)length;
        // The tail takes the remaining 8-byte words, then at most one 4-byte word, then single
        // bytes.
        for (; p + 8 <= end; p += 8) {
            hash ^= Round(0, HashBase.ReadUInt64(p));
            hash = RotL(hash, 27) * PRIME64_1 + PRIME64_4;
        }
        if (p + 4 <= end) {
            hash ^= HashBase.ReadUInt32(p) * PRIME64_1;
            hash = RotL(hash, 23) * PRIME64_2 + PRIME64_3;
            p += 4;
        }
        for (; p < end; p++) {
            hash ^= *p * PRIME64_5;
            hash = RotL(hash, 11) * PRIME64_1;
        }
        //Avalanche
        hash ^= hash >> 33;
        // Alternating shifts and multiplies spread each input bit across the whole result.
        hash *= PRIME64_2;
        hash ^= hash >> 29;
        hash *= PRIME64_3;
        hash ^= hash >> 32;
        return hash;
    }

    private static unsafe void Initialize(HashState* hash, ulong seed) {
        // Zeroes the whole struct, including Total, Buffer and BufferLength, before giving the
        // lanes the same start values CalculateXXHash64 uses.
        HashBase.ZeroMemory(hash, sizeof(HashState));
        hash->Accumulator1 = seed + PRIME64_1 + PRIME64_2;
        hash->Accumulator2 = seed + PRIME64_2;
        hash->Accumulator3 = seed;
        hash->Accumulator4 = seed - PRIME64_1;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe ulong ComputeHashPointer(void* input, int length) {
        return ComputeHashPointerWithSeed(input, length, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe ulong ComputeHashPointerWithSeed(void* input, int length, ulong seed) {
        return CalculateXXHash64(input, length, seed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe ulong ComputeHashSpan(ReadOnlySpan<byte> buffer) {
        // fixed pins the span's memory for the pointer call; an empty span passes length 0, so no
        // byte is read.
        fixed (byte* ptr = buffer) {
            return ComputeHashPointer(ptr, buffer.Length);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ulong ComputeHashArray(byte[] buffer, int start, int count) {
        // AsSpan throws ArgumentOutOfRangeException when start and count fall outside the array.
        return ComputeHashSpan(buffer.AsSpan(start, count));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Reset() {
        // Seed 0 matches the default of ComputeHashPointer.
        ResetState(ref _state, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ResetWithSeed(ulong seed) {
        ResetState(ref _state, seed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void Append(void* input, int length) {
        AppendState(ref _state, input, length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public unsafe void AppendPointer(byte* input, int length) {
        AppendState(ref _state, input, length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendSpan(ReadOnlySpan<byte> buffer) {
        AppendState(ref _state, buffer);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendArray(byte[] buffer, int start, int count) {
        AppendState(ref _state, buffer.AsSpan(start, count));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ulong Finish() {
        return FinalizeState(ref _state);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte[] GetHashBytes() {
        // BitConverter.GetBytes returns the 8 bytes in the machine's byte order.
        return BitConverter.GetBytes(this.Finish());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HashAlgorithm AsHashAlgorithm() {
        // 8 is the number of bytes GetHashBytes returns; the delegates are bound to this instance,
        // so the wrapper shares _state with it.
        return new DelegateHashAlgorithm(8, new Action(Reset), new Action<byte[], int, int>(AppendArray), new Func<byte[]>(GetHashBytes));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe void ResetState(ref HashState hash, ulong seed) {
        // fixed pins the ref so the pointer stays valid even when the state is a field of a
        // movable object, as _state is.
        fixed (HashState* ptr = &hash) {
            Initialize(ptr, seed);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe void AppendState(ref HashState hash, void* input, int length) {
        fixed (HashState* ptr = &hash) {
            AppendCore(ptr, input, length);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe ulong FinalizeState(ref HashState hash) {
        fixed (HashState* ptr = &hash) {
            return FinalizeCore(ptr);
        }
    }

    /// <summary>
    /// Buffer has room for one 32-byte stripe; Total, Buffer and BufferLength are all zero after
    /// Initialize.
    /// </summary>
    public unsafe struct HashState {
        public ulong Total;
        public ulong Accumulator1;
        public ulong Accumulator2;
        public ulong Accumulator3;
        public ulong Accumulator4;
        public fixed ulong Buffer[4];
        public uint BufferLength;
    }
}
