#pragma warning disable CS1591
using System;
using System.Linq;

internal sealed class MergeableSettings : RecordBase, IValueSupplier<MergeableSettings>, IMergeable<MergeableSettings>, IValueReceiver
{
    private long? expiry;
    private short? priority;
    internal global::System.Collections.Generic.Dictionary<string, string> Annotations { get; private set; }
    public string Label { get; set; }
    public long? GetExpiry()
    {
        return this.expiry;
    }
    public void SetExpiry(long? value)
    {
        this.expiry = value;
    }
    public global::System.Collections.Generic.IDictionary<string, string> GetOrCreateAnnotations()
    {
        return this.Annotations ?? (this.Annotations = new global::System.Collections.Generic.Dictionary<string, string>());
    }
    public short? GetPriority()
    {
        return this.priority;
    }
    public void SetPriority(short? value)
    {
        this.priority = value;
    }
    internal void AddAnnotations(global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.IEnumerable<string>>> annotations)
    {
        foreach (var kvp in annotations)
        {
            this.GetOrCreateAnnotations().Add(kvp.Key, string.Join("-", kvp.Value));
        }
    }
    public MergeableSettings Get()
    {
        var result = new MergeableSettings();
        result.MergeFrom(this);
        return result;
    }
    public void MergeFrom(MergeableSettings other)
    {
        if (!this.GetExpiry().HasValue)
        {
            this.SetExpiry(other.GetExpiry());
        }
        if (this.Label == null)
        {
            this.Label = other.Label;
        }
        if (!this.GetPriority().HasValue)
        {
            this.SetPriority(other.GetPriority());
        }
        if (other.Annotations != null)
        {
            global::System.Collections.Generic.IDictionary<string, string> toDict = this.GetOrCreateAnnotations();
            CollectionExtensions.MergeInto(other.Annotations, toDict);
        }
    }
    public void MergeFrom(object other)
    {
        var vp = other as MergeableSettings;
        if (vp != null)
            this.MergeFrom(vp);
    }
    public void WriteJson(global::System.Text.Json.Utf8JsonWriter writer, ILogWriter logWriter)
    {
        writer.WriteStartObject();
        writer.WriteString("$s", "LoadSlammer.Edit");
        JsonHelpers.WriteNullable(writer, "tileType", this.GetExpiry());
        JsonHelpers.WriteString(writer, "imageSet", this.Label);
        JsonHelpers.WriteDictionary(writer, "wallParameters", this.Annotations);
        JsonHelpers.WriteNullable(writer, "randomTilesId", this.GetPriority());
        writer.WriteEndObject();
    }
}
internal static class SequenceStatistics
{
    public static double AutocorrelationAtLag<T>(global::System.Collections.Generic.IEnumerable<T> source, int lag, global::System.Func<T, double> selector)
    {
        if (lag < 0) throw new global::System.ArgumentOutOfRangeException(nameof(lag), "Can't be negative."); var count = source.Count(); if (lag >= count) throw new global::System.ArgumentOutOfRangeException(nameof(lag), "Can't be greater than the length of " + nameof(source) + "."); var projection = source.Select(selector); var buffer = projection as double[] ?? projection.ToArray(); var first = buffer.Take(count - lag); var second = buffer.Skip(lag); return SeriesStatistics.Correlation(first, second);
    }
    public static double EffectiveSampleSize<T>(global::System.Collections.Generic.IEnumerable<T> source, global::System.Func<T, double> selector)
    {
        var l = source.Count(); var r1 = AutocorrelationAtLag(source, 1, selector); var res = (1 - r1) / (1 + r1) * l; return res;
    }
}
internal readonly struct KeyedOffset
{
    public readonly string Key;
    public readonly int Offset;
    public KeyedOffset(string k, int i)
    {
        this.Key = k;
        this.Offset = i;
    }
}
internal sealed class AmsFeatureExtractor : FeatureExtractorBase
{
    private readonly global::System.Collections.Generic.List<string> featureNames;
    protected readonly float[][] FeaturegramFrames;
    protected readonly float[][] FilterBank;
    protected float[][] ModulationSpectra;
    protected readonly int FftSize;
    protected readonly RealFft Fft;
    protected readonly RealFft ModulationFft;
    protected readonly int ModulationFftSize;
    protected readonly int ModulationHopSize;
    protected readonly float[] FftBuffer;
    protected readonly float[] SpectrumBuffer;
    protected readonly float[] BandEnergies;
    protected readonly float[] ModulationBuffer;
    protected readonly float[] ModulationSpectrumBuffer;
    public AmsFeatureExtractor(NWaves.FeatureExtractors.Options.AmsOptions options): base(options)
    {
        this.ModulationFftSize = options.ModulationFftSize;
        this.ModulationHopSize = options.ModulationHopSize;
        this.ModulationFft = new RealFft(this.ModulationFftSize);
        this.FeaturegramFrames = options.Featuregram?.ToArray();
        if (this.FeaturegramFrames != null)
        {
            this.InitializeFeatureVector(this.FeaturegramFrames[0].Length * (this.ModulationFftSize / 2 + 1));
        }
        else
        {
            if (options.FilterBank == null)
            {
                this.FftSize = options.FftSize > this.GetFrameSize() ? options.FftSize : MathUtil.NextPowerOfTwo(this.GetFrameSize());
                this.FilterBank = FilterBanks.CreateTriangular(this.FftSize, this.GetSamplingRate(), FilterBanks.MelBands(12, this.GetSamplingRate(), 100.0, 3200.0, true), null, null);
            }
            else
            {
                this.FilterBank = options.FilterBank;
                this.FftSize = (this.FilterBank[0].Length - 1) * 2;
                Guard.AgainstInvalidSize(this.GetFrameSize(), this.FftSize, StringResolver.GetString(-1079715571), StringResolver.GetString(-1079715379));
            }
            this.Fft = new RealFft(this.FftSize);
            this.InitializeFeatureVector(this.FilterBank.Length * (this.ModulationFftSize / 2 + 1));
            this.SpectrumBuffer = new float[this.FftSize / 2 + 1];
            this.BandEnergies = new float[this.FilterBank.Length];
            this.FftBuffer = new float[this.FftSize];
        }
        this.ModulationBuffer = new float[this.ModulationFftSize];
        this.ModulationSpectrumBuffer = new float[this.ModulationFftSize / 2 + 1];
        int n = this.FeaturegramFrames != null ? this.FeaturegramFrames[0].Length : this.FilterBank.Length;
        this.featureNames = new global::System.Collections.Generic.List<string>();
        float df = (float)this.GetSamplingRate() / this.GetHopSize() / this.ModulationFftSize;
        for (int i = 0; i < n; i++)
        {
            for (int k = 0; k <= this.ModulationFftSize / 2; k++)
            {
                this.GetFeatureNames().Add(string.Format("Mel{0}_{1:F2}", i + 1, k * df));
            }
        }
    }
    public override global::System.Collections.Generic.List<string> GetFeatureNames() => this.featureNames;
    public float[][] GetFilterBank() => this.FilterBank;
    public float[][] GetModulationSpectra() => this.ModulationSpectra;
    public override global::System.Collections.Generic.List<float[]> ExtractModulationSpectra(float[] input, int start, int end)
    {
        Guard.AgainstInvalidRange(start, end, StringResolver.GetString(-1079715552), StringResolver.GetString(-1079715635));
        var fs = this.GetFrameSize();
        var hs = this.GetHopSize();
        global::System.Collections.Generic.List<float[]> features = new global::System.Collections.Generic.List<float[]>();
        int numOfFrames = 0;
        int i = start;
        if (this.FeaturegramFrames == null)
        {
            this.ModulationSpectra = new float[this.FilterBank.Length][];
            for (int p = 0; p < this.ModulationSpectra.Length; p++)
            {
                this.ModulationSpectra[p] = new float[input.Length / hs];
            }
            float prev = start > 0 ? input[start - 1] : 0.0F;
            int limit = end - global::System.Math.Max(fs, hs);
            while (i < limit)
            {
                ArrayCopier.CopyBuffer(input, this.FftBuffer, fs, i, 0);
                int pad = fs;
                while (pad < this.FftBuffer.Length)
                {
                    this.FftBuffer[pad++] = 0.0F;
                }
                if (this.PreEmphasis > 1E-10F)
                {
                    for (int j = 0; j < fs; j++)
                    {
                        float tmp = this.FftBuffer[j] - prev * this.PreEmphasis;
                        prev = this.FftBuffer[j];
                        this.FftBuffer[j] = tmp;
                    }
                    prev = input[i + hs - 1];
                }
                if (this.WindowType != NWaves.Windows.WindowType.Rectangular)
                {
                    ArrayMath.MultiplyInPlace(this.FftBuffer, this.WindowSamples);
                }
                this.Fft.PowerSpectrum(this.FftBuffer, this.SpectrumBuffer, true);
                FilterBanks.Apply(this.FilterBank, this.SpectrumBuffer, this.BandEnergies);
                for (int j = 0; j < this.ModulationSpectra.Length; j++)
                {
                    this.ModulationSpectra[j][numOfFrames] = this.BandEnergies[j];
                }
                numOfFrames++;
                i += hs;
            }
        }
        else
        {
            numOfFrames = this.FeaturegramFrames.Length;
            this.ModulationSpectra = new float[this.FeaturegramFrames[0].Length][];
            for (int n = 0; n < this.ModulationSpectra.Length; n++)
            {
                this.ModulationSpectra[n] = new float[numOfFrames];
                for (i = 0; i < numOfFrames; i++)
                {
                    this.ModulationSpectra[n][i] = this.FeaturegramFrames[i][n];
                }
            }
        }
        int length = numOfFrames;
        foreach (var channel in this.ModulationSpectra)
        {
            float mean = 0.0F;
            for (int p = 0; p < length; p++)
            {
                mean += channel[p] >= 0 ? channel[p] : -channel[p];
            }
            mean /= length;
            if (mean >= 1E-10F)
            {
                for (int p = 0; p < length; p++)
                {
                    channel[p] /= mean;
                }
            }
        }
        i = 0;
        while (i < length)
        {
            float[] thisFeatures = new float[this.ModulationSpectra.Length * (this.ModulationFftSize / 2 + 1)];
            int m = 0;
            foreach (var ch in this.ModulationSpectra)
            {
                int frameSize = global::System.Math.Min(this.ModulationFftSize, length - i);
                ArrayCopier.CopyBuffer(ch, this.ModulationBuffer, frameSize, i, 0);
                int p = frameSize;
                while (p < this.ModulationBuffer.Length)
                {
                    this.ModulationBuffer[p++] = 0.0F;
                }
                this.ModulationFft.PowerSpectrum(this.ModulationBuffer, this.ModulationSpectrumBuffer, true);
                ArrayCopier.CopyBuffer(this.ModulationSpectrumBuffer, thisFeatures, this.ModulationSpectrumBuffer.Length, 0, m);
                m += this.ModulationSpectrumBuffer.Length;
            }
            features.Add(thisFeatures);
            i += this.ModulationHopSize;
        }
        return features;
    }
    public float[][] SplitIntoBands(float[] input)
    {
        int numOfFilters = this.FilterBank?.Length ?? this.FeaturegramFrames[0].Length;
        var result = new float[numOfFilters][];
        int melSpecSize = this.ModulationFftSize / 2 + 1;
        int pos = 0;
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = ArrayCopier.ExtractBuffer(input, melSpecSize, pos, 0);
            pos += melSpecSize;
        }
        return result;
    }
    public global::System.Collections.Generic.List<float[]> ResampleFeatures(global::System.Collections.Generic.IList<float[]> input, float frequency)
    {
        int n = this.FilterBank?.Length ?? this.FeaturegramFrames[0].Length;
        float modFs = (float)this.GetSamplingRate() / this.GetHopSize() / this.ModulationFftSize;
        int index = (int)global::System.Math.Round(frequency / modFs);
        int melSpecSize = this.ModulationFftSize / 2 + 1;
        var allFrames = new global::System.Collections.Generic.List<float[]>();
        foreach (var frame in input)
        {
            var thisFrame = new float[n];
            for (int i = 0; i < thisFrame.Length; i++)
            {
                thisFrame[i] = frame[index + i * melSpecSize];
            }
            allFrames.Add(thisFrame);
        }
        return allFrames;
    }
    public override void ProcessFrame(float[] block, float[] features)
    {
        throw new global::System.NotImplementedException(StringResolver.GetString(-1079715620));
    }
    public override int ExtractModulationSpectra(float[] input, int start, int end, global::System.Collections.Generic.IList<float[]> output)
    {
        throw new global::System.NotImplementedException(StringResolver.GetString(-1079715672));
    }
}
internal abstract class IEntitySet<TModel> : EmitOptions
{
    public virtual QueryBuilder2<TModel, TMember> CreateMemberMap<TMember>(global::System.Linq.Expressions.Expression<global::System.Func<TModel, TMember>> memberExpression, bool pureEntity)
    {
        var (owner, memberInfo) = this.ResolveMember<TModel, TMember>(memberExpression);
        return (QueryBuilder2<TModel, TMember>)owner.MapMember(typeof(TModel), memberInfo, pureEntity);
    }
    public virtual IValueWriter CreateMemberMap<T>(global::System.Linq.Expressions.Expression<global::System.Func<T, object>> memberExpression, bool pureEntity)
    {
        var (owner, memberInfo) = this.ResolveMember<T, object>(memberExpression);
        return owner.MapMember(typeof(TModel), memberInfo, pureEntity);
    }
    public virtual MemberAttributeBuilder AddMemberAttribute<TClassMap>(global::System.Linq.Expressions.Expression<global::System.Func<TModel, object>> memberExpression, object[] args) where TClassMap : EmitOptions
    {
        global::System.Reflection.MemberInfo memberInfo = ExpressionMembers.GetMember<TModel, object>(memberExpression);
        return this.AddMemberAttribute(typeof(TClassMap), memberInfo, args);
    }
    private (EmitOptions, global::System.Reflection.MemberInfo) ResolveMember<TSource, TProperty>(global::System.Linq.Expressions.Expression<global::System.Func<TSource, TProperty>> memberExpression)
    {
        var stack = ExpressionMembers.GetMemberStack<TSource, TProperty>(memberExpression);
        if (stack.Count == 0)
            throw new global::System.InvalidOperationException(string.Format("Internal error: Expression {0} did not pass the \"PropertyPath\" checks.", memberExpression));
        EmitOptions root = this;
        if (stack.Count > 1)
        {
            while (stack.Count > 1)
            {
                var current = stack.Pop();
                var property = current as global::System.Reflection.PropertyInfo;
                var field = current as global::System.Reflection.FieldInfo;
                global::System.Type type;
                if (property != null)
                {
                    type = typeof(NestedMap<>).MakeGenericType(property.PropertyType);
                }
                else if (field != null)
                {
                    type = typeof(NestedMap<>).MakeGenericType(field.FieldType);
                }
                else
                {
                    throw new global::System.InvalidOperationException("Can't serialize this property, since it is neither a property nor a field.");
                }
                root = root.AddMemberAttribute(type, current, global::System.Array.Empty<object>()).GetMember().GetOptions();
            }
        }
        var memberInfo = stack.Pop();
        return (root, memberInfo);
    }
}
internal sealed class TemperatureTypeConverter : System.ComponentModel.TypeConverter
{
    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string) || sourceType == typeof(UnitsNet.Temperature);
    }
    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
        if (value is UnitsNet.Temperature)
        {
            return (UnitsNet.Temperature)value;
        }
        else if (UnitHelpers.TryConvertDecimal(UnitsNet.Temperature.Info, value, out var decimalValue))
        {
            return UnitsNet.Temperature.From(decimalValue, UnitsNet.Units.TemperatureUnit.DegreeCelsius);
        }
        throw new FormatException(string.Format("{0} can not be parsed to {1}.", value, nameof(UnitsNet.Temperature)));
    }
    public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context,
                                     System.Globalization.CultureInfo culture,
                                     object value,
                                     global::System.Type destinationType)
    {
        if (destinationType == typeof(string))
        {
            return UnitHelpers.FormatQuantity(value);
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
internal sealed class CollectionContractInfo : ProcessingOptions
{
    private readonly Type itemType;
    private readonly bool isMultidimensional;
    private readonly Type genericCollectionType;
    private Type wrapperType;
    private VariadicCallback<object> wrapperCreator;
    private global::System.Func<object> temporaryCollectionCreator;
    private readonly bool isArray;
    private readonly bool canAdd;
    private bool needsPopulate;
    private readonly global::System.Reflection.ConstructorInfo parameterizedConstructor;
    private VariadicCallback<object> creator;
    private VariadicCallback<object> populator;
    private bool isDirect;
    public CollectionContractInfo(Type type) : base(type)
    {
        this.ContractKind = ContractKind.Array;
        this.isArray = this.GetUnderlyingType().IsArray || (TypeChecks.IsGenericType(this.CreatedType) && this.CreatedType.GetGenericTypeDefinition().FullName == "DinnerDash.Datamodel.Map.Special.CirclesAndSquares");
        bool isSupported;
        Type collectionType;
        if (this.IsArrayLike())
        {
            this.itemType = NullableTypes.GetCollectionItemType(this.GetNonNullableType());
            this.IsReadOnlyOrFixedSize = true;
            this.genericCollectionType = typeof(global::System.Collections.Generic.List<>).MakeGenericType(this.GetItemType());
            isSupported = true;
            this.isMultidimensional = this.GetUnderlyingType().IsArray && this.GetNonNullableType().GetArrayRank() > 1;
        }
        else if (typeof(global::System.Collections.IList).IsAssignableFrom(this.CreatedType))
        {
            if (NullableTypes.ImplementsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.ICollection<>), out this.genericCollectionType))
            {
                this.itemType = this.genericCollectionType.GetGenericArguments()[0];
            }
            else
            {
                this.itemType = NullableTypes.GetCollectionItemType(this.CreatedType);
            }
            if (this.CreatedType == typeof(global::System.Collections.IList))
            {
                this.SetCreatedType(typeof(global::System.Collections.Generic.List<object>));
            }
            if (this.GetItemType() != null)
            {
                this.parameterizedConstructor = CollectionExtensions2.GetEnumerableConstructor(this.CreatedType, this.GetItemType());
            }
            this.IsReadOnlyOrFixedSize = NullableTypes.InheritsGenericDefinition(this.CreatedType, typeof(global::System.Collections.ObjectModel.ReadOnlyCollection<>));
            isSupported = true;
        }
        else if (NullableTypes.ImplementsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.ICollection<>), out this.genericCollectionType))
        {
            this.itemType = this.genericCollectionType.GetGenericArguments()[0];
            if (NullableTypes.IsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.ICollection<>)) || NullableTypes.IsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.IList<>)))
            {
                this.SetCreatedType(typeof(global::System.Collections.Generic.List<>).MakeGenericType(this.GetItemType()));
            }
            if (NullableTypes.IsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.ISet<>)))
            {
                this.SetCreatedType(typeof(global::System.Collections.Generic.HashSet<>).MakeGenericType(this.GetItemType()));
            }
            this.parameterizedConstructor = CollectionExtensions2.GetEnumerableConstructor(this.CreatedType, this.GetItemType());
            isSupported = true;
            this.canAdd = true;
        }
        else if (NullableTypes.ImplementsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.IReadOnlyCollection<>), out collectionType))
        {
            this.itemType = collectionType.GetGenericArguments()[0];
            if (NullableTypes.IsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.IReadOnlyCollection<>)) || NullableTypes.IsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.IReadOnlyList<>)))
            {
                this.SetCreatedType(typeof(global::System.Collections.ObjectModel.ReadOnlyCollection<>).MakeGenericType(this.GetItemType()));
            }
            this.genericCollectionType = typeof(global::System.Collections.Generic.List<>).MakeGenericType(this.GetItemType());
            this.parameterizedConstructor = CollectionExtensions2.GetEnumerableConstructor(this.CreatedType, this.GetItemType());
            this.CheckSpecialCollection(this.CreatedType);
            this.IsReadOnlyOrFixedSize = true;
            isSupported = this.CanCreateInstance();
        }
        else if (NullableTypes.ImplementsGenericDefinition(this.CreatedType, typeof(global::System.Collections.Generic.IEnumerable<>), out collectionType))
        {
            this.itemType = collectionType.GetGenericArguments()[0];
            if (NullableTypes.IsGenericDefinition(this.GetNonNullableType(), typeof(global::System.Collections.Generic.IEnumerable<>)))
            {
                this.SetCreatedType(typeof(global::System.Collections.Generic.List<>).MakeGenericType(this.GetItemType()));
            }
            this.parameterizedConstructor = CollectionExtensions2.GetEnumerableConstructor(this.CreatedType, this.GetItemType());
            this.CheckSpecialCollection(this.CreatedType);
            if (TypeChecks.IsGenericType(this.CreatedType) && this.CreatedType.GetGenericTypeDefinition() == typeof(global::System.Collections.Generic.IEnumerable<>))
            {
                this.genericCollectionType = collectionType;
                this.IsReadOnlyOrFixedSize = false;
                this.canAdd = false;
                isSupported = true;
            }
            else
            {
                this.genericCollectionType = typeof(global::System.Collections.Generic.List<>).MakeGenericType(this.GetItemType());
                this.IsReadOnlyOrFixedSize = true;
                this.canAdd = true;
                isSupported = this.CanCreateInstance();
            }
        }
        else
        {
            isSupported = false;
            this.canAdd = true;
        }
        this.SetNeedsPopulate(isSupported);
        if (this.GetItemType() != null && TypeMappingResolver.TryBindOneParameter(this.CreatedType, this.GetItemType(), out var mappedType, out var mappedCreator))
        {
            this.SetCreatedType(mappedType);
            this.creator = mappedCreator;
            this.IsReadOnlyOrFixedSize = true;
            this.SetNeedsPopulate(true);
        }
    }
    public Type GetItemType()
    {
        return this.itemType;
    }
    public bool IsMultidimensional()
    {
        return this.isMultidimensional;
    }
    internal bool IsArrayLike()
    {
        return this.isArray;
    }
    internal bool IsAddable()
    {
        return this.canAdd;
    }
    internal bool NeedsPopulate()
    {
        return this.needsPopulate;
    }
    private void SetNeedsPopulate(bool value)
    {
        this.needsPopulate = value;
    }
    internal VariadicCallback<object> Creator
    {
        get
        {
            if (this.creator == null && this.parameterizedConstructor != null)
            {
                this.creator = DelegateFactory.GetInstance().CreateConstructor(this.parameterizedConstructor);
            }
            return this.creator;
        }
    }
    public VariadicCallback<object> Populator
    {
        get
        {
            return this.populator;
        }
        set
        {
            this.populator = value;
            this.SetNeedsPopulate(true);
        }
    }
    public bool IsDirect()
    {
        return this.isDirect;
    }
    public void SetDirect(bool value)
    {
        this.isDirect = value;
    }
    internal bool CanCreateInstance()
    {
        return this.IsDirect() || this.creator != null || this.parameterizedConstructor != null;
    }
    internal IWrappedCollection CreateCollection(object value)
    {
        if (this.wrapperCreator == null)
        {
            this.wrapperType = typeof(CollectionWrapper<>).MakeGenericType(this.GetItemType());
            Type underlyingType;
            if (NullableTypes.InheritsGenericDefinition(this.genericCollectionType, typeof(global::System.Collections.Generic.List<>)) || this.genericCollectionType.GetGenericTypeDefinition() == typeof(global::System.Collections.Generic.IEnumerable<>))
            {
                underlyingType = typeof(global::System.Collections.Generic.ICollection<>).MakeGenericType(this.GetItemType());
            }
            else
            {
                underlyingType = this.genericCollectionType;
            }
            var constructor = this.wrapperType.GetConstructor(new[] { underlyingType });
            this.wrapperCreator = DelegateFactory.GetInstance().CreateConstructor(constructor);
        }
        return (IWrappedCollection)this.wrapperCreator.Invoke(new object[] { value });
    }
    private void CheckSpecialCollection(Type value)
    {
        if (!this.CanCreateInstance() && value.Name == "Nullable`1")
        {
            CollectionSupport.Ensure(TypeChecks.IsNullableType(value));
            this.creator = CollectionSupport.GetInstance().CreateFactory(this.GetItemType());
        }
    }
}
#pragma warning restore CS1591
