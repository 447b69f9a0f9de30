/*
 * Reflection helpers that treat properties and fields alike, classify types, choose constructors
 * and build readable constructor signatures. Constructor lookups see public members only.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static class ReflectionExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Type GetMemberType(this MemberInfo member)
	{
		// Properties are tried before fields; any other member kind, such as a method, throws.
		PropertyInfo property = member as PropertyInfo;
		if (property != null)
		{
			return property.PropertyType;
		}
		FieldInfo field = member as FieldInfo;
		if (field != null)
		{
			return field.FieldType;
		}
		throw new InvalidOperationException(StringResolver.GetString(-1079765171));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static MemberExpression CreateMemberAccess(this MemberInfo member, Expression instance)
	{
		PropertyInfo property = member as PropertyInfo;
		if (property != null)
		{
			// A null instance gives a static member access, which Expression.Property and
			// Expression.Field accept for static members.
			return Expression.Property(instance, property);
		}
		FieldInfo field = member as FieldInfo;
		if (field != null)
		{
			return Expression.Field(instance, field);
		}
		throw new InvalidOperationException(StringResolver.GetString(-1079765171));
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsCompilerGeneratedType(this Type type)
	{
		if (type == null)
		{
			throw new ArgumentNullException(StringResolver.GetString(-1079765150));
		}
		// The attribute must be on the type itself, since inheritance is off. The type must also
		// be generic, contain the resolved name fragment, start with one of two resolved prefixes
		// and be non-public.
		if (!Attribute.IsDefined(type, typeof(CompilerGeneratedAttribute), false))
		{
			return false;
		}
		if (!type.IsGenericType)
		{
			return false;
		}
		if (type.Name.Contains(StringResolver.GetString(-1079765129)))
		{
			if (type.Name.StartsWith(StringResolver.GetString(-1079765245)) || type.Name.StartsWith(StringResolver.GetString(-1079765222)))
			{
				return (type.Attributes & TypeAttributes.Public) != TypeAttributes.Public;
			}
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool HasParameterlessConstructor(this Type type)
	{
		return type.GetConstructor(new Type[0]) != null;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool HasAnyConstructor(this Type type)
	{
		return type.GetConstructors().Length != 0;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static ConstructorInfo GetLargestConstructor(this Type type)
	{
		ConstructorInfo[] constructors = type.GetConstructors();
		// OrderByDescending is stable, so ties keep GetConstructors order; a type with no public
		// constructors makes First throw.
		return constructors.OrderByDescending(constructor => constructor.GetParameters().Length).First();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IsComplexValueType(this Type type)
	{
		if (!type.IsValueType)
		{
			return false;
		}
		if (type.IsPrimitive)
		{
			return false;
		}
		// Returns true only for a struct that is neither primitive nor enum: DateTime and decimal
		// give true, int and enums give false.
		return !type.IsEnum;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string GetSignature(this ConstructorInfo constructor)
	{
		ParameterInfo[] parameters = constructor.GetParameters();
		// Parameter signatures are joined between a resolved opener and closer; for an instance
		// constructor, Name is .ctor.
		return constructor.Name
			+ StringResolver.GetString(-1079766996)
			+ string.Join(StringResolver.GetString(-1079767004), parameters.Select(parameter => GetSignature(parameter)))
			+ StringResolver.GetString(-1079766981);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static string GetSignature(this ParameterInfo parameter)
	{
		// Type.Name is unqualified, so namespaces are dropped and generic types show a backtick
		// arity.
		return parameter.ParameterType.Name + StringResolver.GetString(-1079765232) + parameter.Name;
	}
}
