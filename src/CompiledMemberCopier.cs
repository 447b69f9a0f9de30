/*
 * Compiles, for a type T, a delegate that fills members of an existing T instance by building an
 * expression tree from per-type options held in the converter context. The options entry for T is
 * created on first use. Value writers then add direct member assignments, and member builders add
 * nested initializer blocks. Everything is gathered into one block and compiled into an Action<T>.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

internal sealed class CompiledMemberCopier
{
    readonly ConverterContext _context;
    readonly ExpressionFactory _factory;
    readonly Dictionary<Type, Delegate> _cache;

    protected Action<T> CreateInitializer<T>()
    {
        Type type = typeof(T);
        // The per-type options lookup is filled lazily: when the entry for this type is null, one
        // is built from the type and added, so the read below finds a value.
        if (_context.__n1ac16cefb0c676908a95e8c9().__neea5d0fdb09c7f00dcec7ec9()[type] == null)
        {
            _context.__n1ac16cefb0c676908a95e8c9().__neea5d0fdb09c7f00dcec7ec9().__n8a2bcad7ca7e7874e77bb136(
                _context.__n1ac16cefb0c676908a95e8c9().__n4abf991915cfe321e76c2bd7(type));
        }

        EmitOptions options = _context.__n1ac16cefb0c676908a95e8c9().__neea5d0fdb09c7f00dcec7ec9()[type];
        ParameterExpression target = Expression.Parameter(type, StringResolver.GetString(-1079766728));
        var body = new List<Expression>();

        foreach (IValueWriter writer in options.__n303cfcbd2cc70f598b3b9815())
        {
            Expression value = _factory.__n2082df43eb568cf50d7aa417(writer);
            // A null expression from the factory means this writer contributes nothing, so no
            // assignment is emitted for it.
            if (value != null)
            {
                body.Add(Expression.Assign(Expression.MakeMemberAccess(target, writer.GetState().amqe), value));
            }
        }

        foreach (MemberAttributeBuilder builder in options.__ne83ce038a530a944f165f689())
        {
            // Builders that fail the context check are skipped, which leaves that member untouched
            // by the compiled delegate.
            if (!_context.__nf40304f3839abacdd33885ec(builder))
            {
                continue;
            }

            var bindings = new List<MemberAssignment>();
            _factory.__n7b1b2ccdc648ba3d05ed5570(builder.GetMember().qqm(), bindings);
            BlockExpression initializer = _factory.__n2b06ff7a557c48f8a422fe3c(
                ReflectionExtensions.GetMemberType(builder.GetMember().__ncab77689577bbca6be2ebafb()), bindings);
            body.Add(Expression.Assign(Expression.MakeMemberAccess(target, builder.GetMember().__ncab77689577bbca6be2ebafb()), initializer));
        }

        // Assignments run in list order, all writer assignments before any builder initializer.
        // The tree is compiled afresh on every call.
        return Expression.Lambda<Action<T>>(Expression.Block(body), target).Compile();
    }
}
