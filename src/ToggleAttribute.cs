/*
 * Marker attribute, allowed once per class or interface, carrying an on/off flag that the
 * constructor sets and that can be changed later.
 */
using System;

[AttributeUsage( AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false )]
internal sealed class ToggleAttribute : MarkerAttribute
{
   private bool _enabled;

   public ToggleAttribute( bool enabled )
   {
      _enabled = enabled;
   }

   public bool Enabled
   {
      get
      {
         return _enabled;
      }
      set
      {
         _enabled = value;
      }
   }
}
