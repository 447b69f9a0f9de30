/*
 * Visitor that receives one VisitedMessage per Visit call.
 */
#pragma warning disable
internal interface IMessageVisitor
{
    void Visit(VisitedMessage message);
}
#pragma warning restore
