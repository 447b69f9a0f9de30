/*
 * Changes, at runtime, the Browsable flag or the Description text that TypeDescriptor reports for
 * one named property of a type. It looks up the property's descriptor, takes the attribute
 * instance from it, and writes the new value into that attribute's non-public field through
 * reflection. Each generic overload only forwards typeof(T) to the Type overload.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal sealed class BrowsableOverrides
{
    public static void SetBrowsable<T>(string propertyName, bool browsable)
    {
        SetBrowsable(typeof(T), propertyName, browsable);
    }

    public static void SetBrowsable(Type type, string propertyName, bool browsable)
    {
        // Enum types are rejected before any lookup is made.
        if (type.IsEnum)
        {
            throw new Exception(StringResolver.GetString(-1079750630) + type.Name + StringResolver.GetString(-1079750615));
        }

        PropertyDescriptor descriptor = TypeDescriptor.GetProperties(type)[propertyName];
        // An unknown property name, including one that differs only by case, gives a null
        // descriptor and raises an exception.
        if (descriptor == null)
        {
            throw new Exception(string.Format(StringResolver.GetString(-1079750608), propertyName, type));
        }

        // The descriptor must carry a BrowsableAttribute for the reflection step to have an
        // instance to write into.
        var attribute = descriptor.Attributes[typeof(BrowsableAttribute)] as BrowsableAttribute;
        attribute.GetType()
            .GetField(StringResolver.GetString(-1079748616), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(attribute, browsable);
    }

    public static void SetDescription<T>(string propertyName, string description)
    {
        SetDescription(typeof(T), propertyName, description);
    }

    public static void SetDescription(Type type, string propertyName, string description)
    {
        if (type.IsEnum)
        {
            throw new Exception(StringResolver.GetString(-1079750630) + type.Name + StringResolver.GetString(-1079750615));
        }

        PropertyDescriptor descriptor = TypeDescriptor.GetProperties(type)[propertyName];
        if (descriptor == null)
        {
            throw new Exception(string.Format(StringResolver.GetString(-1079750608), propertyName, type));
        }

        // This follows the same steps as SetBrowsable, with the DescriptionAttribute and its text
        // field in place of the Browsable flag.
        var attribute = descriptor.Attributes[typeof(DescriptionAttribute)] as DescriptionAttribute;
        attribute.GetType()
            .GetField(StringResolver.GetString(-1079748728), BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(attribute, description);
    }
}
