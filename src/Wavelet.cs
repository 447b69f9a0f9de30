/*
 * Holds a wavelet as four filter arrays plus a name and an order. A wavelet chosen by family or by
 * name goes through Init, which runs the family's setup and then BuildFilters. BuildFilters
 * derives the high-pass decomposition and both reconstruction filters from the low-pass
 * decomposition. The constructor taking four explicit filters skips BuildFilters and only checks
 * that their lengths match. The getters return the stored arrays themselves, so writing into a
 * returned array changes this wavelet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class Wavelet
{
   private string _name;
   private int _order;
   private float[] _lowDecomposition;
   private float[] _highDecomposition;
   private float[] _lowReconstruction;
   private float[] _highReconstruction;

   public Wavelet( WaveletFamily family, int order = 1 )
   {
      Init( family, order );
   }

   public Wavelet( string name )
   {
      int i;
      WaveletFamily family;
      int index;
      string prefix;
      int order = 1;

      // The lowercased name is compared first to the string selecting Haar. Any other name is
      // split at its first digit into a family prefix and an order: for "abc12" the prefix is
      // "abc" and the order 12, and a name without digits gets order 1. A non-numeric tail after
      // the first digit makes int.Parse throw, and an unknown prefix throws ArgumentException.
      name = name.ToLower();
      if ( name == StringResolver.GetString( -1079720076 ) )
         family = WaveletFamily.Haar;
      else
      {
         index = -1;
         for ( i = 0; i < name.Length; ++i )
         {
            if ( char.IsDigit( name[ i ] ) )
            {
               index = i;
               break;
            }
         }

         prefix = name;
         if ( index < 0 )
            order = 1;
         else
         {
            prefix = name.Substring( 0, index );
            order = int.Parse( name.Substring( index ) );
         }

         if ( prefix == StringResolver.GetString( -1079718340 ) )
            family = WaveletFamily.Daubechies;
         else if ( prefix == StringResolver.GetString( -1079718349 ) )
            family = WaveletFamily.Symlet;
         else if ( prefix == StringResolver.GetString( -1079718455 ) )
            family = WaveletFamily.Coiflet;
         else
            throw new ArgumentException( StringResolver.GetString( -1079718434 ) + name );
      }

      Init( family, order );
   }

   public Wavelet( IEnumerable<float> lowDecomposition, IEnumerable<float> highDecomposition, IEnumerable<float> lowReconstruction, IEnumerable<float> highReconstruction )
   {
      SetLowDecomposition( lowDecomposition.ToArray() );
      SetHighDecomposition( highDecomposition.ToArray() );
      SetLowReconstruction( lowReconstruction.ToArray() );
      SetHighReconstruction( highReconstruction.ToArray() );

      // Every filter must have the low-pass decomposition's length, and that length also becomes
      // the order.
      Guard.EqualLengths( LowDecomposition().Length, HighDecomposition().Length, StringResolver.GetString( -1079718404 ), StringResolver.GetString( -1079718502 ) );
      Guard.EqualLengths( LowDecomposition().Length, LowReconstruction().Length, StringResolver.GetString( -1079718404 ), StringResolver.GetString( -1079718472 ) );
      Guard.EqualLengths( LowDecomposition().Length, HighReconstruction().Length, StringResolver.GetString( -1079718404 ), StringResolver.GetString( -1079718571 ) );
      SetName( StringResolver.GetString( -1079718542 ) );
      SetOrder( LowDecomposition().Length );
   }

   public string Name() => _name;

   protected void SetName( string name ) => _name = name;

   public int Order() => _order;

   protected void SetOrder( int order ) => _order = order;

   public float[] LowDecomposition() => _lowDecomposition;

   protected void SetLowDecomposition( float[] values ) => _lowDecomposition = values;

   public float[] HighDecomposition() => _highDecomposition;

   protected void SetHighDecomposition( float[] values ) => _highDecomposition = values;

   public float[] LowReconstruction() => _lowReconstruction;

   protected void SetLowReconstruction( float[] values ) => _lowReconstruction = values;

   public float[] HighReconstruction() => _highReconstruction;

   protected void SetHighReconstruction( float[] values ) => _highReconstruction = values;

   private void Init( WaveletFamily family, int n )
   {
      switch ( family )
      {
         case WaveletFamily.Daubechies:
            UseDaubechies( n );
            break;
         case WaveletFamily.Symlet:
            UseSymlet( n );
            break;
         case WaveletFamily.Coiflet:
            UseCoiflet( n );
            break;
         default:
            // Haar also serves as the fallback for any other family value.
            UseHaar(); break;
      }

      BuildFilters();
   }

   /// <summary>
   /// The high-pass decomposition is the reversed low-pass filter with its even indices negated,
   /// and each reconstruction filter is its decomposition filter reversed. For Haar, low [0.7071,
   /// 0.7071] gives high decomposition [-0.7071, 0.7071], low reconstruction [0.7071, 0.7071] and
   /// high reconstruction [0.7071, -0.7071]. New arrays replace the three old ones, so arrays
   /// fetched earlier keep their values.
   /// </summary>
   public void BuildFilters()
   {
      SetHighDecomposition( LowDecomposition().Reverse().ToArray() );
      for ( var ii = 0; ii < HighDecomposition().Length; ii += 2 )
      {
         HighDecomposition()[ ii ] = -HighDecomposition()[ ii ];
      }

      SetLowReconstruction( LowDecomposition().Reverse().ToArray() );
      SetHighReconstruction( HighDecomposition().Reverse().ToArray() );
   }

   protected void UseHaar()
   {
      SetName( StringResolver.GetString( -1079720076 ) );
      SetOrder( 2 );
      // Both coefficients are 1/√2, so their squares sum to 1, and order 2 is the filter length.
      // Only the low-pass filter is set here; Init's call to BuildFilters supplies the rest.
      float w = ( float )Math.Sqrt( 2.0 );
      SetLowDecomposition( new float[] { 1f / w, 1f / w } );
   }
}
