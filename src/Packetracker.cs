/*
 * Serializes an in-memory schema tree to a JSON writer, picks a converter for a runtime type, and
 * blends two smoothing filters over a pair of values. WriteSchema is the entry point for schemas.
 * It registers each schema it visits in the shared item list and writes scalar keywords directly.
 * It routes every nested schema (additional properties and items, property maps, item lists,
 * extends) through ReferenceOrWriteSchema, which either emits a short reference by id or recurses
 * back into WriteSchema. ConverterFactory builds its three converters once and hands out those
 * same instances.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Schema;

internal sealed partial class JsonSchemaGenerator
{
    private readonly JsonOutput output;
    /// <summary>
    /// Shared list of schemas already registered. WriteSchema adds to it and ReferenceOrWriteSchema
    /// looks ids up in it, so its contents at each moment decide which nested schemas become
    /// references.
    /// </summary>
    private readonly ItemList items;

    public JsonSchemaGenerator(JsonOutput output, ItemList items)
    {
        // Only the writer is checked here; the item list is stored as given.
        Guard2.ArgumentNotNull(output, StringResolver.GetString(-1079691331));
        this.output = output;
        this.items = items;
    }

    /// <summary>
    /// Writes a nested schema either in full or as a one-property object holding just its id. The
    /// short form is used only when the schema has an id and looking up that id in the shared list
    /// finds an item, so a schema without an id is always written in full. WriteSchema registers
    /// each schema before writing its children, so the list can grow during a single traversal.
    /// </summary>
    private void ReferenceOrWriteSchema(SchemaNode schema)
    {
        if (schema.GetId() != null && items.FindItem(schema.GetId()) != null)
        {
            output.WriteStartObject();
            output.WritePropertyName(StringResolver.GetString(-1079693148));
            output.WriteValue(schema.GetId());
            output.WriteEndObject();
            return;
        }
        WriteSchema(schema);
    }

    public void WriteSchema(SchemaNode schema)
    {
        Guard2.ArgumentNotNull(schema, StringResolver.GetString(-1079676871));
        // Registration happens before any output, so nested calls made while this object is being
        // written already see this schema in the list. The Contains check keeps a schema from
        // being added twice when it is written again.
        if (!items.GetItems().Contains(schema))
        {
            items.GetItems().Add(schema);
        }
        output.WriteStartObject();
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675025), schema.GetId());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675034), schema.GetTitle());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675014), schema.GetDescription());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675166), schema.GetRequired());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675442), schema.GetReadOnly());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675333), schema.GetHidden());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079674213), schema.GetTransient());
        JsonSchemaType? type = schema.GetSchemaType();
        if (type.HasValue)
        {
            WriteType(StringResolver.GetString(-1079703060), output, schema.GetSchemaType().GetValueOrDefault());
        }
        // When additional properties are disallowed, the boolean itself is written. When they are
        // allowed, a schema is written only if one is attached, and nothing is written otherwise.
        // The additional-items block below follows the same pattern.
        if (!schema.GetAllowAdditionalProperties())
        {
            output.WritePropertyName(StringResolver.GetString(-1079675093));
            output.WriteValue(schema.GetAllowAdditionalProperties());
        }
        else if (schema.GetAdditionalProperties() != null)
        {
            output.WritePropertyName(StringResolver.GetString(-1079675093));
            ReferenceOrWriteSchema(schema.GetAdditionalProperties());
        }
        if (!schema.GetAllowAdditionalItems())
        {
            output.WritePropertyName(StringResolver.GetString(-1079675088));
            output.WriteValue(schema.GetAllowAdditionalItems());
        }
        else if (schema.GetAdditionalItems() != null)
        {
            output.WritePropertyName(StringResolver.GetString(-1079675088));
            ReferenceOrWriteSchema(schema.GetAdditionalItems());
        }
        WriteSchemaDictionaryIfNotNull(output, StringResolver.GetString(-1079675128), schema.GetProperties());
        WriteSchemaDictionaryIfNotNull(output, StringResolver.GetString(-1079675174), schema.GetPatternProperties());
        WriteItems(schema);
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675260), schema.GetMinimum());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675242), schema.GetMaximum());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675224), schema.GetExclusiveMinimum());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675215), schema.GetExclusiveMaximum());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675286), schema.GetMinimumLength());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675302), schema.GetMaximumLength());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675381), schema.GetMinimumItems());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675270), schema.GetMaximumItems());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675364), schema.GetDivisibleBy());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079675425), schema.GetFormat());
        WritePropertyIfNotNull(output, StringResolver.GetString(-1079691805), schema.GetPattern());
        // Enum values and the default are raw JSON items that write themselves, each given an
        // empty converter list.
        if (schema.GetEnum() != null)
        {
            output.WritePropertyName(StringResolver.GetString(-1079675438));
            output.WriteStartArray();
            foreach (Item2 value in schema.GetEnum())
            {
                value.WriteTo(output, new ValueConverter[0]);
            }
            output.WriteEndArray();
        }
        if (schema.GetDefault() != null)
        {
            output.WritePropertyName(StringResolver.GetString(-1079740240));
            schema.GetDefault().WriteTo(output, new ValueConverter[0]);
        }
        // The type local is reused for the disallow value, which goes through the same type writer
        // as the schema type.
        type = schema.GetDisallow();
        if (type.HasValue)
        {
            WriteType(StringResolver.GetString(-1079675350), output, schema.GetDisallow().GetValueOrDefault());
        }
        // A single extended schema is written as one object and two or more as an array. A null or
        // empty list writes nothing.
        if (schema.GetExtends() != null && schema.GetExtends().Count > 0)
        {
            output.WritePropertyName(StringResolver.GetString(-1079675417));
            if (schema.GetExtends().Count == 1)
            {
                ReferenceOrWriteSchema(schema.GetExtends()[0]);
            }
            else
            {
                output.WriteStartArray();
                foreach (SchemaNode extended in schema.GetExtends())
                {
                    ReferenceOrWriteSchema(extended);
                }
                output.WriteEndArray();
            }
        }
        output.WriteEndObject();
    }

    /// <summary>
    /// Each value goes through ReferenceOrWriteSchema under its key. A null map writes nothing,
    /// while an empty map writes an empty object.
    /// </summary>
    private void WriteSchemaDictionaryIfNotNull(JsonOutput writer, string propertyName, IDictionary<string, SchemaNode> properties)
    {
        if (properties != null)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteStartObject();
            foreach (KeyValuePair<string, SchemaNode> property in properties)
            {
                writer.WritePropertyName(property.Key);
                ReferenceOrWriteSchema(property.Value);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// Chooses the shape of the items property. With positional validation off, only the first item
    /// schema is written, or an empty object if the list is empty. With it on, every item schema
    /// goes into an array, which is empty when the list is null. With no list and positional
    /// validation off, the property is left out entirely.
    /// </summary>
    private void WriteItems(SchemaNode schema)
    {
        if (schema.GetItemSchemas() == null && !schema.GetPositionalItemsValidation())
        {
            return;
        }
        output.WritePropertyName(StringResolver.GetString(-1079675113));
        if (!schema.GetPositionalItemsValidation())
        {
            if (schema.GetItemSchemas() != null && schema.GetItemSchemas().Count > 0)
            {
                ReferenceOrWriteSchema(schema.GetItemSchemas()[0]);
                return;
            }
            output.WriteStartObject();
            output.WriteEndObject();
            return;
        }
        output.WriteStartArray();
        if (schema.GetItemSchemas() != null)
        {
            foreach (SchemaNode item in schema.GetItemSchemas())
            {
                ReferenceOrWriteSchema(item);
            }
        }
        output.WriteEndArray();
    }

    /// <summary>
    /// Null values are skipped, so nullable settings that were never set produce no property at
    /// all.
    /// </summary>
    private void WritePropertyIfNotNull(JsonOutput writer, string propertyName, object value)
    {
        if (value != null)
        {
            writer.WritePropertyName(propertyName);
            writer.WriteValue(value);
        }
    }
}

/// <summary>
/// Builds one converter of each kind for the given context and returns those same instances on
/// every call.
/// </summary>
internal sealed class ConverterFactory
{
    private readonly ConverterContext context;
    private readonly ObjectConverter objectConverter;
    private readonly PrimitiveConverter primitiveConverter;
    private readonly DefaultConverter defaultConverter;

    public ConverterFactory(ConverterContext context)
    {
        this.context = context;
        objectConverter = new ObjectConverter(context);
        primitiveConverter = new PrimitiveConverter(context);
        defaultConverter = new DefaultConverter(context);
    }

    /// <summary>
    /// Checked in order: only typeof(object) itself matches the first test, then primitive types
    /// such as int, double, bool or char. Everything else, including string and decimal, gets the
    /// default converter.
    /// </summary>
    public FactoryBase SelectConverter(Type type)
    {
        if (type == typeof(object))
        {
            return objectConverter;
        }
        if (type.GetTypeInfo().IsPrimitive)
        {
            return primitiveConverter;
        }
        return defaultConverter;
    }
}

internal sealed class BlendedFilter : ProcessorBase
{
    private readonly SmoothingFilter3 firstFilter;
    private readonly SmoothingFilter3 secondFilter;
    private float blendWeight;

    public BlendedFilter(int windowSize, float blendWeight, float firstRate, float secondRate, float firstFactor = 0.5f, float secondFactor = 0.5f, ActivationKind activation = ActivationKind.Default, float offset = 0f)
    {
        firstFilter = new SmoothingFilter3(windowSize, firstRate, firstFactor, activation, offset);
        secondFilter = new SmoothingFilter3(windowSize, secondRate, secondFactor, activation, offset);
        // Stored as given, with no range check.
        SetBlendWeight(blendWeight);
    }

    public float GetFirstValue()
    {
        return firstFilter.GetValue();
    }

    public void SetFirstValue(float value)
    {
        firstFilter.SetValue(value);
    }

    public float GetSecondValue()
    {
        return secondFilter.GetValue();
    }

    public void SetSecondValue(float value)
    {
        secondFilter.SetValue(value);
    }

    public float GetFirstRate()
    {
        return firstFilter.GetRate();
    }

    public void SetFirstRate(float value)
    {
        firstFilter.SetRate(value);
    }

    public float GetSecondRate()
    {
        return secondFilter.GetRate();
    }

    public void SetSecondRate(float value)
    {
        secondFilter.SetRate(value);
    }

    public float GetBlendWeight()
    {
        return blendWeight;
    }

    public void SetBlendWeight(float value)
    {
        blendWeight = value;
    }

    /// <summary>
    /// Each value passes through its own filter, and the two values never mix. The first filtered
    /// result is scaled by one minus the blend weight and the second by the weight. Each output is
    /// then its input combined with its scaled result using the base class's input and output
    /// weights. Example: with a weight of 0.25 and both filters returning 8, the scaled results are
    /// 6 and 2.
    /// </summary>
    public override void Update(ref float first, ref float second)
    {
        float firstFiltered = firstFilter.Update(first);
        float secondFiltered = secondFilter.Update(second);
        firstFiltered *= 1f - GetBlendWeight();
        secondFiltered *= GetBlendWeight();
        first = first * GetInputWeight() + firstFiltered * GetOutputWeight();
        second = second * GetInputWeight() + secondFiltered * GetOutputWeight();
    }

    /// <summary>
    /// Clears the state of both filters; the blend weight is kept.
    /// </summary>
    public override void Reset()
    {
        firstFilter.Reset();
        secondFilter.Reset();
    }
}
