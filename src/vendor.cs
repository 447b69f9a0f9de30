using System;
using System.Collections.Generic;

/// <summary>
/// All methods reject a null array before doing anything else. Every method except ReverseInPlace
/// returns a new array and leaves the input unchanged.
/// </summary>
internal static class ArrayCopyExtensions {
    /// <summary>
    /// Returns a new array containing the elements of the specified array.
    /// </summary>
    /// <param name="values">The array to copy.</param>
    /// <returns>
    /// A new array containing the elements of the specified array.
    /// </returns>
    /// <exception cref="ArgumentNullException"> If <paramref name="values"/> is <c>null</c>.
    /// </exception>
    public static byte[] CopyArray(this byte[] values) {
        if (values == null) {
            throw new ArgumentNullException(StringResolver.GetString(-1079633562), StringResolver.GetString(-1079764624));
        }

        var result = new byte[values.Length];
        // BlockCopy counts bytes, not elements. The two counts are equal here only because both
        // arrays are byte[].
        Buffer.BlockCopy(values, 0, result, 0, values.Length);
        return result;
    }

    /// <summary>
    /// Returns a new array containing the specified segment of the array.
    /// </summary>
    public static byte[] CopySegment(this byte[] values, int offset, int length) {
        if (values == null) {
            throw new ArgumentNullException(StringResolver.GetString(-1079633541), StringResolver.GetString(-1079764624));
        }

        if (offset < 0) {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079633552), offset, StringResolver.GetString(-1079770495));
        }

        if (length < 0) {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(-1079633659), length, StringResolver.GetString(-1079633638));
        }

        // The offset must point at an existing element, even when length is 0. For a 4-byte array,
        // offset 4 with length 0 throws, and offset 1 with length 3 is the last allowed span.
        if (values.Length <= offset || values.Length < offset + length) {
            throw CodedException.CreateFormatted(offset, length);
        }

        var result = new byte[length];
        Buffer.BlockCopy(values, offset, result, 0, length);
        return result;
    }

    /// <summary>
    /// Returns a new array containing the elements of the specified array in reverse order.
    /// </summary>
    /// <typeparam name="T">The type of the elements of the array.</typeparam>
    /// <param name="values">The array to copy.</param>
    /// <returns>
    /// A new array containing the elements of the specified array in reverse order.
    /// </returns>
    /// <exception cref="ArgumentNullException"> If <paramref name="values"/> is <c>null</c>.
    /// </exception>
    public static T[] Reversed<T>(this T[] values) {
        if (values == null) {
            throw new ArgumentNullException(StringResolver.GetString(-1079633728), StringResolver.GetString(-1079764624));
        }

        var reversed = new T[values.Length];
        for (var i = 0; i < values.Length; i++) {
            // j mirrors i: for length 5, i = 0 reads index 4 and i = 4 reads index 0. An empty
            // array yields a new empty array.
            var j = values.Length - i - 1;
            reversed[i] = values[j];
        }

        return reversed;
    }

    /// <summary>
    /// Reverses the elements in an entire one-dimensional <see cref="Array"/>.
    /// </summary>
    /// <typeparam name="T">The type of the elements of the array.</typeparam>
    /// <param name="values">The array to reverse.</param>
    /// <returns>
    /// The reversed array.
    /// </returns>
    /// <exception cref="ArgumentNullException"> If <paramref name="values"/> is <c>null</c>.
    /// </exception>
    public static T[] ReverseInPlace<T>(this T[] values) {
        if (values == null) {
            throw new ArgumentNullException(StringResolver.GetString(-1079633707), StringResolver.GetString(-1079764624));
        }

        // Integer halving leaves the middle element of an odd length in place. For length 5, half
        // is 2: indices 0 and 4 swap, 1 and 3 swap, and index 2 stays.
        var half = values.Length/2;
        for (var i = 0; i < half; i++) {
            var j = values.Length - i - 1;
            var tmp = values[i];
            values[i] = values[j];
            values[j] = tmp;
        }

        // The same instance is returned, so any other holder of this array also sees it reversed.
        return values;
    }
}
/// <summary>
/// Each member only forwards its sequences to a factory. Nothing here checks their lengths, order
/// or emptiness, so those rules belong to the factory that is called.
/// </summary>
internal static class SeriesOperations {
    public static IScalarFunction AddSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        BarycentricInterpolator.FromSortedEnumerables(first, second);

    public static IScalarFunction ConcatSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        BarycentricInterpolator.FromSortedEnumerables(first, second);

    public static IScalarFunction SubtractSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesDifference.Create(first, second);

    public static IScalarFunction MultiplySeries(IEnumerable<double> first, IEnumerable<double> second) =>
        BarycentricInterpolator.FromEnumerables(first, second);

    public static IScalarFunction DivideSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesProduct.Create(first, second);

    public static IScalarFunction ModuloSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesQuotient.Create(first, second);

    public static IScalarFunction MinSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        LogTransformedFunction.CreateFromSequences(first, second);

    public static IScalarFunction MaxSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesBlend.CreateMax(first, second);

    public static IScalarFunction PowerSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesBlend.CreatePower(first, second);

    public static IScalarFunction ScaleSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesBlend.CreateScaled(first, second);

    public static IScalarFunction BlendSeries(IEnumerable<double> first, IEnumerable<double> second, IEnumerable<double> third) =>
        SeriesBlend.CreateBlend(first, second, third);

    public static IScalarFunction ZipSeries(IEnumerable<double> first, IEnumerable<double> second) =>
        SeriesZip.Create(first, second);
}
