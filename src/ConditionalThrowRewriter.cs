using System.Linq.Expressions;

/// <summary>
/// Rewrites a bound expression so that a conditional whose other branch throws gives a marker
/// value instead of throwing.
/// </summary>
internal sealed class ConditionalThrowRewriter : ExpressionVisitor
{
	internal static readonly object Failed = new object();

	protected override Expression VisitConditional(ConditionalExpression node)
	{
		if (node.IfFalse.NodeType == ExpressionType.Throw)
			return Expression.Condition(node.Test, node.IfTrue, Expression.Convert(Expression.Constant(Failed), node.IfTrue.Type));
		return base.VisitConditional(node);
	}
}
