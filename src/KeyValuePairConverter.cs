/*
 * Serializes a KeyValuePair<,> struct as a JSON object with two properties and reads it back, also
 * accepting the Nullable<> wrapper of such a pair. For each closed pair type, a cached
 * ObjectActivator supplies the member types, the member getters and the two-argument constructor.
 * Write and Read both get the two member names from StringResolver, and Write passes them through
 * the contract resolver's naming rule when there is one. CanConvert decides which types reach the
 * other two methods.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed class KeyValuePairConverter : ValueConverter
{
    /// <summary>
    /// Keyed by the closed pair type, not the nullable wrapper. CreateActivator supplies the entry
    /// the first time a type is requested.
    /// </summary>
    private static readonly Memoizer<Type, ObjectActivator> ActivatorCache = new Memoizer<Type, ObjectActivator>(CreateActivator);

    private static ObjectActivator CreateActivator(Type type)
    {
        Type[] genericArguments = type.GetGenericArguments();
        Type keyType = genericArguments[0];
        Type valueType = genericArguments[1];
        // The two generic arguments form the constructor signature, so KeyValuePair<string, int>
        // selects the (string, int) constructor. The name array pairs those parameters with the
        // two member names in the same order that Read passes its values.
        return ObjectActivator.Create(type, type.GetConstructor(new Type[] { keyType, valueType }), new string[] { StringResolver.GetString(-1079690878), StringResolver.GetString(-1079769621) });
    }

    public override void Write(JsonOutput writer, object? value, JsonSerializerContext serializer)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        ObjectActivator activator = ActivatorCache.Get(value.GetType());
        // When the resolver is not a ContractInfo, property names are written exactly as
        // StringResolver returns them, with no naming rule applied.
        ContractInfo? resolver = serializer.GetContractResolver() as ContractInfo;

        writer.WriteStartObject();
        writer.WritePropertyName(resolver != null ? resolver.ResolvePropertyName(StringResolver.GetString(-1079690878)) : StringResolver.GetString(-1079690878));
        // Passes the declared member type rather than the runtime type of the value, so the
        // serializer treats each value as the pair declares it.
        serializer.Serialize(writer, activator.GetValue(value, StringResolver.GetString(-1079690878)), activator.GetMemberType(StringResolver.GetString(-1079690878)));
        writer.WritePropertyName(resolver != null ? resolver.ResolvePropertyName(StringResolver.GetString(-1079769621)) : StringResolver.GetString(-1079769621));
        serializer.Serialize(writer, activator.GetValue(value, StringResolver.GetString(-1079769621)), activator.GetMemberType(StringResolver.GetString(-1079769621)));
        writer.WriteEndObject();
    }

    public override object? Read(JsonInput reader, Type objectType, object? existingValue, JsonSerializerContext serializer)
    {
        // A null token is accepted only for Nullable<KeyValuePair<,>>. For the plain struct it
        // throws an exception that carries the reader's position.
        if (reader.GetTokenType() == JsonToken.Null)
        {
            if (!NullableTypes.IsNullableType(objectType))
            {
                throw LocatedException.Create(reader, StringResolver.GetString(-1079689314));
            }
            return null;
        }

        object? key = null;
        object? value = null;

        // Moves from the object's start token to its first property name, or to its end when the
        // object is empty.
        reader.ReadAndAssert();

        Type type = NullableTypes.IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType)! : objectType;
        ObjectActivator activator = ActivatorCache.Get(type);
        PropertyMapping keyContract = serializer.GetContractResolver().ResolveContract(activator.GetMemberType(StringResolver.GetString(-1079690878)));
        PropertyMapping valueContract = serializer.GetContractResolver().ResolveContract(activator.GetMemberType(StringResolver.GetString(-1079769621)));

        // Matches names ignoring case and skips unknown properties together with their whole
        // value. A member that never appears stays null, and a member that appears twice keeps the
        // last value read.
        while (reader.GetTokenType() == JsonToken.PropertyName)
        {
            string propertyName = reader.GetValue().ToString();
            if (string.Equals(propertyName, StringResolver.GetString(-1079690878), StringComparison.OrdinalIgnoreCase))
            {
                reader.ReadForType(keyContract, false);
                key = serializer.Deserialize(reader, keyContract.GetUnderlyingType());
            }
            else if (string.Equals(propertyName, StringResolver.GetString(-1079769621), StringComparison.OrdinalIgnoreCase))
            {
                reader.ReadForType(valueContract, false);
                value = serializer.Deserialize(reader, valueContract.GetUnderlyingType());
            }
            else
            {
                reader.Skip();
            }

            // Steps past the value just consumed onto the next property name, or onto the token
            // that ends the loop.
            reader.ReadAndAssert();
        }

        return activator.Creator.Invoke(new object?[] { key, value });
    }

    public override bool CanConvert(Type objectType)
    {
        Type type = NullableTypes.IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType)! : objectType;
        // The value-type check together with the generic definition admits only closed
        // KeyValuePair types, or their Nullable wrappers after unwrapping.
        return TypeChecks.IsValueType(type) && TypeChecks.IsGenericType(type) && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>);
    }
}
