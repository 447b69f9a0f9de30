/// <summary>
/// Editable sweep parameters with defaults: levels and values run 1 to 100 in steps of 1,
/// logarithmic sweep, dwell 10 and settle 5, and verbose, progress and plot output on.
/// </summary>
public sealed class SweepSettings
{
    #region Public instance constructors

    public SweepSettings()
    {
    }

    #endregion
    #region Public instance properties

    public System.String Title { get; set; } = StringResolver.GetString(-1079745134);

    public System.Int32 PointCount { get; set; }

    public System.Boolean IsAutoRange { get; set; }

    public System.Decimal StartFrequency { get; set; } = System.Decimal.One;

    public System.Decimal EndValue { get; set; } = new System.Decimal(100);

    public System.Boolean IsReversed { get; set; }

    public System.Decimal StepSize { get; set; } = System.Decimal.One;

    public System.Decimal MaxValue { get; set; } = new System.Decimal(100);

    public System.Boolean IsEnabled { get; set; }

    /// <summary>
    /// These are typed as object, so readers must cast; the defaults are boxed Int32 values.
    /// </summary>
    public System.Object StartValue { get; set; } = 1;

    public System.Object StepValue { get; set; } = 1;

    public System.Object SampleCount { get; set; } = 10;

    public System.Decimal MinimumLevel { get; set; } = System.Decimal.One;

    public System.Decimal MaximumLevel { get; set; } = new System.Decimal(100);

    public ExpandMode Output { get; set; }

    public System.Boolean IsRunning { get; set; }

    public LibSlammer.SweepType SweepMode { get; set; } = LibSlammer.SweepType.Logarithmic;

    public System.Decimal DwellTime { get; set; } = new System.Decimal(10);

    public System.Decimal SettleTime { get; set; } = new System.Decimal(5);

    public System.Decimal Limit { get; set; } = new System.Decimal(100);

    public System.Boolean IsDirty { get; set; }

    public System.Boolean IsVerbose { get; set; } = true;

    public System.Boolean LogProgress { get; set; } = true;

    public System.Boolean ShowPlot { get; set; } = true;

    #endregion

    public bool RequiresRefresh() => IsDirty;

    public void Refresh() => IsDirty = false;
}
