/*
 * Maps integer ids to strings held in an embedded manifest resource and caches the results in a
 * concurrent dictionary. The static constructor inspects the calling stack frame and sets _flags
 * and _seed. The first cache miss in Resolve opens the resource, reads its header and derives _key
 * from _seed, a tick value and a mixing loop. Each lookup turns the id into a stream offset, reads
 * an entry key and a length word that carries flags, reverses a byte keystream, may XOR in the
 * public key token and may decompress before it builds the text. Reader state is guarded by
 * locking on _cache, and decoding runs on local copies outside that lock.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal static partial class StringResolver
{
    /// <summary>
    /// Bits set by the static constructor from the caller's declaring type; Resolve tests them to
    /// decide whether _state is overwritten.
    /// </summary>
    private static ResolverFlags _flags;

    /// <summary>
    /// Derived once when the reader opens; later lookups reuse it to locate entries and to unmask
    /// per-entry key bytes.
    /// </summary>
    private static int _key;

    private static ResourceReader _reader;

    /// <summary>
    /// Written by the static constructor, then read and zeroed when the key is derived, so it feeds
    /// only that first derivation.
    /// </summary>
    private static int _seed;

    /// <summary>
    /// Per-entry key length taken from the header when there is no shared key; -1 means each entry
    /// stores its own length.
    /// </summary>
    private static short _keyLength;

    /// <summary>
    /// Collects caller-dependent values while the reader opens; each lookup compares it with a
    /// fixed expected value, and that choice steers the token step, the one-byte decoding and the
    /// final check.
    /// </summary>
    private static int _state;

    private static byte[] _publicKeyToken;

    /// <summary>
    /// When it is set, this one key serves every entry in place of per-entry keys.
    /// </summary>
    private static byte[] _sharedKey;

    /// <summary>
    /// Holds resolved strings and is also the lock object for all reader state.
    /// </summary>
    private static ConcurrentDictionary<int, string> _cache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        int value;

        int mixA = -1242237564;

        int mixB = mixA ^ 673100323;

        _cache = new ConcurrentDictionary<int, string>();

        int skip = 2;

        StackFrame stackFrame;

        // The trace skips two frames and frame 0 of it is taken; if that is null, a full trace is
        // built and frame 1 is used, so index always names the examined frame within trace.
        StackTrace trace = new StackTrace(skip, fNeedFileInfo: false);

        skip -= 2;

        stackFrame = trace.GetFrame(skip);

        int index = skip;

        if (stackFrame == null)
        {
            trace = new StackTrace();

            index = 1;

            stackFrame = trace.GetFrame(index);
        }

        value = ~-~-(-~~-~(-258683907 + mixA - mixB)) ^ ~-~-(-~-~~-~(89149431 - mixA + mixB));

        MethodBase method = stackFrame?.GetMethod();

        if (stackFrame != null)
        {
            value ^= ~-(-~-~~-~-~(-983872035 ^ mixA ^ mixB));
        }

        Type type = method?.DeclaringType;

        // There are three outcomes: a RuntimeMethodHandle declaring type; no declaring type, where
        // IsTrustedCaller picks Cecil or External; or any other type, which gives Cecil. Each
        // outcome folds a different constant into value.
        if (type == typeof(RuntimeMethodHandle))
        {
            _flags = ResolverFlags.RuntimeMethodHandle | _flags;

            value ^= 1407139922 - mixA - mixB + skip;
        }
        else if (type == null)
        {
            if (IsTrustedCaller(trace, index))
            {
                _flags |= ResolverFlags.Cecil;

                value ^= -~~-~-~-~((-673075210 ^ mixA) + mixB) - skip;
            }
            else
            {
                value ^= -~-~~-(-~~(1407102070 - mixA - mixB));

                _flags |= ResolverFlags.External;
            }
        }
        else
        {
            _flags |= ResolverFlags.Cecil;

            value ^= -~-~-~~-~(mixA ^ -673116098 ^ mixB) - skip;
        }

        // _seed is still zero when the static constructor runs, so this stores value.
        _seed = value + _seed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        string result;

        // A cache hit returns without taking the lock.
        if (_cache.TryGetValue(id, out result))
        {
            return result;
        }

        // Passing true lets the result be cached unless the entry's no-cache flag is set.
        return Resolve(id, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string Resolve(int id, bool cache)
    {
        int mixA = 838219363;

        int mixB = 1486273025 ^ mixA;

        string text = null;

        bool redirected = false;

        while (true)
        {
            // This applies only after a redirect, when the target id may already be cached and
            // need not be read again.
            if (redirected && _cache.TryGetValue(id, out text))
            {
                return text;
            }

            int key;
            int length;
            int flags;
            int check;
            int expected;
            int state;
            byte[] data;
            byte[] entryKey;
            byte[] publicKeyToken;

            ConcurrentDictionary<int, string> syncRoot = _cache;

            bool lockTaken = false;

            try
            {
                // lockTaken together with the finally block releases the lock on return, continue
                // or exception.
                Monitor.Enter(syncRoot, ref lockTaken);

                // The reader is opened lazily; the header read and the key derivation happen once,
                // under the lock.
                if (_reader == null)
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();

                    _state = _state | -928105341 - mixA + mixB;

                    // The resource name is built two characters per integer, from its high and low
                    // 16 bits in alternating order, plus one final character.
                    StringBuilder builder = new StringBuilder();

                    int part = 392852995 + mixA ^ mixB;

                    builder.Append((char)(part >> 16)).Append((char)part);

                    part = -1151343924 - mixA - mixB;

                    builder.Append((char)part).Append((char)(part >> 16));

                    part = mixA + -2068554435 + mixB;

                    builder.Append((char)part).Append((char)(part >> 16));

                    part = -1151737136 - mixA - mixB;

                    builder.Append((char)(part >> 16)).Append((char)part);

                    part = (-2024626741 ^ mixA) + mixB;

                    builder.Append((char)part).Append((char)(part >> 16));

                    part = -1151475001 - mixA - mixB;

                    builder.Append((char)(part >> 16)).Append((char)part);

                    part = mixA ^ 1486264839 ^ mixB;

                    builder.Append((char)part);

                    Stream stream = executingAssembly.GetManifestResourceStream(builder.ToString());

                    // A missing resource gives an empty string and leaves _reader null, so the
                    // next miss tries again.
                    if (stream == null) return string.Empty;

                    // This repeats the constructor's caller inspection but folds each outcome into
                    // _state.
                    int skip = 2;

                    StackTrace stackTrace = new StackTrace(skip, fNeedFileInfo: false);

                    _state ^= -1688806389 - mixA - mixB | skip;

                    skip -= 2;

                    StackFrame frame = stackTrace.GetFrame(skip);

                    int frameIndex = skip;

                    if (frame == null)
                    {
                        stackTrace = new StackTrace();

                        frameIndex = 1;

                        frame = stackTrace.GetFrame(frameIndex);
                    }

                    MethodBase method = frame?.GetMethod();

                    _state ^= skip + (mixA + 929715839 ^ mixB);

                    Type type = method?.DeclaringType;

                    if (frame == null)
                    {
                        _state ^= -929496396 - mixA + mixB;
                    }

                    bool flag = type == typeof(RuntimeMethodHandle);

                    _state ^= mixA + 929715871 - mixB;

                    if (!flag)
                    {
                        flag = type == null;

                        if (flag)
                        {
                            if (IsTrustedCaller(stackTrace, frameIndex))
                            {
                                flag = false;
                            }
                            else
                            {
                                _state ^= (mixA ^ -1487603118) + mixB;
                            }
                        }
                    }

                    // stackTrace is never null here, so bit 5 of _state flips exactly when flag is
                    // still true: the type is RuntimeMethodHandle, or it is absent and
                    // IsTrustedCaller returned false.
                    if (flag == (stackTrace != null))
                    {
                        _state ^= 32;
                    }

                    _state ^= -1688806357 - mixA - mixB | 1 + skip;

                    _reader = new ResourceReader(stream);

                    // The first header Int16, XORed with a constant, is the shared key length;
                    // zero means a second Int16 gives the per-entry key length instead.
                    short sharedKeyLength = (short)(_reader.ReadInt16() ^ (short)(-~~-~-~-~((mixA ^ -1486280940) + mixB)));

                    if (sharedKeyLength == 0)
                    {
                        _keyLength = (short)(_reader.ReadInt16() ^ (short)(-~~-~-~-~-~(-1688818153 - mixA - mixB)));
                    }
                    else
                    {
                        _sharedKey = _reader.ReadBytes(sharedKeyLength);
                    }

                    AssemblyName assemblyName = GetAssemblyName(executingAssembly);

                    _publicKeyToken = GetPublicKeyToken(assemblyName);

                    // _seed is cleared as it is consumed, so the constructor's contribution is
                    // used once.
                    key = _seed;

                    _seed = 0;

                    long ticks = TickSource.GetTicks();

                    // Only the low 32 bits of the tick value reach the key.
                    key ^= (int)(uint)ticks;

                    key ^= (-398168206 ^ mixA) + mixB;

                    key ^= mixA + 1348485403 - mixB;

                    int multiplier = 1396867433 ^ mixA ^ mixB ^ key;

                    int shift = 0;

                    int mix = (1688818152 + mixA + mixB) * multiplier % (mixA ^ 1496446956 ^ mixB);

                    SeedRange range = new SeedRange(1688812857 + mixA | mixB);

                    range.Seed = mix;

                    SequenceCursor<int> cursor = ((SequenceSource2<int>)range).GetEnumerator();

                    try
                    {
                        // Each item is folded into mix while shift grows by half of mix; the final
                        // mix is added into key.
                        while (cursor.MoveNext())
                        {
                            int item = cursor.GetCurrent();

                            mix ^= item - shift;

                            shift += mix >> 1;
                        }
                    }
                    finally
                    {
                        if (cursor != null)
                        {
                            cursor.Dispose();
                        }
                    }

                    key ^= -929000653 - mixA + mixB + -~-~~-~-~-~(mixA + 929715403 - mixB);

                    int mixed = mix;

                    key ^= ~-(-~~-~-~-~((mixA ^ 1067535842) + mixB));

                    key += mixed;

                    _state = _state & -1420377545 - mixA - mixB ^ (mixA + 929718403 ^ mixB);

                    _key = key;

                    // When none of the tested flag bits is set, _state is overwritten with a fixed
                    // value.
                    if (((int)_flags & ~-(-~~-~-~-~((mixA ^ -1486273047) + mixB))) == 0)
                    {
                        _state = -1688768897 - mixA - mixB;
                    }
                }
                else
                {
                    key = _key;
                }

                // For that one state value a fixed three-character string is returned in place of
                // any lookup.
                if (_state == (1486229947 ^ mixA ^ mixB))
                {
                    char[] chars = new char[3];

                    chars[0] = (char)(mixA + 929715799 - mixB);

                    chars[1] = '0';

                    chars[2] = (char)(-1688812899 - mixA ^ mixB);

                    return new string(chars);
                }

                // The stream offset is the id XORed with constants and with the key, so an id is
                // not itself an offset.
                int position = id ^ (1201796553 ^ mixA) - mixB ^ key;

                position ^= -1920356634 + mixA + mixB;

                _reader.GetStream().Position = position;

                if (_sharedKey != null)
                {
                    entryKey = _sharedKey;
                }
                else
                {
                    short keyLength;

                    if (_keyLength == -1)
                    {
                        // With a length of -1, each entry begins with its own Int16 length, masked
                        // with constants and the entry's position.
                        keyLength = (short)(_reader.ReadInt16() ^ -1688830238 - mixA - mixB ^ position);
                    }
                    else
                    {
                        keyLength = _keyLength;
                    }

                    if (keyLength == 0)
                    {
                        entryKey = null;
                    }
                    else
                    {
                        entryKey = _reader.ReadBytes(keyLength);

                        for (int i = 0; i != entryKey.Length; i++)
                        {
                            // Byte i is masked with byte i mod 4 of _key, counted from the lowest
                            // byte: for i = 5 the shift is 8, which selects the second-lowest
                            // byte.
                            entryKey[i] ^= (byte)(_key >> ((i & 3) << 3));
                        }
                    }
                }

                // Once unmasked, this word holds the data length in its low bits and flag bits
                // above them; one sentinel value marks a redirect.
                length = _reader.ReadInt32() ^ position ^ -~~-~-(-~~-~(-1422143958 + mixA ^ mixB)) ^ key;

                if (length == (-929715713 - mixA | mixB))
                {
                    byte[] redirect = _reader.ReadBytes(4);

                    id = mixA + -254294774 ^ mixB ^ key;

                    // The redirect bytes are arranged from low to high in the order 2, 0, 3, 1 and
                    // XORed with a negated key-derived value to give the target id; continue runs
                    // the finally block, which releases the lock.
                    id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;

                    redirected = true;

                    continue;
                }

                expected = (-1488860601 ^ mixA) + mixB;

                state = _state;

                flags = length;

                // check starts as state - 12, so it equals expected - 12 exactly when state equals
                // expected.
                check = state - 12;

                length &= 1198151166 + mixA - mixB;

                data = _reader.ReadBytes(length);

                publicKeyToken = _publicKeyToken;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(syncRoot);
                }
            }

            // The flags come from the length word's bits above the length mask; from here on only
            // locals are used, without the lock.
            bool isAscii = (flags & (-412531203 ^ mixA) + mixB) != 0;

            bool isCompressed = (flags & -1217767937 + mixA - mixB) != 0;

            bool noCache = (flags & (mixA ^ -2023143939) + mixB) != 0;

            byte[] buffer = data;

            // entryKey[1] is the salt, and entryKey[0] and entryKey[2] form the 16-bit base of the
            // generator.
            byte salt = entryKey[1];

            int dataLength = buffer.Length;

            // Addition binds tighter than ^, so this is (11 + length) ^ (7 + salt); with length 4
            // and salt 0 it gives 15 ^ 7 = 8.
            byte previous = (byte)(11 + dataLength ^ 7 + salt);

            uint generator = (entryKey[0] | (uint)entryKey[2] << 8) + ((uint)previous << 3);

            ushort pool = 0;

            for (int i = 0; i < dataLength; i++)
            {
                // The generator advances on even indexes, and its top 16 bits supply two noise
                // bytes: the low byte for the even index and the high byte for the next one.
                if ((i & 1) == 0)
                {
                    generator = generator * (uint)(mixA + 929929724 - mixB) + (uint)(mixA ^ 1487938754 ^ mixB);
                    pool = (ushort)(generator >> 16);
                }

                byte noise = (byte)pool;
                pool >>= 8;

                byte current = buffer[i];

                buffer[i] = (byte)(salt ^ current ^ 3 + previous ^ noise);

                // previous takes the encoded byte, so each output depends on the input byte before
                // it and decoding must start at the entry's first byte.
                previous = current;
            }

            data = buffer;

            // The token step runs when "token present" differs from "state mismatched": with a
            // matching state it runs only for an assembly that has a token.
            if (publicKeyToken != null != !(expected == state))
            {
                for (int i = 0; i < length; i++)
                {
                    byte tokenByte = publicKeyToken[7 & i];

                    // Token byte i mod 8 is rotated left by three bits; 0x81 becomes 0x0C.
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);

                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }

            byte[] plain;

            int plainLength;

            if (!isCompressed)
            {
                plain = data;

                plainLength = length;
            }
            else
            {
                // The first four bytes give the output length with the lowest byte at index 2,
                // then 3, 0 and 1; the bytes 00 00 10 00 give 16. Decompression starts at offset
                // 4.
                plainLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;

                plain = new byte[plainLength];

                Decompress(data, 4, plain);
            }

            // One character per byte is used only when the one-byte flag is set and the state
            // matched; otherwise the bytes are read as UTF-16 little-endian.
            if (isAscii && check == expected - 12)
            {
                char[] chars = new char[plainLength];

                for (int i = 0; i < plainLength; i++)
                {
                    chars[i] = (char)plain[i];
                }

                text = new string(chars);
            }
            else
            {
                text = Encoding.Unicode.GetString(plain, 0, plain.Length);
            }

            // The same shift-and-add is applied to check and to expected - 12; if the results
            // differ, the text is replaced by a number built from id, length and check and
            // formatted with a one-character format string.
            check += 929715838 + mixA - mixB + (3 & check) << 5;

            if (check != expected - 12 + ((1486273150 ^ mixA ^ mixB) + (expected - 12 & 3) << 5))
            {
                int number = id + length ^ 1689749427 + mixA + mixB ^ check & (-1688813614 - mixA ^ mixB);

                StringBuilder format = new StringBuilder();

                int formatChar = (mixA ^ -1486273131) + mixB;

                format.Append((char)(byte)formatChar);

                text = number.ToString(format.ToString());
            }

            if (!noCache & cache)
            {
                // The text is interned and cached under the current id, which after a redirect is
                // the target id.
                text = string.Intern(text);

                _cache[id] = text;

                // At a fixed cache count the reader is closed and the key material dropped under
                // the lock; with _reader null, the next miss reopens the resource.
                if (_cache.Count == -1688807343 - mixA - mixB)
                {
                    lock (_cache)
                    {
                        if (_reader != null)
                        {
                            _reader.Close();
                            _reader = null;
                            _sharedKey = null;
                            _publicKeyToken = null;
                        }
                    }
                }
            }

            return text;
        }
    }

    private static AssemblyName GetAssemblyName(Assembly assembly)
    {
        try
        {
            // GetName can throw; the fallback builds the name from FullName.
            return assembly.GetName();
        }
        catch
        {
            return new AssemblyName(assembly.FullName);
        }
    }

    private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
    {
        byte[] publicKeyToken = assemblyName.GetPublicKeyToken();

        // An empty token is turned into null, so assemblies without a token are all treated alike.
        if (publicKeyToken != null && publicKeyToken.Length == 0)
        {
            publicKeyToken = null;
        }

        return publicKeyToken;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller(StackTrace trace, int index)
    {
        // The frame just above index is checked first; it counts when its assembly has an 8-byte
        // token with particular first and last bytes.
        StackFrame stackFrame = trace.GetFrame(index + 1);

        index = index + 1;

        Assembly assembly = stackFrame?.GetMethod()?.DeclaringType?.Assembly;

        if (assembly != null)
        {
            AssemblyName name = GetAssemblyName(assembly);

            byte[] publicKeyToken = GetPublicKeyToken(name);

            if (publicKeyToken != null && publicKeyToken.Length == 8 && publicKeyToken[0] == 183 && publicKeyToken[7] == 137)
            {
                return true;
            }
        }

        // Otherwise the loop scans from index + 2 onward, and any frame declared in this assembly
        // counts.
        while ((stackFrame = trace.GetFrame(index = index + 1)) != null)
        {
            assembly = stackFrame.GetMethod()?.DeclaringType?.Assembly;

            if (assembly != null && assembly == typeof(StringResolver).Assembly)
            {
                return true;
            }
        }

        return false;
    }

    private static void Decompress(byte[] source, int offset, byte[] output)
    {
        int written = 0;
        int mask, from;
        int control = 0;
        // Each control byte gives eight flags, read from bit 0 upward; mask starts at 128, so the
        // first shift reaches 256 and loads the first control byte.
        mask = 128;
        int total = output.Length;

        while (written < total)
        {
            if ((mask <<= 1) == 256)
            {
                mask = 1;
                control = source[offset++];
            }

            if ((control & mask) != 0)
            {
                // A set flag means a two-byte back-reference: count is the top six bits plus 3 (3
                // to 66) and distance is the low ten bits (0 to 1023). For example, 0x08 0x05
                // gives count 5 and distance 5.
                int count = (source[offset] >> 2) + 3;
                int distance = ((source[offset] << 8) | source[offset + 1]) & 0x3FF;
                offset += 2;
                from = written - distance;

                if (from < 0)
                {
                    // A distance that reaches before the start ends decoding and leaves the rest
                    // of output zero.
                    return;
                }

                // The copy goes byte by byte, so the source may overlap the output: distance 1
                // with count 5 repeats the last byte five times.
                while ((count = count - 1) >= 0 && written < total)
                {
                    output[written++] = output[from++];
                }

                continue;
            }

            // A clear flag copies one literal byte.
            output[written++] = source[offset++];
        }
    }

    /// <summary>
    /// Reads little-endian integers and byte blocks from the stream, using a four-byte scratch
    /// buffer.
    /// </summary>
    private sealed class ResourceReader
    {
        private Stream _stream;

        private byte[] _buffer;

        public ResourceReader(Stream stream)
        {
            _stream = stream;
            _buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return _stream;
        }

        public short ReadInt16()
        {
            Fill(2);
            // Little-endian: the bytes 0x34 0x12 give 0x1234.
            return (short)(_buffer[0] | _buffer[1] << 8);
        }

        public int ReadInt32()
        {
            Fill(4);
            return _buffer[0] | _buffer[1] << 8 | _buffer[2] << 16 | _buffer[3] << 24;
        }

        private static void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// The loop exists because Read may return fewer bytes than asked; a zero-byte read throws
        /// EndOfStreamException.
        /// </summary>
        private void Fill(int count)
        {
            int offset = 0;
            int read = 0;

            if (count == 1)
            {
                read = _stream.ReadByte();

                if (read == -1)
                {
                    ThrowEndOfStream();
                }

                _buffer[0] = (byte)read;
                return;
            }

            do
            {
                read = _stream.Read(_buffer, offset, count - offset);

                if (read == 0)
                {
                    ThrowEndOfStream();
                }

                offset += read;
            }
            while (offset < count);
        }

        public void Close()
        {
            Stream stream = _stream;
            // _stream is nulled before closing, so a second Close call does nothing.
            _stream = null;

            if (stream != null)
            {
                stream.Close();
            }

            _buffer = null;
        }

        public byte[] ReadBytes(int count)
        {
            // A negative count throws; a stream that ends early gives a shorter array instead of
            // an exception.
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            byte[] result = new byte[count];
            int total = 0;

            do
            {
                // Each pass fills the rest of result, and count drops as bytes arrive.
                int read = _stream.Read(result, total, count);

                if (read == 0)
                {
                    break;
                }

                total += read;
                count -= read;
            }
            while (count > 0);

            if (total != result.Length)
            {
                byte[] trimmed = new byte[total];
                Buffer.BlockCopy(result, 0, trimmed, 0, total);
                result = trimmed;
            }

            return result;
        }
    }
}
