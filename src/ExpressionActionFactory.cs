/*
 * Builds and compiles a delegate that serializes its argument and hands the text to a method of
 * the first target. The serializer is resolved once, from the runtime type of the value passed to
 * BuildAction. That serializer, its options and that type are baked into the expression as
 * constants, so every later call reuses them whatever argument it receives.
 */
using System;
using System.Linq.Expressions;

internal sealed class ExpressionActionFactory : SerializerBase
{
    protected override Action<T> BuildAction<T>(T value)
    {
        var runtimeType = GetFirstTarget().GetRuntimeType(value);
        var parameter = Expression.Parameter(typeof(T), StringResolver.GetString(-1079766728));
        Expression body = Expression.Convert(parameter, typeof(object));

        var serializer = GetFirstTarget().GetContext().GetSerializerRegistry().Resolve(runtimeType);
        var serializerConstant = Expression.Constant(serializer);
        var serializeMethod = typeof(IObjectSerializer).GetMethod(
            nameof(IObjectSerializer.SerializeToText),
            new[] { typeof(object), typeof(IJsonWriter), typeof(ConverterOptions) });

        var options = new ConverterOptions(null);
        options.SetFlags(0);
        options.Serializer = serializer;
        options.SetParseSettings(ParseSettings.Merge(new[]
        {
            new ParseSettings(),
            GetFirstTarget().GetContext().GetSettingsRegistry().GetSettings(runtimeType)
        }));
        // This runs after SetParseSettings so that it acts on the settings the options hold after
        // the merge.
        options.GetParseSettings().SetCulture(GetFirstTarget().GetTypeInfo().GetCulture());

        body = Expression.Call(serializerConstant, serializeMethod, body, Expression.Constant(GetFirstTarget()), Expression.Constant(options));
        // Expression.Call looks the method up by name on the target's type, taking the
        // serializer's result and a Type. If no method matches, building the expression throws.
        body = Expression.Call(Expression.Constant(GetFirstTarget()), StringResolver.GetString(-1079766935), null, body, Expression.Constant(runtimeType));
        return Expression.Lambda<Action<T>>(body, parameter).Compile();
    }
}
