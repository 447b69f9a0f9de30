/*
 * Adapts a fixed bit size and three caller-supplied delegates into a HashAlgorithm. The base
 * class's ComputeHash and TransformBlock routines then drive them: each data block goes to the
 * core delegate, and the final delegate yields the digest.
 */
using System;
using System.Security.Cryptography;

internal sealed class DelegateHashAlgorithm : HashAlgorithm
{
    readonly Action _initialize;
    readonly Action<byte[], int, int> _hashCore;
    readonly Func<byte[]> _hashFinal;
    readonly int _hashSize;

    public DelegateHashAlgorithm(int hashSize, Action initialize, Action<byte[], int, int> hashCore, Func<byte[]> hashFinal)
    {
        _initialize = initialize;
        _hashCore = hashCore;
        _hashFinal = hashFinal;
        _hashSize = hashSize;
    }

    public override int HashSize => _hashSize;

    /// <summary>
    /// Hash invokes the final delegate again on each read rather than returning a stored result.
    /// </summary>
    public override byte[] Hash => _hashFinal();

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
        _hashCore(array, ibStart, cbSize);
    }

    protected override byte[] HashFinal()
    {
        return _hashFinal();
    }

    public override void Initialize()
    {
        _initialize();
    }
}
