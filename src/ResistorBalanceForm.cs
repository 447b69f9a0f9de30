/*
 * Reads measurement nodes from an XML document into a list with radio-style check boxes and keeps
 * a built-in table of parameter sets keyed by designation. Whenever a node's check state or a
 * parameter cell changes, it recomputes summed currents, a selected key and voltage limits.
 * LoadMeasurements fills gridTypes, LoadParameterTable fills _brushTypeTable and RegisterUnitInfo
 * fills the lookup used to validate parameter edits. CalculateBrush sums the checked readings and
 * picks the designation with the largest difference current. When that key changes, it rebuilds
 * both result grids from the parameter table, then parses the parameter row back to derive the
 * limits. Edited cells are tracked so they can be coloured and restored from the table, and the
 * public fields carry the last results to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using UnitsNet;
using UnitsNet.Units;

/// <summary>
/// Dialog that closes with DialogResult.OK from the accept button; the caller reads the public
/// fields afterwards, which hold whatever CalculateBrush last computed.
/// </summary>
public sealed class ResistorBalanceForm : DevExpress.XtraEditors.XtraForm
{
    // Public Data Objects
    public string SelectedKey;
    /// <summary>
    /// Sum of CurrentPhaseC over the checked readings that CalculateBrush accepts.
    /// </summary>
    public ElectricCurrent SumInputCurrent;
    /// <summary>
    /// Sum of OutputCurrent over the accepted readings.
    /// </summary>
    public ElectricCurrent SumOutputCurrent;
    /// <summary>
    /// Sum of each accepted reading's DifferenceCurrent, that is TotalCurrent minus CurrentPhaseC.
    /// </summary>
    public ElectricCurrent SumDifferenceCurrent;
    /// <summary>
    /// Sum of TotalCurrent over the accepted readings.
    /// </summary>
    public ElectricCurrent SumTotalCurrent;
    /// <summary>
    /// Derived in CalculateBrush as the summed difference current divided by the key's
    /// MinimumCurrentDensity, in microseconds; zero when the selected key has no parameter set.
    /// </summary>
    public Duration BrushPeriod;
    /// <summary>
    /// Voltage drop shared by every accepted reading; the first non-zero drop seen fixes it for the
    /// rest of the pass.
    /// </summary>
    public ElectricPotential ExpectedVoltageDrop;
    /// <summary>
    /// Nominal drop minus the first variance percentage, rounded to three decimals of a volt.
    /// </summary>
    public ElectricPotential ExpectedMinimumVoltageLimit;
    /// <summary>
    /// Nominal drop plus the second variance percentage, rounded to three decimals of a volt.
    /// </summary>
    public ElectricPotential ExpectedMaximumVoltageLimit;

    private readonly Dictionary< string, ElectricalReading > _gridTypeTable  = new Dictionary<string, ElectricalReading>();
    /// <summary>
    /// Parameter sets keyed by designation; CalculateBrush and copyContent_Click look them up by
    /// SelectedKey.
    /// </summary>
    private readonly Dictionary< string, TestParameters >    _brushTypeTable = new Dictionary<string, TestParameters>();
    /// <summary>
    /// Holds (column field name, node id) pairs for GridLine cells the user edited; it drives the
    /// blue text and is cleared whenever the selected key changes.
    /// </summary>
    private readonly CaptureGroup< string, int >              brushDataResult = new CaptureGroup<string, int>();
    private readonly Dictionary< string, Enum >               _unitTable     = new Dictionary<string, Enum>();
    /// <summary>
    /// Maps each editable GridLine column field name to its quantity info; the validation handler
    /// indexes it directly, so a column missing here makes that handler throw.
    /// </summary>
    private readonly Dictionary< string, QuantityInfo >       _quantityTable = new Dictionary<string, QuantityInfo>();
    private readonly System.Xml.XmlDocument            _document;
    /// <summary>
    /// Saved when the context menu opens, so the menu item can hit-test the cell the menu was
    /// opened on rather than where the pointer is at click time.
    /// </summary>
    private System.Drawing.Point                mousePosition;

    /// <summary>
    /// Disposed in Dispose when not null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraTreeList.TreeList gridTypes;
    private DevExpress.XtraEditors.GroupControl containerControl1;
    private DevExpress.XtraTreeList.Columns.TreeListColumn gridType;
    private DevExpress.XtraEditors.SimpleButton btnAccept;
    private DevExpress.XtraEditors.LabelControl BrushLabel;
    private DevExpress.XtraEditors.LabelControl VisibleLoadLabel;
    private DevExpress.XtraEditors.LabelControl FullLoadLabel;
    private DevExpress.XtraEditors.CheckEdit InvisibleLabel;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colMax;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colCurDen;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colMinCur;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colAmpRat;
    private DevExpress.XtraEditors.PanelControl circuitLoadBox;
    private DevExpress.XtraEditors.SvgImageBox imageBox1;
    private DevExpress.XtraEditors.PanelControl primaryLoadBox;
    private DevExpress.XtraEditors.LabelControl TotalLoadLabel;
    private DevExpress.XtraEditors.LabelControl InvisibleAmperageLabel;
    private DevExpress.XtraTreeList.Columns.TreeListColumn colMinAmp;
    private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
    private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
    private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
    /// <summary>
    /// Editable grid that holds at most one row: the parameter set for SelectedKey.
    /// </summary>
    private DevExpress.XtraTreeList.TreeList GridLine;
    private DevExpress.XtraTreeList.Columns.TreeListColumn designationColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn resitorVarColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn humiVarColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn minCurrentDensity;
    private DevExpress.XtraTreeList.Columns.TreeListColumn minResColumn;
    private DevExpress.XtraTreeList.Columns.TreeListColumn maxResColumn;
    private DevExpress.XtraTab.XtraTabPage resistancePlot;
    /// <summary>
    /// Read-only grid with one derived row for SelectedKey.
    /// </summary>
    private DevExpress.XtraTreeList.TreeList VisualizationGridLine;
    private DevExpress.XtraTreeList.Columns.TreeListColumn expectedVoltage;
    private DevExpress.XtraTreeList.Columns.TreeListColumn expectedMaxResFactor;
    private DevExpress.XtraTreeList.Columns.TreeListColumn brushSelectionFor;
    private DevExpress.XtraTreeList.Columns.TreeListColumn expectedResTimeLoad;

    /// <summary>
    /// Passing a null document makes LoadMeasurements throw NullReferenceException, which is not
    /// caught here, so construction fails.
    /// </summary>
    public ResistorBalanceForm( System.Xml.XmlDocument document )
    {
        _document = document;

        // Must run first, because LoadMeasurements appends rows to gridTypes.
        this.InitializeComponent();

        // An empty XPath throws, and empty keys repeat; either way the form opens with what was read.
        try { this.LoadMeasurements(); } catch ( System.Xml.XPath.XPathException ) { }
        // A failing Add stops the method, but entries added before it stay in the table.
        try { this.LoadParameterTable(); } catch ( ArgumentException ) { }
        // If an Add throws here, later keys are never registered, and validating those columns
        // then throws on lookup.
        try { this.RegisterUnitInfo(); } catch ( ArgumentException ) { }
    }

    /// <summary>
    /// Adds eleven fixed entries. Both variance fields are 3% in each, and the minimum current
    /// density is 100 A/µs for the first and 10 A/µs for the rest. MaximumResistance is 0 mV except
    /// for three entries that use 10 mV. A second call throws ArgumentException on the first key,
    /// because Dictionary.Add rejects existing keys.
    /// </summary>
    public void LoadParameterTable()
    {
        // These UnitsNet quantities are structs, so each entry stores its own copy of the shared
        // values.
        Ratio                   resistanceVariance = Ratio.FromPercent( 3 );
        ElectricCurrentGradient currentDensity     = ElectricCurrentGradient.FromAmperesPerMicrosecond( 10 );
        // Entries using this value give 0% in the first VisualizationGridLine column, because 0 V
        // divided by the nominal drop is zero.
        ElectricPotential       voltageDrop        = ElectricPotential.FromMillivolts( 0 );

        // The only entry whose minimum current density is 100 A/µs, so its BrushPeriod is a tenth
        // of what the 10 A/µs entries give for the same current.
        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634276 ),
            new TestParameters
            {
                ResistanceVariancePercentage        = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity               = ElectricCurrentGradient.FromAmperesPerMicrosecond( 100 ),
                MinimumResistance                   = ElectricResistance.FromMilliohms( 1.606 ),
                MaximumResistance                   = voltageDrop
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634257 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 25.777 ),
                MaximumResistance = voltageDrop
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634241 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 5100 ),
                MaximumResistance = voltageDrop
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634255 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 355.263 ),
                MaximumResistance = voltageDrop
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634364 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 104.348 ),
                MaximumResistance = voltageDrop
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634348 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 66.4 ),
                MaximumResistance = voltageDrop
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634329 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 191.744 ),
                MaximumResistance = voltageDrop
            });

        // First of three entries with a 10 mV value; with a 2 V nominal drop, CalculateBrush shows
        // 0.01 / 2 × 100 = 0.5%.
        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634310 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 771.429 ),
                MaximumResistance = ElectricPotential.FromMillivolts( 10 )
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634423 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 24.868 ),
                MaximumResistance = ElectricPotential.FromMillivolts( 10 )
            });

        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634406 ),
            new TestParameters
            {
               ResistanceVariancePercentage = resistanceVariance,
               ResistanceHumidumVariancePercentage = resistanceVariance,
               MinimumCurrentDensity = currentDensity,
               MinimumResistance = ElectricResistance.FromMilliohms( 14.87 ),
               MaximumResistance = ElectricPotential.FromMillivolts( 10 )
            });

        // Minimum resistance of zero; CalculateBrush only formats this value, so no division uses
        // it.
        this._brushTypeTable.Add(
            StringResolver.GetString( -1079634389 ),
            new TestParameters
            {
                ResistanceVariancePercentage = resistanceVariance,
                ResistanceHumidumVariancePercentage = resistanceVariance,
                MinimumCurrentDensity = currentDensity,
                MinimumResistance = ElectricResistance.FromMilliohms( 0 ),
                MaximumResistance = voltageDrop
            });
    }

    /// <summary>
    /// Each selected node becomes one root row plus a table entry. A missing attribute falls back
    /// to a resolved default string. Numeric text is parsed with the invariant culture and rounded
    /// to three decimals. double.Parse throws FormatException on text it cannot read, and the
    /// constructor does not catch that.
    /// </summary>
    public void LoadMeasurements()
    {
        // SelectNodes evaluates the XPath once, and the nodes are visited in document order.
        foreach (System.Xml.XmlNode node in _document.SelectNodes( StringResolver.GetString( -1079634370 ) ))
        {
            System.Xml.XmlNode findingAttributes = node;
            // The null-conditional access turns a missing attribute into the fallback instead of a
            // NullReferenceException.
            string designation = findingAttributes.Attributes.GetNamedItem( StringResolver.GetString( -1079702869 ) )?.Value ?? StringResolver.GetString( -1079634452 );

            // For example, an attribute of "1.23456" becomes 1.235 V, and a missing one parses the
            // fallback text instead.
            var reading = new ElectricalReading
            {
                Designation   = designation,
                VoltageDrop   = ElectricPotential.FromVolts(Math.Round(double.Parse((findingAttributes.Attributes.GetNamedItem( StringResolver.GetString( -1079634463 ) )?.Value ?? StringResolver.GetString( -1079770220 )), System.Globalization.CultureInfo.InvariantCulture), 3)),
                TotalCurrent  = ElectricCurrent.FromAmperes(Math.Round(double.Parse((findingAttributes.Attributes.GetNamedItem( StringResolver.GetString( -1079634445 ) )?.Value ?? StringResolver.GetString( -1079770220 )), System.Globalization.CultureInfo.InvariantCulture), 3)),
                CurrentPhaseC = ElectricCurrent.FromAmperes(Math.Round(double.Parse((findingAttributes.Attributes.GetNamedItem( StringResolver.GetString( -1079634551 ) )?.Value ?? StringResolver.GetString( -1079770220 )), System.Globalization.CultureInfo.InvariantCulture), 3)),
                OutputCurrent = ElectricCurrent.FromAmperes(Math.Round(double.Parse((findingAttributes.Attributes.GetNamedItem( StringResolver.GetString( -1079634530 ) )?.Value ?? StringResolver.GetString( -1079770220 )), System.Globalization.CultureInfo.InvariantCulture), 3))
            };
            // For example, 5.000 A total and 3.200 A phase give 1.800 A; the result is negative
            // when the phase current exceeds the total.
            reading.DifferenceCurrent = reading.TotalCurrent - reading.CurrentPhaseC;

            // Display strings for the row, in milliamperes and millivolts; calculations use the
            // stored reading, not this text.
            string inputCurrent      = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Milliampere, reading.CurrentPhaseC.Milliamperes, 4 );
            string differenceCurrent = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Milliampere, reading.DifferenceCurrent.Milliamperes, 4 );
            string totalCurrent      = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Milliampere, reading.TotalCurrent.Milliamperes, 4 );
            string outputCurrent     = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Milliampere, reading.OutputCurrent.Milliamperes, 4 );
            string voltageDropVolt   = UnitHelpers.FormatQuantity( ElectricPotentialUnit.Millivolt, reading.VoltageDrop.Millivolts, 4 );

            // A repeated designation (two nodes without one share the fallback) keeps the later
            // reading in the table; each node still gets its own row.
            this._gridTypeTable[ designation ] = reading;

            // Values are matched to gridTypes columns by position. A null parent makes it a root
            // node, so it gets the radio check box. The reading goes into the Tag, where
            // CalculateBrush reads it back.
            this.gridTypes.AppendNode(
                new object[]
                    {
                        designation,
                        voltageDropVolt,
                        differenceCurrent,
                        inputCurrent,
                        totalCurrent,
                        outputCurrent
                    },
                null,
                reading
            );
        }
    }

    /// <summary>
    /// The same five keys go into both tables, and they match the field names of GridLine's five
    /// non-designation columns. The designation column is left out, which is why the validation
    /// handler rejects it before any lookup.
    /// </summary>
    public void RegisterUnitInfo()
    {
        this._unitTable.Add( StringResolver.GetString( -1079634544 ), RatioUnit.Percent );
        this._unitTable.Add( StringResolver.GetString( -1079634523 ), RatioUnit.Percent );
        this._unitTable.Add( StringResolver.GetString( -1079634502 ), ElectricCurrentGradientUnit.AmperePerMicrosecond );
        this._unitTable.Add( StringResolver.GetString( -1079655104 ), ElectricResistanceUnit.Milliohm );
        this._unitTable.Add( StringResolver.GetString( -1079634610 ), ElectricPotentialUnit.Microvolt );

        this._quantityTable.Add( StringResolver.GetString( -1079634544 ), Ratio.Info );
        this._quantityTable.Add( StringResolver.GetString( -1079634523 ), Ratio.Info );
        this._quantityTable.Add( StringResolver.GetString( -1079634502 ), ElectricCurrentGradient.Info );
        this._quantityTable.Add( StringResolver.GetString( -1079655104 ), ElectricResistance.Info );
        this._quantityTable.Add( StringResolver.GetString( -1079634610 ), ElectricPotential.Info );
    }

    /// <summary>
    /// Only check-state changes trigger a recalculation; every other change type returns early.
    /// </summary>
    private void gridTypes_NodeChanged( object sender, NodeChangedEventArgs e )
    {
        if ( e.ChangeType != NodeChangeTypeEnum.CheckedState )
            return;

        this.CalculateBrush();
    }

    /// <summary>
    /// Rebuilds every result from the current check set. Sums and labels are refreshed on each
    /// call, but the two result grids are rebuilt only when the chosen key differs from the
    /// previous one. Limits are derived from whatever row GridLine then holds, including user
    /// edits.
    /// </summary>
    private void CalculateBrush()
    {
        // Starts at zero and is compared with >=, so a reading with zero difference can still be
        // chosen, a later node wins a tie, and negative differences are never chosen.
        ElectricCurrent     maximumLoad        = ElectricCurrent.Zero;
        // The list is taken before the loop, so unchecking a node inside the loop does not change
        // what is iterated.
        List<TreeListNode> checkedNodes = this.gridTypes.GetAllCheckedNodes();
        // Previous key, compared with the new one at the end to decide whether the grids must be
        // rebuilt.
        string   type           = this.SelectedKey;

        // Cleared so that a check set with no usable reading leaves an empty key, which only finds
        // parameters if the table holds that key.
        this.SelectedKey             = string.Empty;
        this.ExpectedVoltageDrop     = ElectricPotential.Zero;
        this.SumInputCurrent         = ElectricCurrent.Zero;
        this.SumDifferenceCurrent    = ElectricCurrent.Zero;
        this.SumTotalCurrent         = ElectricCurrent.Zero;
        this.SumOutputCurrent        = ElectricCurrent.Zero;

        foreach ( TreeListNode item in checkedNodes )
        {
            // Nodes whose Tag is not an ElectricalReading add nothing.
            if ( !( item.Tag is ElectricalReading entry ) )
                continue;

            // Zero means no drop fixed yet. For example, with checked rows at 2.0 V, 2.0 V and 1.5
            // V, the 1.5 V row is unchecked and left out of the sums. A leading 0 V reading leaves
            // the guard open for the next drop.
            if ( this.ExpectedVoltageDrop != ElectricPotential.Zero && entry.VoltageDrop != this.ExpectedVoltageDrop )
            {
                item.Checked = false;

                continue;
            }

            // Keeps the designation with the largest difference current as the selected key.
            if ( entry.DifferenceCurrent >= maximumLoad )
            {
                maximumLoad      = entry.DifferenceCurrent;
                this.SelectedKey = entry.Designation;
            }

            // Overwritten every iteration, but once non-zero it can only be rewritten with the
            // same value, because the guard above unchecks any other drop.
            this.ExpectedVoltageDrop   = entry.VoltageDrop;
            this.SumInputCurrent      += entry.CurrentPhaseC;
            this.SumDifferenceCurrent += entry.DifferenceCurrent;
            this.SumTotalCurrent      += entry.TotalCurrent;
            this.SumOutputCurrent     += entry.OutputCurrent;
        }

        var loadValue          = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Ampere, this.SumInputCurrent.Amperes, 4 );
        var invisibleLoadValue = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Ampere, this.SumDifferenceCurrent.Amperes, 4 );
        var totalLoadValue     = UnitHelpers.FormatQuantity( ElectricCurrentUnit.Ampere, this.SumTotalCurrent.Amperes, 4 );

        // The separator is added only when a key was selected, so with no key the caption is the
        // base text alone.
        this.containerControl1.Text = StringResolver.GetString( -1079634596 ) + ( !string.IsNullOrWhiteSpace( this.SelectedKey ) ? StringResolver.GetString( -1079747331 ) : string.Empty ) + this.SelectedKey;
        // These two labels are reset to their default text and only get values again if GridLine
        // holds a row further down.
        this.FullLoadLabel.Text = StringResolver.GetString( -1079634607 );
        this.BrushLabel.Text = StringResolver.GetString( -1079634562 );
        this.VisibleLoadLabel.Text = StringResolver.GetString( -1079634657 ) + loadValue;
        this.InvisibleAmperageLabel.Text = StringResolver.GetString( -1079634648 ) + invisibleLoadValue;
        this.TotalLoadLabel.Text = StringResolver.GetString( -1079634640 ) + totalLoadValue;
        // Read-only indicator, checked when the summed output current exceeds the summed
        // difference current.
        this.InvisibleLabel.Checked = ( this.SumOutputCurrent > this.SumDifferenceCurrent );

        // While the key stays the same, the existing GridLine row and its edit marks are kept, so
        // user edits survive rechecks.
        if ( type != this.SelectedKey )
        {
            this.GridLine.Nodes.Clear();
            this.VisualizationGridLine.Nodes.Clear();
            this.brushDataResult.Clear();

            // With no parameter set the derived values are zeroed and the method returns before
            // the limit step, leaving both grids empty.
            if ( !this._brushTypeTable.TryGetValue( this.SelectedKey, out TestParameters circuitType ) )
            {
                this.BrushPeriod                 = Duration.Zero;
                this.ExpectedMinimumVoltageLimit = ElectricPotential.Zero;
                this.ExpectedMaximumVoltageLimit = ElectricPotential.Zero;
                return;
            }

            // These strings fill the GridLine row in its column order; the limit step later parses
            // the two variance cells back from this text.
            var restanceVariance     = UnitHelpers.FormatQuantity( RatioUnit.Percent, circuitType.ResistanceVariancePercentage.Percent, 4 );
            var resistanceHumidumVar = UnitHelpers.FormatQuantity( RatioUnit.Percent, circuitType.ResistanceHumidumVariancePercentage.Percent, 4 );
            var minCurrent           = UnitHelpers.FormatQuantity( ElectricCurrentGradientUnit.AmperePerMicrosecond, circuitType.MinimumCurrentDensity.AmperesPerMicrosecond, 4 );
            var minResistance        = UnitHelpers.FormatQuantity( ElectricResistanceUnit.Milliohm, circuitType.MinimumResistance.Milliohms, 4 );
            var maxResistance        = UnitHelpers.FormatQuantity( ElectricPotentialUnit.Millivolt, circuitType.MaximumResistance.Millivolts, 4 );

            this.GridLine.AppendNode(
                new object[]
                {
                    this.SelectedKey,
                    restanceVariance,
                    resistanceHumidumVar,
                    minCurrent,
                    minResistance,
                    maxResistance
                },
                null
            );

            // Reduces to current divided by density. For example, 2 A over 10 A/µs gives 1 / (10 /
            // 2) = 0.2 µs, and a zero current gives 1 / ∞ = 0 µs.
            this.BrushPeriod = Duration.FromMicroseconds( 1d / ( circuitType.MinimumCurrentDensity.AmperesPerMicrosecond / this.SumDifferenceCurrent.Amperes ) );

            // The key's MaximumResistance value as a percentage of the nominal drop; for example,
            // 10 mV over 2 V gives 0.5%.
            string expectedVoltageDrop             = UnitHelpers.FormatQuantity( RatioUnit.Percent, circuitType.MaximumResistance.Volts / this.ExpectedVoltageDrop.Volts * 100d, 4 );
            // Share of the total current that is difference current; for example, 1.8 A of 5.0 A
            // gives 36%.
            string expectedResistance              = UnitHelpers.FormatQuantity( RatioUnit.Percent, this.SumDifferenceCurrent.Amperes / this.SumTotalCurrent.Amperes * 100d, 4 );
            string expectedResistance_microseconds = UnitHelpers.FormatQuantity( DurationUnit.Microsecond, this.BrushPeriod.Microseconds, 4 );

            // Values are matched to VisualizationGridLine's four columns by position.
            this.VisualizationGridLine.AppendNode(
                new object[]
                {
                    this.SelectedKey,
                    expectedVoltageDrop,
                    expectedResistance,
                    expectedResistance_microseconds
                },
                null
            );
        }

        // An empty grid means there is no parameter set to derive limits from.
        if ( this.GridLine.Nodes.Count == 0 )
            return;

        // Reads the cell text rather than the table, so an edited variance takes effect. The text
        // must be in a form Ratio.Parse accepts under the invariant culture.
        Ratio resistanceVarianceRatio   = Ratio.Parse( ( this.GridLine.Nodes[ 0 ][ StringResolver.GetString( -1079634544 ) ] as string ), System.Globalization.CultureInfo.InvariantCulture );
        Ratio resistanceHumidumVarRatio = Ratio.Parse( ( this.GridLine.Nodes[ 0 ][ StringResolver.GetString( -1079634523 ) ] as string ), System.Globalization.CultureInfo.InvariantCulture );
        // Absolute band widths in volts; for example, 2.0 V with 3% gives 0.06 V.
        double resistanceVarianceData   = this.ExpectedVoltageDrop.Volts * ( resistanceVarianceRatio.Percent / 100d );
        double resistanceHumidumVarData = this.ExpectedVoltageDrop.Volts * ( resistanceHumidumVarRatio.Percent / 100d );
        string nominalVoltageString     = UnitHelpers.FormatQuantity( ElectricPotentialUnit.Volt, this.ExpectedVoltageDrop.Volts, 4 );
        // With the example above, the limits become 1.94 V and 2.06 V after rounding to three
        // decimals.
        string minimumResistanceString  = UnitHelpers.FormatQuantity( ElectricPotentialUnit.Volt, Math.Round( this.ExpectedVoltageDrop.Volts - resistanceVarianceData, 3 ), 4 );
        string maximumResistanceString  = UnitHelpers.FormatQuantity( ElectricPotentialUnit.Volt, Math.Round( this.ExpectedVoltageDrop.Volts + resistanceHumidumVarData, 3 ), 4 );
        // The limits are parsed back from the formatted strings, so the stored values match the
        // label text.
        this.ExpectedMinimumVoltageLimit = ElectricPotential.Parse( minimumResistanceString, System.Globalization.CultureInfo.InvariantCulture );
        this.ExpectedMaximumVoltageLimit = ElectricPotential.Parse( maximumResistanceString, System.Globalization.CultureInfo.InvariantCulture );
        this.FullLoadLabel.Text = StringResolver.GetString( -1079650910 ) + nominalVoltageString;
        this.BrushLabel.Text = StringResolver.GetString( -1079634726 ) + minimumResistanceString + StringResolver.GetString( -1079747331 ) + maximumResistanceString;
    }

    /// <summary>
    ///     Validates the <see cref="TestParameters" /> limits.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void gridLines_ValidatingEditor( object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e )
    {
        // The focused column decides which quantity the typed value is checked against.
        string columnName = this.GridLine.FocusedColumn.FieldName;

        // Editing the designation is always refused. Any other column must be registered in
        // _quantityTable, and text that cannot be converted marks the edit invalid.
        if ( columnName == StringResolver.GetString( -1079687055 )
             || !UnitHelpers.TryConvertDecimal( this._quantityTable[ columnName ], e.Value, out decimal number ) )
        {
            e.Valid = false;

            return;
        }

        // Replaces the typed value with the normalized text before it is committed, which is what
        // CalculateBrush later parses.
        e.Value = UnitHelpers.FormatDecimal( this._quantityTable[ columnName ], number );
    }

    private void btnAccept_Click( object sender, EventArgs e )
    {
        // The public result fields keep the values from the last CalculateBrush call.
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    /// <summary>
    ///     Marks the cell as edited when its value is changed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void gridLines_CellValueChanged( object sender, CellValueChangedEventArgs e )
    {
        // Records each edited cell once; the recalculation then keeps the same key and recomputes
        // the limits from the edited row.
        if ( !this.brushDataResult.Contains( e.Column.FieldName, e.Node.Id ) )
            this.brushDataResult.Add( e.Column.FieldName, e.Node.Id );

        this.CalculateBrush();
    }

    /// <summary>
    ///     Modifies the appearance of the edited row's cells.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void gridLines_NodeCellStyle( object sender, GetCustomNodeCellStyleEventArgs e )
    {
        // Cells recorded in brushDataResult are drawn in blue.
        if ( this.brushDataResult.Contains( e.Column.FieldName, e.Node.Id ) )
            e.Appearance.ForeColor = Color.DodgerBlue;
    }

    private void gridLines_PopupMenuShowing( object sender, PopupMenuShowingEventArgs e )
    {
        // The point where the menu opened, kept for copyContent_Click.
        this.mousePosition = e.Point;
        // Adds the restore item each time the menu is shown.
        e.Menu.Items.Add( new DevExpress.Utils.Menu.DXMenuItem( StringResolver.GetString( -1079634716 ), this.copyContent_Click, IconResources.GetCopyIcon(), DevExpress.Utils.Menu.DXMenuItemPriority.Normal ) );
    }

    /// <summary>
    /// Writes the table value for the selected key back into the clicked cell and clears its edit
    /// mark.
    /// </summary>
    private void copyContent_Click( object sender, EventArgs e )
    {
        TreeListHitInfo hitInfo = this.GridLine.CalcHitInfo( this.mousePosition );

        // Does nothing unless the saved point lies on a cell and the selected key has a parameter
        // set.
        if ( hitInfo == null || hitInfo.HitInfoType != HitInfoType.Cell || !this._brushTypeTable.TryGetValue( this.SelectedKey, out TestParameters circuitType ) )
            return;

        string fieldName = hitInfo.Column.FieldName;

        // Each of the five parameter columns restores its own field; the designation column
        // matches no branch and is left unchanged.
        if ( fieldName == StringResolver.GetString( -1079634544 ) )
            hitInfo.Node[ hitInfo.Column.FieldName ] = UnitHelpers.FormatQuantity( RatioUnit.Percent, circuitType.ResistanceVariancePercentage.Percent, 4 );
        else if ( fieldName == StringResolver.GetString( -1079634523 ) )
            hitInfo.Node[ hitInfo.Column.FieldName ] = UnitHelpers.FormatQuantity( RatioUnit.Percent, circuitType.ResistanceHumidumVariancePercentage.Percent, 4 );
        else if ( fieldName == StringResolver.GetString( -1079634502 ) )
            hitInfo.Node[ hitInfo.Column.FieldName ] = UnitHelpers.FormatQuantity( ElectricCurrentGradientUnit.AmperePerMicrosecond, circuitType.MinimumCurrentDensity.AmperesPerMicrosecond, 4 );
        else if ( fieldName == StringResolver.GetString( -1079655104 ) )
            hitInfo.Node[ hitInfo.Column.FieldName ] = UnitHelpers.FormatQuantity( ElectricResistanceUnit.Milliohm, circuitType.MinimumResistance.Milliohms, 4 );
        else if ( fieldName == StringResolver.GetString( -1079634610 ) )
            hitInfo.Node[ hitInfo.Column.FieldName ] = UnitHelpers.FormatQuantity( ElectricPotentialUnit.Microvolt, circuitType.MaximumResistance.Microvolts, 4 );

        // Removing the mark returns the cell to the default text colour on the next redraw.
        this.brushDataResult.Remove( hitInfo.Column.FieldName, hitInfo.Node.Id );
    }

    public override System.ComponentModel.ISite Site
    {
        get { return base.Site; }
        // Besides storing the site, each assignment is passed to SiteHelper.Register.
        set
        {
            base.Site = value;
            SiteHelper.Register( value );
        }
    }

    protected override void Dispose( bool disposing )
    {
        // Only the managed component container is disposed here, and only when called from Dispose
        // rather than a finalizer.
        if ( disposing && ( this.components != null ) )
            this.components.Dispose();

        base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.gridTypes = new DevExpress.XtraTreeList.TreeList();
        this.gridType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.colMax = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.colCurDen = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.colMinCur = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.colMinAmp = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.colAmpRat = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.containerControl1 = new DevExpress.XtraEditors.GroupControl();
        this.imageBox1 = new DevExpress.XtraEditors.SvgImageBox();
        this.InvisibleLabel = new DevExpress.XtraEditors.CheckEdit();
        this.primaryLoadBox = new DevExpress.XtraEditors.PanelControl();
        this.FullLoadLabel = new DevExpress.XtraEditors.LabelControl();
        this.BrushLabel = new DevExpress.XtraEditors.LabelControl();
        this.circuitLoadBox = new DevExpress.XtraEditors.PanelControl();
        this.TotalLoadLabel = new DevExpress.XtraEditors.LabelControl();
        this.InvisibleAmperageLabel = new DevExpress.XtraEditors.LabelControl();
        this.VisibleLoadLabel = new DevExpress.XtraEditors.LabelControl();
        this.btnAccept = new DevExpress.XtraEditors.SimpleButton();
        this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
        this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
        this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
        this.GridLine = new DevExpress.XtraTreeList.TreeList();
        this.designationColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.resitorVarColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.humiVarColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.minCurrentDensity = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.minResColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.maxResColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.resistancePlot = new DevExpress.XtraTab.XtraTabPage();
        this.VisualizationGridLine = new DevExpress.XtraTreeList.TreeList();
        this.expectedVoltage = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.expectedMaxResFactor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.brushSelectionFor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        this.expectedResTimeLoad = new DevExpress.XtraTreeList.Columns.TreeListColumn();
        ( (System.ComponentModel.ISupportInitialize) this.gridTypes ).BeginInit();
        ( (System.ComponentModel.ISupportInitialize) this.containerControl1 ).BeginInit();
        this.containerControl1.SuspendLayout();
        ( (System.ComponentModel.ISupportInitialize) this.imageBox1 ).BeginInit();
        ( (System.ComponentModel.ISupportInitialize) this.InvisibleLabel.Properties ).BeginInit();
        ( (System.ComponentModel.ISupportInitialize) this.primaryLoadBox ).BeginInit();
        this.primaryLoadBox.SuspendLayout();
        ( (System.ComponentModel.ISupportInitialize) this.circuitLoadBox ).BeginInit();
        this.circuitLoadBox.SuspendLayout();
        ( (System.ComponentModel.ISupportInitialize) this.xtraTabControl1 ).BeginInit();
        this.xtraTabControl1.SuspendLayout();
        this.xtraTabPage1.SuspendLayout();
        this.xtraTabPage2.SuspendLayout();
        ( (System.ComponentModel.ISupportInitialize) this.GridLine ).BeginInit();
        this.resistancePlot.SuspendLayout();
        ( (System.ComponentModel.ISupportInitialize) this.VisualizationGridLine ).BeginInit();
        this.SuspendLayout();
        // 
        // gridTypes
        // 
        this.gridTypes.Columns.AddRange(
            new DevExpress.XtraTreeList.Columns.TreeListColumn[]
            {
                this.gridType,
                this.colMax,
                this.colCurDen,
                this.colMinCur,
                this.colMinAmp,
                this.colAmpRat
            }
        );
        this.gridTypes.CustomizationFormBounds = new System.Drawing.Rectangle( 528, 184, 252, 266 );
        this.gridTypes.Dock = System.Windows.Forms.DockStyle.Fill;
        this.gridTypes.Location = new System.Drawing.Point( 0, 0 );
        this.gridTypes.Name = StringResolver.GetString( -1079634696 );
        this.gridTypes.OptionsBehavior.Editable = false;
        this.gridTypes.OptionsCustomization.AllowBandMoving = false;
        this.gridTypes.OptionsCustomization.AllowColumnMoving = false;
        this.gridTypes.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridTypes.OptionsCustomization.AllowSort = false;
        this.gridTypes.OptionsView.RootCheckBoxStyle = DevExpress.XtraTreeList.NodeCheckBoxStyle.Radio;
        this.gridTypes.Size = new System.Drawing.Size( 558, 160 );
        this.gridTypes.TabIndex = 0;
        this.gridTypes.NodeChanged += new DevExpress.XtraTreeList.NodeChangedEventHandler( this.gridTypes_NodeChanged );
        // 
        // gridType
        // 
        this.gridType.Caption = StringResolver.GetString( -1079687055 );
        this.gridType.FieldName = StringResolver.GetString( -1079687055 );
        this.gridType.Name = StringResolver.GetString( -1079649022 );
        this.gridType.Visible = true;
        this.gridType.VisibleIndex = 0;
        this.gridType.Width = 84;
        // 
        // colMax
        // 
        this.colMax.Caption = StringResolver.GetString( -1079648858 );
        this.colMax.FieldName = StringResolver.GetString( -1079648858 );
        this.colMax.Name = StringResolver.GetString( -1079634810 );
        this.colMax.Visible = true;
        this.colMax.VisibleIndex = 1;
        this.colMax.Width = 93;
        // 
        // colCurDen
        // 
        this.colCurDen.Caption = StringResolver.GetString( -1079634794 );
        this.colCurDen.FieldName = StringResolver.GetString( -1079634794 );
        this.colCurDen.Name = StringResolver.GetString( -1079634776 );
        this.colCurDen.Visible = true;
        this.colCurDen.VisibleIndex = 2;
        this.colCurDen.Width = 96;
        // 
        // colMinCur
        // 
        this.colMinCur.Caption = StringResolver.GetString( -1079634762 );
        this.colMinCur.FieldName = StringResolver.GetString( -1079634762 );
        this.colMinCur.Name = StringResolver.GetString( -1079634871 );
        this.colMinCur.Visible = true;
        this.colMinCur.VisibleIndex = 3;
        this.colMinCur.Width = 81;
        // 
        // colMinAmp
        // 
        this.colMinAmp.Caption = StringResolver.GetString( -1079634854 );
        this.colMinAmp.FieldName = StringResolver.GetString( -1079634854 );
        this.colMinAmp.Name = StringResolver.GetString( -1079634834 );
        this.colMinAmp.Visible = true;
        this.colMinAmp.VisibleIndex = 4;
        this.colMinAmp.Width = 79;
        // 
        // colAmpRat
        // 
        this.colAmpRat.Caption = StringResolver.GetString( -1079634848 );
        this.colAmpRat.FieldName = StringResolver.GetString( -1079634848 );
        this.colAmpRat.Name = StringResolver.GetString( -1079634830 );
        this.colAmpRat.Visible = true;
        this.colAmpRat.VisibleIndex = 5;
        this.colAmpRat.Width = 100;
        // 
        // containerControl1
        // 
        this.containerControl1.Controls.Add( this.imageBox1 );
        this.containerControl1.Controls.Add( this.InvisibleLabel );
        this.containerControl1.Controls.Add( this.primaryLoadBox );
        this.containerControl1.Controls.Add( this.circuitLoadBox );
        this.containerControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.containerControl1.Location = new System.Drawing.Point( 0, 183 );
        this.containerControl1.Name = StringResolver.GetString( -1079634942 );
        this.containerControl1.Size = new System.Drawing.Size( 560, 82 );
        this.containerControl1.TabIndex = 1;
        this.containerControl1.Text = StringResolver.GetString( -1079634596 );
        // 
        // imageBox1
        // 
        this.imageBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.imageBox1.Location = new System.Drawing.Point( 132, 23 );
        this.imageBox1.Name = StringResolver.GetString( -1079634923 );
        this.imageBox1.Size = new System.Drawing.Size( 309, 57 );
        this.imageBox1.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
        this.imageBox1.SvgImage = IconResources.GetFormIcon();
        this.imageBox1.TabIndex = 10;
        this.imageBox1.Text = StringResolver.GetString( -1079634923 );
        // 
        // InvisibleLabel
        // 
        this.InvisibleLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        this.InvisibleLabel.Location = new System.Drawing.Point( 409, 2 );
        this.InvisibleLabel.Name = StringResolver.GetString( -1079634910 );
        this.InvisibleLabel.Properties.Caption = StringResolver.GetString( -1079634894 );
        this.InvisibleLabel.Properties.ReadOnly = true;
        this.InvisibleLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
        this.InvisibleLabel.Size = new System.Drawing.Size( 149, 18 );
        this.InvisibleLabel.TabIndex = 6;
        // 
        // primaryLoadBox
        // 
        this.primaryLoadBox.AutoSize = true;
        this.primaryLoadBox.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.primaryLoadBox.Controls.Add( this.FullLoadLabel );
        this.primaryLoadBox.Controls.Add( this.BrushLabel );
        this.primaryLoadBox.Dock = System.Windows.Forms.DockStyle.Left;
        this.primaryLoadBox.Location = new System.Drawing.Point( 2, 23 );
        this.primaryLoadBox.Name = StringResolver.GetString( -1079632939 );
        this.primaryLoadBox.Size = new System.Drawing.Size( 130, 57 );
        this.primaryLoadBox.TabIndex = 9;
        // 
        // FullLoadLabel
        // 
        this.FullLoadLabel.Location = new System.Drawing.Point( 3, 3 );
        this.FullLoadLabel.Name = StringResolver.GetString( -1079632927 );
        this.FullLoadLabel.Size = new System.Drawing.Size( 62, 13 );
        this.FullLoadLabel.TabIndex = 0;
        this.FullLoadLabel.Text = StringResolver.GetString( -1079634607 );
        // 
        // BrushLabel
        // 
        this.BrushLabel.Location = new System.Drawing.Point( 3, 22 );
        this.BrushLabel.Name = StringResolver.GetString( -1079632907 );
        this.BrushLabel.Size = new System.Drawing.Size( 124, 13 );
        this.BrushLabel.TabIndex = 4;
        this.BrushLabel.Text = StringResolver.GetString( -1079634562 );
        // 
        // circuitLoadBox
        // 
        this.circuitLoadBox.AutoSize = true;
        this.circuitLoadBox.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        this.circuitLoadBox.Controls.Add( this.TotalLoadLabel );
        this.circuitLoadBox.Controls.Add( this.InvisibleAmperageLabel );
        this.circuitLoadBox.Controls.Add( this.VisibleLoadLabel );
        this.circuitLoadBox.Dock = System.Windows.Forms.DockStyle.Right;
        this.circuitLoadBox.Location = new System.Drawing.Point( 441, 23 );
        this.circuitLoadBox.Name = StringResolver.GetString( -1079650415 );
        this.circuitLoadBox.Size = new System.Drawing.Size( 117, 57 );
        this.circuitLoadBox.TabIndex = 7;
        // 
        // TotalLoadLabel
        // 
        this.TotalLoadLabel.Location = new System.Drawing.Point( 7, 41 );
        this.TotalLoadLabel.Name = StringResolver.GetString( -1079633020 );
        this.TotalLoadLabel.Size = new System.Drawing.Size( 90, 13 );
        this.TotalLoadLabel.TabIndex = 8;
        this.TotalLoadLabel.Text = StringResolver.GetString( -1079633001 );
        // 
        // InvisibleAmperageLabel
        // 
        this.InvisibleAmperageLabel.Location = new System.Drawing.Point( 7, 22 );
        this.InvisibleAmperageLabel.Name = StringResolver.GetString( -1079632962 );
        this.InvisibleAmperageLabel.Size = new System.Drawing.Size( 107, 13 );
        this.InvisibleAmperageLabel.TabIndex = 7;
        this.InvisibleAmperageLabel.Text = StringResolver.GetString( -1079633073 );
        // 
        // VisibleLoadLabel
        // 
        this.VisibleLoadLabel.Location = new System.Drawing.Point( 7, 3 );
        this.VisibleLoadLabel.Name = StringResolver.GetString( -1079633068 );
        this.VisibleLoadLabel.Size = new System.Drawing.Size( 92, 13 );
        this.VisibleLoadLabel.TabIndex = 2;
        this.VisibleLoadLabel.Text = StringResolver.GetString( -1079633050 );
        // 
        // btnAccept
        // 
        this.btnAccept.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.btnAccept.Location = new System.Drawing.Point( 0, 265 );
        this.btnAccept.Name = StringResolver.GetString( -1079633140 );
        this.btnAccept.Size = new System.Drawing.Size( 560, 23 );
        this.btnAccept.TabIndex = 2;
        this.btnAccept.Text = StringResolver.GetString( -1079687584 );
        this.btnAccept.Click += new System.EventHandler( this.btnAccept_Click );
        // 
        // xtraTabControl1
        // 
        this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.xtraTabControl1.Location = new System.Drawing.Point( 0, 0 );
        this.xtraTabControl1.Name = StringResolver.GetString( -1079654953 );
        this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
        this.xtraTabControl1.Size = new System.Drawing.Size( 560, 183 );
        this.xtraTabControl1.TabIndex = 1;
        this.xtraTabControl1.TabPages.AddRange( new DevExpress.XtraTab.XtraTabPage[] { this.xtraTabPage1, this.xtraTabPage2, this.resistancePlot } );
        // 
        // xtraTabPage1
        // 
        this.xtraTabPage1.Controls.Add( this.gridTypes );
        this.xtraTabPage1.Name = StringResolver.GetString( -1079633122 );
        this.xtraTabPage1.Size = new System.Drawing.Size( 558, 160 );
        this.xtraTabPage1.Text = StringResolver.GetString( -1079633108 );
        // 
        // xtraTabPage2
        // 
        this.xtraTabPage2.Controls.Add( this.GridLine );
        this.xtraTabPage2.Name = StringResolver.GetString( -1079633093 );
        this.xtraTabPage2.Size = new System.Drawing.Size( 558, 160 );
        this.xtraTabPage2.Text = StringResolver.GetString( -1079633213 );
        // 
        // GridLine
        // 
        this.GridLine.Columns.AddRange(
            new DevExpress.XtraTreeList.Columns.TreeListColumn[]
            {
                this.designationColumn,
                this.resitorVarColumn,
                this.humiVarColumn,
                this.minCurrentDensity,
                this.minResColumn,
                this.maxResColumn
            }
        );
        this.GridLine.Dock = System.Windows.Forms.DockStyle.Fill;
        this.GridLine.Location = new System.Drawing.Point( 0, 0 );
        this.GridLine.Name = StringResolver.GetString( -1079633172 );
        this.GridLine.Size = new System.Drawing.Size( 558, 160 );
        this.GridLine.TabIndex = 0;
        this.GridLine.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler( this.gridLines_NodeCellStyle );
        this.GridLine.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler( this.gridLines_ValidatingEditor );
        this.GridLine.PopupMenuShowing += new DevExpress.XtraTreeList.PopupMenuShowingEventHandler( this.gridLines_PopupMenuShowing );
        this.GridLine.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler( this.gridLines_CellValueChanged );
        // 
        // designationColumn
        // 
        this.designationColumn.Caption = StringResolver.GetString( -1079687055 );
        this.designationColumn.FieldName = StringResolver.GetString( -1079687055 );
        this.designationColumn.Name = StringResolver.GetString( -1079633164 );
        this.designationColumn.Visible = true;
        this.designationColumn.VisibleIndex = 0;
        this.designationColumn.Width = 84;
        // 
        // resitorVarColumn
        // 
        this.resitorVarColumn.Caption = StringResolver.GetString( -1079634544 );
        this.resitorVarColumn.FieldName = StringResolver.GetString( -1079634544 );
        this.resitorVarColumn.Name = StringResolver.GetString( -1079633251 );
        this.resitorVarColumn.Visible = true;
        this.resitorVarColumn.VisibleIndex = 1;
        this.resitorVarColumn.Width = 59;
        // 
        // humiVarColumn
        // 
        this.humiVarColumn.Caption = StringResolver.GetString( -1079634523 );
        this.humiVarColumn.FieldName = StringResolver.GetString( -1079634523 );
        this.humiVarColumn.Name = StringResolver.GetString( -1079633245 );
        this.humiVarColumn.Visible = true;
        this.humiVarColumn.VisibleIndex = 2;
        this.humiVarColumn.Width = 51;
        // 
        // minCurrentDensity
        // 
        this.minCurrentDensity.Caption = StringResolver.GetString( -1079634502 );
        this.minCurrentDensity.FieldName = StringResolver.GetString( -1079634502 );
        this.minCurrentDensity.Name = StringResolver.GetString( -1079633336 );
        this.minCurrentDensity.Visible = true;
        this.minCurrentDensity.VisibleIndex = 3;
        this.minCurrentDensity.Width = 73;
        // 
        // minResColumn
        // 
        this.minResColumn.Caption = StringResolver.GetString( -1079655104 );
        this.minResColumn.FieldName = StringResolver.GetString( -1079655104 );
        this.minResColumn.Name = StringResolver.GetString( -1079633327 );
        this.minResColumn.Visible = true;
        this.minResColumn.VisibleIndex = 4;
        this.minResColumn.Width = 100;
        // 
        // maxResColumn
        // 
        this.maxResColumn.Caption = StringResolver.GetString( -1079634610 );
        this.maxResColumn.FieldName = StringResolver.GetString( -1079634610 );
        this.maxResColumn.Name = StringResolver.GetString( -1079633291 );
        this.maxResColumn.Visible = true;
        this.maxResColumn.VisibleIndex = 5;
        this.maxResColumn.Width = 109;
        // 
        // resistancePlot
        // 
        this.resistancePlot.Controls.Add( this.VisualizationGridLine );
        this.resistancePlot.Name = StringResolver.GetString( -1079633385 );
        this.resistancePlot.Size = new System.Drawing.Size( 558, 160 );
        this.resistancePlot.Text = StringResolver.GetString( -1079633348 );
        // 
        // VisualizationGridLine
        // 
        this.VisualizationGridLine.Columns.AddRange(
            new DevExpress.XtraTreeList.Columns.TreeListColumn[]
            {
                this.expectedVoltage,
                this.expectedMaxResFactor,
                this.brushSelectionFor,
                this.expectedResTimeLoad
            }
        );
        this.VisualizationGridLine.Dock = System.Windows.Forms.DockStyle.Fill;
        this.VisualizationGridLine.Location = new System.Drawing.Point( 0, 0 );
        this.VisualizationGridLine.Name = StringResolver.GetString( -1079633470 );
        this.VisualizationGridLine.OptionsBehavior.Editable = false;
        this.VisualizationGridLine.OptionsCustomization.AllowSort = false;
        this.VisualizationGridLine.Size = new System.Drawing.Size( 558, 160 );
        this.VisualizationGridLine.TabIndex = 0;
        // 
        // expectedVoltage
        // 
        this.expectedVoltage.Caption = StringResolver.GetString( -1079687055 );
        this.expectedVoltage.FieldName = StringResolver.GetString( -1079687055 );
        this.expectedVoltage.Name = StringResolver.GetString( -1079633433 );
        this.expectedVoltage.Visible = true;
        this.expectedVoltage.VisibleIndex = 0;
        this.expectedVoltage.Width = 84;
        // 
        // expectedMaxResFactor
        // 
        this.expectedMaxResFactor.Caption = StringResolver.GetString( -1079633420 );
        this.expectedMaxResFactor.FieldName = StringResolver.GetString( -1079633420 );
        this.expectedMaxResFactor.Name = StringResolver.GetString( -1079633529 );
        this.expectedMaxResFactor.Visible = true;
        this.expectedMaxResFactor.VisibleIndex = 1;
        // 
        // brushSelectionFor
        // 
        this.brushSelectionFor.Caption = StringResolver.GetString( -1079634794 );
        this.brushSelectionFor.FieldName = StringResolver.GetString( -1079634794 );
        this.brushSelectionFor.Name = StringResolver.GetString( -1079633518 );
        this.brushSelectionFor.Visible = true;
        this.brushSelectionFor.VisibleIndex = 2;
        this.brushSelectionFor.Width = 86;
        // 
        // expectedResTimeLoad
        // 
        this.expectedResTimeLoad.Caption = StringResolver.GetString( -1079633476 );
        this.expectedResTimeLoad.FieldName = StringResolver.GetString( -1079633476 );
        this.expectedResTimeLoad.Name = StringResolver.GetString( -1079633587 );
        this.expectedResTimeLoad.Visible = true;
        this.expectedResTimeLoad.VisibleIndex = 3;
        this.expectedResTimeLoad.Width = 90;
        // 
        // ResistorBalanceForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size( 560, 288 );
        this.Controls.Add( this.xtraTabControl1 );
        this.Controls.Add( this.containerControl1 );
        this.Controls.Add( this.btnAccept );
        this.IconOptions.SvgImage = IconResources.GetFormIcon();
        this.MinimumSize = new System.Drawing.Size( 466, 296 );
        this.Name = StringResolver.GetString( -1079633578 );
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = StringResolver.GetString( -1079633578 );
        ( (System.ComponentModel.ISupportInitialize) this.gridTypes ).EndInit();
        ( (System.ComponentModel.ISupportInitialize) this.containerControl1 ).EndInit();
        this.containerControl1.ResumeLayout( false );
        this.containerControl1.PerformLayout();
        ( (System.ComponentModel.ISupportInitialize) this.imageBox1 ).EndInit();
        ( (System.ComponentModel.ISupportInitialize) this.InvisibleLabel.Properties ).EndInit();
        ( (System.ComponentModel.ISupportInitialize) this.primaryLoadBox ).EndInit();
        this.primaryLoadBox.ResumeLayout( false );
        this.primaryLoadBox.PerformLayout();
        ( (System.ComponentModel.ISupportInitialize) this.circuitLoadBox ).EndInit();
        this.circuitLoadBox.ResumeLayout( false );
        this.circuitLoadBox.PerformLayout();
        ( (System.ComponentModel.ISupportInitialize) this.xtraTabControl1 ).EndInit();
        this.xtraTabControl1.ResumeLayout( false );
        this.xtraTabPage1.ResumeLayout( false );
        this.xtraTabPage2.ResumeLayout( false );
        ( (System.ComponentModel.ISupportInitialize) this.GridLine ).EndInit();
        this.resistancePlot.ResumeLayout( false );
        ( (System.ComponentModel.ISupportInitialize) this.VisualizationGridLine ).EndInit();
        this.ResumeLayout( false );
    }

    #endregion
}
