/*
 * Attribute, repeatable on constructors, methods and fields and not inherited, that identifies a
 * binding either by a string name or by a TagValue kind. It can also carry a target type, given
 * either as a Type or as type and assembly name strings. Each constructor sets only its own
 * arguments, so the other getters return null or the default TagValue.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage( AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field, AllowMultiple = true, Inherited = false )]
internal sealed class ValueBindingAttribute : Attribute
{
   readonly string _name;
   readonly TagValue _kind;
   readonly Type _targetType;
   readonly string _typeName;
   readonly string _assemblyName;
   /// <summary>
   /// This is the only field no constructor sets, so it stays null until assigned through Value.
   /// </summary>
   string _value;

   public ValueBindingAttribute( string name )
   {
      _name = name;
   }

   public ValueBindingAttribute( string name, Type targetType )
   {
      _name = name;
      _targetType = targetType;
   }

   public ValueBindingAttribute( string name, string typeName, string assemblyName )
   {
      _name = name;
      _typeName = typeName;
      _assemblyName = assemblyName;
   }

   public ValueBindingAttribute( TagValue kind, Type targetType )
   {
      _kind = kind;
      _targetType = targetType;
   }

   public ValueBindingAttribute( TagValue kind, string typeName, string assemblyName )
   {
      _kind = kind;
      _typeName = typeName;
      _assemblyName = assemblyName;
   }

   public string GetName()
   {
      return _name;
   }

   public TagValue GetKind()
   {
      return _kind;
   }

   public Type GetTargetType()
   {
      return _targetType;
   }

   public string GetTypeName()
   {
      return _typeName;
   }

   public string GetAssemblyName()
   {
      return _assemblyName;
   }

   public string Value
   {
      get
      {
         return _value;
      }
      set
      {
         _value = value;
      }
   }
}
