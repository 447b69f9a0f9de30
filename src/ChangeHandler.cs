/*
 * Callback invoked with an InputBundle; IPolicyHost hands one out through GetChangeHandler.
 */
#pragma warning disable
internal delegate void ChangeHandler(InputBundle input);
#pragma warning restore
