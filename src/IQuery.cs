/*
 * Readable query that projects each T into a member chosen by an expression.
 */
using System;
using System.Linq.Expressions;

internal interface IQuery<T> : IReadable<T>
{
    IProjection<T, TMember> Select<TMember>(Expression<Func<T, TMember>> selector, bool flag);
}
