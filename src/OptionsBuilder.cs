/*
 * Sets parsing options for a method call being built. Each method fetches the parse settings
 * through the builder's emitter, changes one setting or list, and returns the wrapped
 * MethodCallBuilder so calls can be chained. The settings live behind the emitter rather than in
 * this class, so changes made here stay on that builder after the call returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;

internal sealed class OptionsBuilder
{
    /// <summary>
    /// Target of every change and the return value of each method, so chaining continues on the
    /// call builder rather than on this options builder.
    /// </summary>
    readonly MethodCallBuilder methodCallBuilder;
    public OptionsBuilder(MethodCallBuilder methodCallBuilder)
    {
        this.methodCallBuilder = methodCallBuilder;
    }

    public MethodCallBuilder WithCulture(CultureInfo cultureInfo)
    {
        methodCallBuilder.Emitter().GetParseSettings().SetCulture(cultureInfo);
        return methodCallBuilder;
    }

    public MethodCallBuilder WithDateTimeStyles(DateTimeStyles dateTimeStyles)
    {
        methodCallBuilder.Emitter().GetParseSettings().SetDateTimeStyles(dateTimeStyles);
        return methodCallBuilder;
    }

    public MethodCallBuilder WithTimeStyles(TimeSpanStyles timeSpanStyles)
    {
        methodCallBuilder.Emitter().GetParseSettings().SetTimeSpanStyles(timeSpanStyles);
        return methodCallBuilder;
    }

    public MethodCallBuilder WithNumberStyles(NumberStyles numberStyles)
    {
        methodCallBuilder.Emitter().GetParseSettings().SetNumberStyles(numberStyles);
        return methodCallBuilder;
    }

    public MethodCallBuilder WithFormats(params string[] additionalDateTimeFormats)
    {
        methodCallBuilder.Emitter().GetParseSettings().SetFormats(additionalDateTimeFormats);
        return methodCallBuilder;
    }

    public MethodCallBuilder WithUriKind(UriKind uriKind)
    {
        methodCallBuilder.Emitter().GetParseSettings().SetUriKind(uriKind);
        return methodCallBuilder;
    }

    /// <summary>
    /// include picks the include list, otherwise the exclude list; clear empties that list first,
    /// so passing false appends to the existing entries.
    /// </summary>
    public MethodCallBuilder WithEntries(bool include, bool clear, params string[] entries)
    {
        if (include)
        {
            if (clear)
            {
                methodCallBuilder.Emitter().GetParseSettings().IncludeList().Clear();
            }

            methodCallBuilder.Emitter().GetParseSettings().IncludeList().AddRange(entries);
        }
        else
        {
            if (clear)
            {
                methodCallBuilder.Emitter().GetParseSettings().ExcludeList().Clear();
            }

            methodCallBuilder.Emitter().GetParseSettings().ExcludeList().AddRange(entries);
        }

        return methodCallBuilder;
    }

    /// <summary>
    /// Passes clear as true, so earlier truthy values are dropped and only the given values remain.
    /// </summary>
    public MethodCallBuilder AddTruthyValues(params string[] values)
    {
        return SetTruthyValues(true, values);
    }

    /// <summary>
    /// Truthy values are stored in the settings' IgnoreList.
    /// </summary>
    public MethodCallBuilder SetTruthyValues(bool clear, params string[] values)
    {
        if (clear)
        {
            methodCallBuilder.Emitter().GetParseSettings().IgnoreList().Clear();
        }

        methodCallBuilder.Emitter().GetParseSettings().IgnoreList().AddRange(values);
        return methodCallBuilder;
    }
}
