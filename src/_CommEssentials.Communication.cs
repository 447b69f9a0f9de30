using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

internal static class StringExtensions
{
    /// <summary>
    /// Determines whether this instance contains the specified string.
    /// </summary>
    /// <param name="str">The string to search in.</param>
    /// <param name="value">The string to seek.</param>
    /// <param name="comparisonType">The comparison type to use for the search.</param>
    /// <returns><c>true</c> if this instance contains the specified value; otherwise, <c>false</c>.</returns>
    public static bool ContainsWithComparison( this string str, string value, StringComparison comparisonType )
    {
        // A null str makes the lifted comparison false instead of throwing. A null value is still
        // passed on to IndexOf.
        return str?.IndexOf( value, comparisonType ) >= 0;
    }
}

internal static class ReturnExtensions
{
    /// <summary>
    /// Gets the geometric mean.
    /// </summary>
    /// <param name="this">The this.</param>
    /// <returns>System.Double.</returns>
    /// <exception cref="ArgumentNullException">values</exception>
    public static double GeometricMeanReturn( this IEnumerable<double> @this )
    {
        if( @this == null )
            throw new ArgumentNullException( StringResolver.GetString( -1079724641 ) );
        var count = 0;
        var product = 1.0;
        foreach( var value in @this )
        {
            ++count;
            // Each value is treated as a fractional return, for example 0.1 for +10%. Returns of
            // 0.1 and -0.1 give a product of 0.99, square root 0.99499, so the mean is about
            // -0.005.
            product *= ( 1 + value );
        }
        // An empty sequence yields NaN. A return below -1 makes the product negative, and Math.Pow
        // of a negative base with a fractional exponent also gives NaN.
        return count != 0 ? Math.Pow( product, 1.0 / count ) - 1 : double.NaN;
    }

    /// <summary>
    /// Aggregates the numbers in the sequence that are greater than or equal to zero.
    /// </summary>
    public static double AggregatePositive( this IEnumerable<double> @this )
    {
        if( @this == null )
            throw new ArgumentNullException( StringResolver.GetString( -1079724652 ) );
        // Zero counts as positive here, so zeros are not passed to AggregateNegative.
        return Aggregator.Aggregate( @this.Where( n => n >= 0 ) );
    }

    /// <summary>
    /// Aggregates the numbers in the sequence that are less than zero.
    /// </summary>
    public static double AggregateNegative( this IEnumerable<double> @this )
    {
        if( @this == null )
            throw new ArgumentNullException( StringResolver.GetString( -1079724631 ) );
        return Aggregator.Aggregate( @this.Where( n => n < 0 ) );
    }
}
