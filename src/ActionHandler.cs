/*
 * Callback that receives an ActionContext and returns nothing.
 */
#pragma warning disable
internal delegate void ActionHandler(ActionContext context);
#pragma warning restore
