/*
 * Validates an Item2 against a SchemaNode by reading it to the end through a TreeWalker. The three
 * entry points differ only in how the reported events are collected.
 */
using System.Collections.Generic;

internal static class VisitorExtensions
{
    public static bool IsValid(this Item2 source, SchemaNode schema)
    {
        bool valid = true;
        // Any single event sets valid to false, but the walk still reads the whole item.
        ValidateWith(source, schema, (sender, args) => valid = false);
        return valid;
    }

    public static bool TryGetErrors(this Item2 source, SchemaNode schema, out IList<string> errors)
    {
        IList<string> messages = new List<string>();
        // Every event adds its message, so the list returns all problems, not just the first.
        ValidateWith(source, schema, (sender, args) => messages.Add(args.GetMessage()));
        errors = messages;
        return errors.Count == 0;
    }

    public static void Validate(this Item2 source, SchemaNode schema)
    {
        ValidateWith(source, schema, null);
    }

    public static void ValidateWith(this Item2 source, SchemaNode schema, SchemaValidationHandler handler)
    {
        Guard2.NotNull(source, StringResolver.GetString(-1079698274));
        Guard2.NotNull(schema, StringResolver.GetString(-1079676871));

        using (TreeWalker walker = new TreeWalker(source.CreateReader()))
        {
            walker.SetSchema(schema);
            if (handler != null)
            {
                walker.AddHandler(handler);
            }

            // The loop body is empty because all the work happens inside Read, which runs until
            // the reader is exhausted.
            while (walker.Read())
            {
            }
        }
    }
}
