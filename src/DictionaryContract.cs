/*
 * Describes how a dictionary type is built. The constructor takes the key and value types from
 * IDictionary<,>, IReadOnlyDictionary<,> or the non-generic form, passes a concrete type to sjv
 * and records read-only state. Creators are then resolved lazily: ParameterizedCreator turns the
 * constructor found for key/value pairs into a delegate, HasCreator reports whether any creation
 * path exists, and CreateWrapper builds pv<K,V> from an existing dictionary, caching its delegate
 * after the first call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

internal sealed class DictionaryContract : ProcessingOptions
{
	private Func<string, string> nameResolver;

	private readonly Type keyType;

	private readonly Type valueType;

	private PropertyMapping objectCreator;

	private readonly Type dictionaryInterface;

	private Type wrapperType;

	private VariadicCallback<object> wrapperCreator;

	private Func<object> creatorFunc;

	private readonly bool isReadOnlyType;

	private readonly ConstructorInfo parameterizedConstructor;

	private VariadicCallback<object> defaultCreator;

	private VariadicCallback<object> parameterizedCreator;

	private bool customFlag;

	public Func<string, string> NameResolver
	{
		set
		{
			nameResolver = value;
		}
		get
		{
			return nameResolver;
		}
	}

	internal VariadicCallback<object> ParameterizedCreator
	{
		get
		{
			// Built on first read and cached; it stays null when no parameterized constructor was
			// found and the constructor did not assign one directly.
			if (parameterizedCreator == null && parameterizedConstructor != null)
			{
				parameterizedCreator = im.gwh().__nca5aada263c636889b8285a6(parameterizedConstructor);
			}
			return parameterizedCreator;
		}
	}

	public VariadicCallback<object> DefaultCreator
	{
		get
		{
			return defaultCreator;
		}
		set
		{
			defaultCreator = value;
		}
	}

	public DictionaryContract(Type type)
		: base(type)
	{
		sjd = mr.Dictionary;
		Type keyArgument;
		Type valueArgument;
		// Key and value come from the generic arguments of the matched IDictionary<,>. When vub
		// holds, the concrete Dictionary<K,V> is handed to sjv.
		if (NullableTypes.vuc(sjb, typeof(IDictionary<, >), out dictionaryInterface))
		{
			keyArgument = dictionaryInterface.GetGenericArguments()[0];
			valueArgument = dictionaryInterface.GetGenericArguments()[1];
			if (NullableTypes.vub(sjb, typeof(IDictionary<, >)))
			{
				sjv(typeof(Dictionary<, >).MakeGenericType(keyArgument, valueArgument));
			}
			else if (TypeChecks.kif(sjb) && sjb.GetGenericTypeDefinition().FullName == StringResolver.GetString(-1079673016))
			{
				// Marked read-only when the generic definition's full name equals one resolved
				// string.
				isReadOnlyType = true;
			}
			sje = NullableTypes.vud(sjb, typeof(System.Collections.ObjectModel.ReadOnlyDictionary<, >));
		}
		else if (NullableTypes.vuc(sjb, typeof(IReadOnlyDictionary<, >), out dictionaryInterface))
		{
			keyArgument = dictionaryInterface.GetGenericArguments()[0];
			valueArgument = dictionaryInterface.GetGenericArguments()[1];
			if (NullableTypes.vub(sjb, typeof(IReadOnlyDictionary<, >)))
			{
				sjv(typeof(System.Collections.ObjectModel.ReadOnlyDictionary<, >).MakeGenericType(keyArgument, valueArgument));
			}
			sje = true;
		}
		else
		{
			// vug supplies key and value types, which may come back null. Only the non-generic
			// IDictionary interface itself gets Dictionary<object, object>.
			NullableTypes.vug(sjb, out keyArgument, out valueArgument);
			if (sjb == typeof(IDictionary))
			{
				sjv(typeof(Dictionary<object, object>));
			}
		}
		// Both types are needed to look up a constructor taking KeyValuePair<K,V> items or an
		// IDictionary<K,V>.
		if (keyArgument != null && valueArgument != null)
		{
			parameterizedConstructor = CollectionExtensions2.GetEnumerableConstructor(sju(), typeof(KeyValuePair<, >).MakeGenericType(keyArgument, valueArgument), typeof(IDictionary<, >).MakeGenericType(keyArgument, valueArgument));
			// When no creator exists and the type name equals one resolved string, rq supplies the
			// creator instead.
			if (!HasCreator() && sjb.Name == StringResolver.GetString(-1079673121))
			{
				rq.jgv(TypeChecks.kii(sjb));
				parameterizedCreator = rq.jga().jgz(keyArgument, valueArgument);
			}
		}
		// If the type from sju() does not implement non-generic IDictionary, it is read-only
		// regardless of the earlier checks.
		if (!typeof(IDictionary).IsAssignableFrom(sju()))
		{
			isReadOnlyType = true;
		}
		keyType = keyArgument;
		valueType = valueArgument;
		// A successful TryBindTwoParameters overrides all earlier choices: its type goes to sjv,
		// its ctor replaces parameterizedCreator, and sje becomes true.
		if (GetKeyType() != null && GetValueType() != null && TypeMappingResolver.TryBindTwoParameters(sjb, GetKeyType(), GetValueType(), out Type newType, out VariadicCallback<object> ctor))
		{
			sjv(newType);
			parameterizedCreator = ctor;
			sje = true;
		}
	}

	public Type GetKeyType()
	{
		return keyType;
	}

	public Type GetValueType()
	{
		return valueType;
	}

	internal PropertyMapping GetObjectCreator()
	{
		return objectCreator;
	}

	internal void SetObjectCreator(PropertyMapping ater)
	{
		objectCreator = ater;
	}

	internal bool IsReadOnlyType()
	{
		return isReadOnlyType;
	}

	public bool IsCustomFlagSet()
	{
		return customFlag;
	}

	public void SetCustomFlag(bool cond)
	{
		customFlag = cond;
	}

	internal bool HasCreator()
	{
		// The custom flag or an existing creator counts first. Otherwise a found constructor still
		// counts, because ParameterizedCreator can build a delegate from it on demand.
		if (!IsCustomFlagSet() && parameterizedCreator == null)
		{
			return parameterizedConstructor != null;
		}
		return true;
	}

	internal dbw CreateWrapper(object sourceDictionary)
	{
		// The pv<K,V> type and its constructor taking dictionaryInterface are resolved only on the
		// first call. Later calls reuse the cached delegate.
		if (wrapperCreator == null)
		{
			wrapperType = typeof(pv<, >).MakeGenericType(GetKeyType(), GetValueType());
			ConstructorInfo constructor = wrapperType.GetConstructor(new Type[1] { dictionaryInterface });
			wrapperCreator = im.gwh().__nca5aada263c636889b8285a6(constructor);
		}
		return (dbw)wrapperCreator(new object[1] { sourceDictionary });
	}
}
