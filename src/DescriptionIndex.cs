/*
 * Pipeline handler that attaches a dictionary under the Title key to each ErrorTarget lacking that
 * key. The dictionary describes the versions from DotNetVersionLocator.EnumerateInstallations,
 * grouped by stage. It is built once and reused; if building it fails, the error is logged and the
 * handler disables itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed class DescriptionIndex : IPipelineHandler
{
   internal static readonly string Title = StringResolver.GetString( -1079669479 );

   private readonly Lazy<Dictionary<string, string>> _descriptions;
   private volatile bool _enabled;
   private readonly Context2 _context;

   internal DescriptionIndex( Context2 context )
   {
      // ExecutionAndPublication runs BuildDescriptions on one thread only. A factory exception is
      // cached and rethrown on every later Value access.
      _descriptions = new Lazy<Dictionary<string, string>>( BuildDescriptions, LazyThreadSafetyMode.ExecutionAndPublication );
      _enabled = true;
      _context = context;
   }

   private static Dictionary<string, string> BuildDescriptions()
   {
      // Each key combines Title with one stage. Each value joins that stage's distinct display
      // names, each wrapped in the same string on both sides.
      return DotNetVersionLocator.EnumerateInstallations()
         .GroupBy( version => version.GetStage() )
         .ToDictionary(
            group => string.Format( StringResolver.GetString( -1079669497 ), Title, group.Key ),
            group => string.Join(
               StringResolver.GetString( -1079767004 ),
               group.Select( version => StringResolver.GetString( -1079764477 ) + VersionExtensions.GetDisplayName( version ) + StringResolver.GetString( -1079764477 ) )
                  .Distinct() ) );
   }

   public ErrorTarget Apply( ErrorTarget target )
   {
      if ( !_enabled )
      {
         LoggerExtensions.WriteVerbose( _context, StringResolver.GetString( -1079669468 ) );
      }
      else if ( !target.Properties.ContainsKey( Title ) )
      {
         try
         {
            // Every target receives this same dictionary instance, not a copy.
            target.Properties[ Title ] = _descriptions.Value;
         }
         catch ( Exception exception )
         {
            LoggerExtensions.WriteError( _context, StringResolver.GetString( -1079669524 ), exception );
            _enabled = false;
         }
      }

      return target;
   }
}
