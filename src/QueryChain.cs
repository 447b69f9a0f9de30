/*
 * A fluent query wrapper pairs an entity set with a builder and exposes one object through many
 * narrow interfaces. Most methods forward their arguments to the shared builder and return this
 * same instance, so chained calls accumulate state in one builder. Select is the exception: it
 * returns a new chain for the projected member type, built around the builder returned by
 * source.Select, and the current builder is not passed on.
 */
using System;
using System.Linq.Expressions;
internal sealed class QueryChain<T0, T1> : IQuery<T0>, IReadable<T0>, IProjection<T0, T1>, ISorting<T0, T1>, IMatrixFactory<T0, T1>, IKeyedLookup<T0, T1>, IIncluding<T0, T1>, IOrdering<T0, T1>, ITracking<T0, T1>, IKeyedSource<T0, T1>, IGrouping2<T0, T1>, IValueConverter<T0, T1>, ISkipping<T0, T1>, IFetching<T0, T1>, IIndexedSet<T0, T1>, ILimiting<T0, T1>, IDistinct<T0, T1>, IAccumulating<T0, T1> {
    /// <summary>
    /// The same set is handed to every chain created by Select.
    /// </summary>
    private readonly IEntitySet<T0> source;
    private readonly QueryBuilder2<T0, T1> builder;
    public QueryChain(IEntitySet<T0> source, QueryBuilder2<T0, T1> builder) {
        this.source = source;
        this.builder = builder;
    }
    public IProjection<T0, TMember> Select<TMember>(Expression<Func<T0, TMember>> memberAccessor, Boolean applyLocalizedFormatting = true) {
        return new QueryChain<T0, TMember>(source, source.Select<TMember>(memberAccessor, applyLocalizedFormatting));
    }
    public IQuery<T0> Filter(ValueProducer<T1> filter) {
        builder.WithFilter(filter);
        return this;
    }
    public IQuery<T0> Filter(ObjectFormatter<T0> filter) {
        builder.WithFilter(filter);
        return this;
    }
    public IAccumulating<T0, T1> Accumulate(T1 value) {
        // Both Accumulate overloads pass false as the builder's second argument.
        builder.WithAccumulation(value, false);
        return this;
    }
    public IAccumulating<T0, T1> Accumulate(String value) {
        builder.WithAccumulation(value, false);
        return this;
    }
    /// <summary>
    /// When count is omitted, -1 is passed to WithRange unchanged.
    /// </summary>
    public ISkipping<T0, T1> Build(Int32 start, Int32 count = -1) {
        builder.WithRange(start, count);
        return this;
    }
    public IFetching<T0, T1> Fetch(params String[] names) {
        builder.WithFilterNames(names);
        return this;
    }
    public ILimiting<T0, T1> Top(Int32 count) {
        builder.WithLimit(count);
        return this;
    }
    public IDistinct<T0, T1> Distinct() {
        builder.WithDistinct();
        return this;
    }
    public IValueConverter<T0, T1> UseSerializer(IObjectSerializer serializer) {
        builder.WithSerializer(serializer);
        return this;
    }
    public IValueConverter<T0, T1> UseSerializer<TConverter>() where TConverter : IObjectSerializer {
        builder.WithSerializer<TConverter>();
        return this;
    }
    public IQuery<T0> Create(T1 value) {
        builder.WithParameter(value);
        return this;
    }
    public IQuery<T0> Sort(ISortSpec sort) {
        builder.WithCallbacks(sort);
        return this;
    }
    /// <summary>
    /// Returns the set supplied at construction; builder calls do not replace it.
    /// </summary>
    public IEntitySet<T0> GetSource() {
        return source;
    }
}
