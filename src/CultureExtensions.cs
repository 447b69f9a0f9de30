/*
 * Resolves culture, number and text formatting from an IFormatProvider, falling back to the
 * current culture, and tokenizes and parses numbers kept in a LinkedList<string>. SplitTokens cuts
 * a node's text into separate nodes around delimiter strings. ReadDouble and ReadSingle then
 * consume those tokens and move the caller's node reference past each number they read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal static class CultureExtensions
{
   /// <summary>
   /// Gets the culture info for given formatProvider.
   /// </summary>
   internal static CultureInfo GetCulture( this IFormatProvider formatProvider )
   {
      // A provider that is itself a CultureInfo is used directly, and any other provider is asked
      // for one through GetFormat. A null provider or a null answer both give the current culture.
      return formatProvider != null
         ? formatProvider as CultureInfo ?? formatProvider.GetFormat( typeof( CultureInfo ) ) as CultureInfo ?? CultureInfo.CurrentCulture
         : CultureInfo.CurrentCulture;
   }

   internal static NumberFormatInfo GetNumberFormat( this IFormatProvider formatProvider )
   {
      // NumberFormatInfo.GetInstance already maps a null provider to the current culture's number
      // format.
      var info = NumberFormatInfo.GetInstance( formatProvider );
      return info;
   }

   internal static TextInfo GetTextInfo( this IFormatProvider formatProvider )
   {
      if ( formatProvider == null )
         return CultureInfo.CurrentCulture.TextInfo;

      // A TextInfo that the provider supplies itself takes precedence over the TextInfo of the
      // culture resolved by GetCulture.
      return formatProvider.GetFormat( typeof( TextInfo ) ) as TextInfo ?? GetCulture( formatProvider ).TextInfo;
   }

   /// <summary>
   /// Each occurrence of delimiters[splitIndex] and of every later delimiter becomes its own node.
   /// The trimmed text before it is inserted ahead, and this node keeps the trimmed rest. For
   /// delimiters {",", ";"} and node "a,b;c", the list becomes a , b ; c.
   /// </summary>
   internal static void SplitTokens( LinkedListNode<string> node, string[] delimiters, int splitIndex )
   {
      for ( var i = splitIndex; i < delimiters.Length; i++ )
      {
         var delimiter = delimiters[ i ];
         int firstIndex;
         while ( ( firstIndex = node.Value.IndexOf( delimiter, StringComparison.Ordinal ) ) >= 0 )
         {
            if ( firstIndex != 0 )
            {
               var val = node.Value.Substring( 0, firstIndex ).Trim();
               var prev = node.List.AddBefore( node, val );

               // try split left
               SplitTokens( prev, delimiters, i + 1 );
               node.Value = node.Value.Substring( firstIndex );
            } // else nothing to do, possible delimiters already aligned to left

            if ( delimiter.Length == node.Value.Length )
            {
               // current string only contains the delimiter, so we're done
               return;
            }

            var secondVal = node.Value.Substring( delimiter.Length ).Trim();
            node.List.AddBefore( node, delimiter );

            node.Value = secondVal;
         }
      }
   }

   internal static double ReadDouble( ref LinkedListNode<string> node, CultureInfo ci )
   {
      if ( node.Value.EndsWith( StringResolver.GetString( -1079723109 ), true, ci ) )
      {
         if ( node.Next == null || node.Next.Next == null )
            throw new FormatException();

         // When the token ends with the marker string, the next two tokens are joined onto it. The
         // later node is removed first, because removing node.Next first would shift a different
         // node into node.Next.Next. The merge stays in the list even if parsing then fails.
         node.Value = node.Value + node.Next.Value + node.Next.Next.Value;
         var list = node.List;
         list.Remove( node.Next.Next );
         list.Remove( node.Next );
      }

      if ( !double.TryParse( node.Value, NumberStyles.Any, ci, out var number ) )
         throw new FormatException();
      node = node.Next;
      return number;
   }

   internal static float ReadSingle( ref LinkedListNode<string> node, CultureInfo ci )
   {
      if ( node.Value.EndsWith( StringResolver.GetString( -1079723109 ), true, ci ) )
      {
         if ( node.Next == null || node.Next.Next == null )
            throw new FormatException();

         node.Value = node.Value + node.Next.Value + node.Next.Next.Value;
         var list = node.List;
         list.Remove( node.Next.Next );
         list.Remove( node.Next );
      }

      // NumberStyles.Any accepts signs, group separators, currency symbols, exponents and
      // parentheses. On failure the node is not advanced.
      if ( !float.TryParse( node.Value, NumberStyles.Any, ci, out var number ) )
         throw new FormatException();

      node = node.Next;
      return number;
   }
}
