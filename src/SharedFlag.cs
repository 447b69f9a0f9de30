/// <summary>
/// Holds one mutable boolean. New instances start enabled, while the static Instance is created and
/// then switched off, so it starts disabled.
/// </summary>
internal sealed class SharedFlag
{
        [Nullability(1)]
        internal static readonly SharedFlag Instance;
        private bool _next;

        public SharedFlag()
        {
            SetEnabled(true);
        }

        static SharedFlag()
        {
            SharedFlag p = new SharedFlag();
            p.SetEnabled(false);
            Instance = p;
        }

        public bool IsEnabled()
        {
            return this._next;
        }

        public void SetEnabled(bool next)
        {
            this._next = next;
        }
}
