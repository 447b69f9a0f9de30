/*
 * Abstract attribute base that holds mapping settings for a class or interface: a name plus
 * optional group, alias, value type, arguments and converter settings. The flag, scan-mode and
 * output-format settings sit in nullable fields, so code in the assembly can tell an unset value
 * from an explicit default. The public properties report the default when a value is unset.
 * Setting the converter type or its arguments clears the cached owner filter.
 */
#nullable enable

using System;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
internal abstract class MappingAttribute : global::System.Attribute
{
	private string name;

	private string? group;

	private string? alias;

	private Type? valueType;

	private object[]? arguments;

	/// <summary>
	/// Cached filter stored by SetOwner; it is reset to null whenever a converter setting changes.
	/// </summary>
	private StringFilterBase? owner;

	internal bool? isRequired;

	internal bool? isHidden;

	internal ScanMode? kind;

	internal OutputFormat2? mode;

	private Type? converterType;

	private object[]? converterArguments;
	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string? Group
	{
		get
		{
			return group;
		}
		set
		{
			group = value;
		}
	}

	public string? Alias
	{
		get
		{
			return alias;
		}
		set
		{
			alias = value;
		}
	}

	public Type? ValueType
	{
		get
		{
			return valueType;
		}
		set
		{
			valueType = value;
		}
	}

	public object[]? Arguments
	{
		get
		{
			return arguments;
		}
		set
		{
			arguments = value;
		}
	}

	public Type? ConverterType
	{
		get
		{
			return converterType;
		}
		set
		{
			converterType = value;
			SetOwner(null);
		}
	}

	public object[]? ConverterArguments
	{
		get
		{
			return converterArguments;
		}
		set
		{
			converterArguments = value;
			SetOwner(null);
		}
	}
	
	protected MappingAttribute(string name)
	{
		this.Name = name;
	}

	internal StringFilterBase? GetOwner()
	{
		return owner;
	}

	internal void SetOwner(StringFilterBase? value)
	{
		owner = value;
	}
	
	public bool IsRequired
	{
		get
		{
			return isRequired.GetValueOrDefault();
		}
		set
		{
			isRequired = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden.GetValueOrDefault();
		}
		set
		{
			isHidden = value;
		}
	}

	public ScanMode Kind
	{
		get
		{
			return kind.GetValueOrDefault();
		}
		set
		{
			kind = value;
		}
	}

	public OutputFormat2 Mode
	{
		get
		{
			return mode.GetValueOrDefault();
		}
		set
		{
			mode = value;
		}
	}
}
