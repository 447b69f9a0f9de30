/*
 * Holds one node of a JSON Schema tree as plain get/set pairs. Child nodes for items, properties,
 * pattern properties, additional items and properties, and extended schemas form the tree. The
 * static Parse and ParseSchema methods hand a reader to a builder object that produces the whole
 * tree. WriteTo does the reverse by passing the node to JsonSchemaGenerator. Both directions take
 * an ItemList, and the overloads without one create a fresh list per call, so nothing carries over
 * between calls. ToString runs WriteTo into an in-memory string.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Schema;

internal sealed class SchemaNode
{
    private string id;
    private string title;
    /// <summary>
    /// The nullable flags keep three states: null, true and false. Nothing in this class
    /// substitutes a default for null.
    /// </summary>
    private bool? required;
    private bool? readOnly;
    private bool? hidden;
    private bool? nullable;
    private string pattern;
    private JsonSchemaType? type;
    private string format;
    /// <summary>
    /// Numeric bounds are nullable too, so an absent bound is null rather than zero.
    /// </summary>
    private int? minimumLength;
    private int? maximumLength;
    private double? minimum;
    private double? maximum;
    private double? multipleOf;
    /// <summary>
    /// These are separate bool? flags; nothing here ties them to minimum or maximum or requires
    /// those to be set.
    /// </summary>
    private bool? exclusiveMinimum;
    private bool? exclusiveMaximum;
    private int? minimumItems;
    private int? maximumItems;
    private IList<SchemaNode> items;
    /// <summary>
    /// Unlike the nullable flags above, the plain bool fields from here on default to false, so an
    /// unset value cannot be told from an explicit false.
    /// </summary>
    private bool positionalItemsValidation;
    /// <summary>
    /// Child nodes are held by reference: the setters store the given instance, so edits to a node
    /// shared between parents show up in each.
    /// </summary>
    private SchemaNode additionalItems;
    private bool allowAdditionalItems;
    private bool allowAdditionalProperties;
    private IDictionary<string, SchemaNode> properties;
    private SchemaNode additionalProperties;
    private IDictionary<string, SchemaNode> patternProperties;
    private bool uniqueItems;
    private string defaultValue;
    private IList<Item2> enumValues;
    private JsonSchemaType? disallow;
    private Item2 notSchema;
    private IList<SchemaNode> extends;
    private string description;
    private string version;
    private readonly string location;
    private string namespaceName;
    private bool discriminator;

    public string GetId()
    {
        return id;
    }

    public void SetId(string value)
    {
        id = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public bool? GetRequired()
    {
        return required;
    }

    public void SetRequired(bool? value)
    {
        required = value;
    }

    public bool? GetReadOnly()
    {
        return readOnly;
    }

    public void SetReadOnly(bool? value)
    {
        readOnly = value;
    }

    public bool? GetHidden()
    {
        return hidden;
    }

    public void SetHidden(bool? value)
    {
        hidden = value;
    }

    public bool? GetNullable()
    {
        return nullable;
    }

    public void SetNullable(bool? value)
    {
        nullable = value;
    }

    public string GetPattern()
    {
        return pattern;
    }

    public void SetPattern(string value)
    {
        pattern = value;
    }

    /// <summary>
    /// The new modifier hides object.GetType. A call through a SchemaNode reference returns the
    /// schema type, while the same call through an object reference still returns the runtime
    /// System.Type.
    /// </summary>
    public new JsonSchemaType? GetType()
    {
        return type;
    }

    public void SetType(JsonSchemaType? value)
    {
        type = value;
    }

    public string GetFormat()
    {
        return format;
    }

    public void SetFormat(string value)
    {
        format = value;
    }

    public int? GetMinimumLength()
    {
        return minimumLength;
    }

    public void SetMinimumLength(int? value)
    {
        minimumLength = value;
    }

    public int? GetMaximumLength()
    {
        return maximumLength;
    }

    public void SetMaximumLength(int? value)
    {
        maximumLength = value;
    }

    public double? GetMinimum()
    {
        return minimum;
    }

    public void SetMinimum(double? value)
    {
        minimum = value;
    }

    public double? GetMaximum()
    {
        return maximum;
    }

    public void SetMaximum(double? value)
    {
        maximum = value;
    }

    public double? GetMultipleOf()
    {
        return multipleOf;
    }

    public void SetMultipleOf(double? value)
    {
        multipleOf = value;
    }

    public bool? GetExclusiveMinimum()
    {
        return exclusiveMinimum;
    }

    public void SetExclusiveMinimum(bool? value)
    {
        exclusiveMinimum = value;
    }

    public bool? GetExclusiveMaximum()
    {
        return exclusiveMaximum;
    }

    public void SetExclusiveMaximum(bool? value)
    {
        exclusiveMaximum = value;
    }

    public int? GetMinimumItems()
    {
        return minimumItems;
    }

    public void SetMinimumItems(int? value)
    {
        minimumItems = value;
    }

    public int? GetMaximumItems()
    {
        return maximumItems;
    }

    public void SetMaximumItems(int? value)
    {
        maximumItems = value;
    }

    public IList<SchemaNode> GetItems()
    {
        return items;
    }

    public void SetItems(IList<SchemaNode> value)
    {
        items = value;
    }

    public bool GetPositionalItemsValidation()
    {
        return positionalItemsValidation;
    }

    public void SetPositionalItemsValidation(bool value)
    {
        positionalItemsValidation = value;
    }

    public SchemaNode GetAdditionalItems()
    {
        return additionalItems;
    }

    public void SetAdditionalItems(SchemaNode value)
    {
        additionalItems = value;
    }

    public bool GetAllowAdditionalItems()
    {
        return allowAdditionalItems;
    }

    public void SetAllowAdditionalItems(bool value)
    {
        allowAdditionalItems = value;
    }

    public bool GetAllowAdditionalProperties()
    {
        return allowAdditionalProperties;
    }

    public void SetAllowAdditionalProperties(bool value)
    {
        allowAdditionalProperties = value;
    }

    public IDictionary<string, SchemaNode> GetProperties()
    {
        return properties;
    }

    public void SetProperties(IDictionary<string, SchemaNode> value)
    {
        properties = value;
    }

    public SchemaNode GetAdditionalProperties()
    {
        return additionalProperties;
    }

    public void SetAdditionalProperties(SchemaNode value)
    {
        additionalProperties = value;
    }

    public IDictionary<string, SchemaNode> GetPatternProperties()
    {
        return patternProperties;
    }

    public void SetPatternProperties(IDictionary<string, SchemaNode> value)
    {
        patternProperties = value;
    }

    public bool GetUniqueItems()
    {
        return uniqueItems;
    }

    public void SetUniqueItems(bool value)
    {
        uniqueItems = value;
    }

    public string GetDefault()
    {
        return defaultValue;
    }

    public void SetDefault(string value)
    {
        defaultValue = value;
    }

    public IList<Item2> GetEnum()
    {
        return enumValues;
    }

    public void SetEnum(IList<Item2> value)
    {
        enumValues = value;
    }

    public JsonSchemaType? GetDisallow()
    {
        return disallow;
    }

    public void SetDisallow(JsonSchemaType? value)
    {
        disallow = value;
    }

    public Item2 GetNot()
    {
        return notSchema;
    }

    public void SetNot(Item2 value)
    {
        notSchema = value;
    }

    public IList<SchemaNode> GetExtends()
    {
        return extends;
    }

    public void SetExtends(IList<SchemaNode> value)
    {
        extends = value;
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    internal string GetVersion()
    {
        return version;
    }

    internal void SetVersion(string value)
    {
        version = value;
    }

    internal string GetLocation()
    {
        return location;
    }

    internal string GetNamespace()
    {
        return namespaceName;
    }

    internal void SetNamespace(string value)
    {
        namespaceName = value;
    }

    internal bool GetDiscriminator()
    {
        return discriminator;
    }

    internal void SetDiscriminator(bool value)
    {
        discriminator = value;
    }

    public static SchemaNode Parse(JsonInput reader)
    {
        return Parse(reader, new ItemList());
    }

    public static SchemaNode Parse(JsonInput reader, ItemList itemList)
    {
        Guard2.kia(reader, "js");
        Guard2.kia(itemList, "jr");

        // The builder gets the item list at construction, then reads the whole schema from the
        // reader in one abtl call and returns the root node.
        clw jsonSchemaBuilder = new clw(itemList);
        return jsonSchemaBuilder.abtl(reader);
    }

    public static SchemaNode ParseSchema(string json)
    {
        return ParseSchema(json, new ItemList());
    }

    public static SchemaNode ParseSchema(string json, ItemList itemList)
    {
        SchemaNode jschema;
        Guard2.kia(json, "json");

        // The reader wraps the string and is disposed by the using block once Parse returns, so
        // parsing must finish within that call; the returned tree is kept after disposal.
        using (JsonInput reader = new bsj(new System.IO.StringReader(json)))
            jschema = Parse(reader, itemList);

        return jschema;
    }

    public void WriteTo(JsonOutput writer)
    {
        WriteTo(writer, new ItemList());
    }

    public void WriteTo(JsonOutput writer, ItemList itemList)
    {
        Guard2.kia(writer, "writer");
        Guard2.kia(itemList, "jr");

        // A new generator is built per call around the caller's writer. The writer itself is not
        // closed here, so the caller keeps ownership of it.
        JsonSchemaGenerator jsonSchemaWriter = new JsonSchemaGenerator(writer, itemList);
        jsonSchemaWriter.WriteSchema(this);
    }

    public override string ToString()
    {
        string json;

        // The StringWriter takes InvariantCulture as its format provider, so any culture-sensitive
        // formatting it does follows invariant rules rather than the machine's locale.
        System.IO.StringWriter stringWriter = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        zv writer = new zv(stringWriter);
        // Indented from cvh is passed to the writer before WriteTo runs, so it applies to the
        // whole output.
        writer.qcp(cvh.Indented);

        WriteTo(writer);
        // ToString on the StringWriter returns everything written so far, which is the full schema
        // text from WriteTo.
        json = stringWriter.ToString();

        return json;
    }
}
