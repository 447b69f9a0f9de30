/*
 * Builds the parameter and formula defaults for dynamic and static load tests from one
 * ParameterSet. Both constructors fill a name-to-value dictionary (MIN_AVERAGE_CURRENT,
 * SLEW_STEPS, IDD, EDC, MAX_LOAD_STEP, MAX_LOAD_RELEASE) from the set's numeric getters, or by
 * parsing its description text when the set has no minimum. The formula strings hold either those
 * key names or the constant "0" and are exposed through read-only properties. The dynamic
 * constructor also seeds a frequency sweep and three duty cycles, and every list-valued property
 * passes through to the public Parameters object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using CalbeRen;
using UnitsNet;

namespace LibSlammer.Data.Settings
{
    partial class DynamicLoadSettings
    {
        /// <summary>
        /// Keyed by the names that the formula strings refer to, so the formula "EDC" names the
        /// entry set from the maximum or the weight below.
        /// </summary>
        private Dictionary<string, double> _Parameters = new Dictionary<string, double>();


        readonly ParameterSet _SocketSettings;

        /// <summary>
        /// Each formula starts as the bare name of a _Parameters key, or "0" where no parameter
        /// applies; the constructor writes the same values again.
        /// </summary>
        private string _EDCFormula = "EDC";
        private string _MaxLoadStepFormula = "MAX_LOAD_STEP";
        private string _MaxLoadReleaseFormula = "MAX_LOAD_RELEASE";
        private string _DurationFormula = "0";
        private string _OffsetEdgeTimeFormula = "0";

        /// <summary>
        /// Backs VIDList, PSIList, Frequencies and DutyCycles; the constructor adds its frequencies
        /// and duty cycles through those properties.
        /// </summary>
        public MeasurementBundle Parameters = new MeasurementBundle();

        public DynamicLoadSettings(ParameterSet SocketSetings)
        {
            _SocketSettings = SocketSetings;

            // A missing minimum selects the text path. The description is split on ", " and on the
            // separator returned by StringResolver, empty pieces are dropped, and the first two
            // pieces are parsed as doubles. For "0.5, 4" this gives MIN_AVERAGE_CURRENT 0.5 and
            // SLEW_STEPS 4, so the description must yield at least two numeric pieces.
            if (_SocketSettings.GetMinimum() == null)
            {
                var _sliipingparams = _SocketSettings.GetDescription()?.Split(new string[] { ", ", StringResolver.GetString(-1079744733) }, StringSplitOptions.RemoveEmptyEntries);
                _Parameters["MIN_AVERAGE_CURRENT"] = double.Parse(_sliipingparams[0]);
                _Parameters["SLEW_STEPS"] = double.Parse(_sliipingparams[1]);
            }
            else
            {
                // GetMinimum returns a nullable value, so ?? 0 turns it into the double the
                // dictionary stores.
                _Parameters["MIN_AVERAGE_CURRENT"] = _SocketSettings.GetMinimum() ?? 0;
                _Parameters["SLEW_STEPS"] = _SocketSettings.GetMinimum() ?? 0;
            }

            _Parameters["IDD"] = _SocketSettings.GetWeight();
            // EDC takes the maximum when one is set, otherwise the weight, which is the same value
            // stored as IDD.
            _Parameters["EDC"] = _SocketSettings?.GetMaximum() ?? _SocketSettings.GetWeight();
            _Parameters["MAX_LOAD_STEP"] = _SocketSettings.GetOffset();
            _Parameters["MAX_LOAD_RELEASE"] = _SocketSettings.GetScale();

            _EDCFormula = "EDC";
            _MaxLoadStepFormula = "MAX_LOAD_STEP";
            _MaxLoadReleaseFormula = "MAX_LOAD_RELEASE";
            _DurationFormula = "0";
            _OffsetEdgeTimeFormula = "0";

            // Sweeps from 1 kHz up to but not including 500 kHz with a step that grows with
            // frequency. It uses 1 kHz steps for 1–9 kHz and 10 kHz steps for 10–90 kHz, both
            // paired with 1 µs, then 20 kHz steps for 100–480 kHz paired with 500 ns, giving 9 + 9
            // + 20 = 38 entries. The last branch matches whenever the loop condition holds, so
            // every pass advances the frequency.
            Frequency cfrequency = Frequency.FromKilohertz(1);
            while (cfrequency < Frequency.FromKilohertz(500))
            {
                if (cfrequency < Frequency.FromKilohertz(10))
                {
                    this.Frequencies.Add(new FrequencyInfo(cfrequency, Duration.FromMicroseconds(1)));
                    cfrequency += Frequency.FromKilohertz(1);
                }
                else if (cfrequency < Frequency.FromKilohertz(100))
                {
                    this.Frequencies.Add(new FrequencyInfo(cfrequency, Duration.FromMicroseconds(1)));
                    cfrequency += Frequency.FromKilohertz(10);
                }
                else if (cfrequency < Frequency.FromKilohertz(500))
                {
                    this.Frequencies.Add(new FrequencyInfo(cfrequency, Duration.FromNanoseconds(500)));
                    cfrequency += Frequency.FromKilohertz(20);
                }
            }
            // Default duty cycles of 25, 50 and 75 percent, added after the frequency sweep.
            DutyCycles.Add(Ratio.FromPercent(25));
            DutyCycles.Add(Ratio.FromPercent(50));
            DutyCycles.Add(Ratio.FromPercent(75));
        }

        /// <summary>
        /// Category and Description come from System.ComponentModel; property grids use them to
        /// group and caption these read-only values.
        /// </summary>
        [Category("Current")]
        [Description("")]
        public string EDCFormula
        {
            get { return this._EDCFormula; }
        }
        [Category("Current")]
        [Description("")]
        public string MaxLoadStepFormula
        {
            get { return this._MaxLoadStepFormula; }
        }
        [Category("Current")]
        [Description("")]
        public string MaxLoadReleaseFormula
        {
            get { return this._MaxLoadReleaseFormula; }
        }
        [Category("Voltage")]
        [Description("The voltages to run the test at")]
        public List<ElectricPotentialObject> VIDList
        {
            get { return this.Parameters.GetPotentials(); }
        }
        [Category("Voltage")]
        [Description("")]
        public List<byte> PSIList
        {
            get { return this.Parameters.GetBytes(); }
        }
        [Category("Time")]
        [Description("The length of the waveform")]
        public string DurationFormula
        {
            get { return this._DurationFormula; }
        }
        [Category("Time")]
        [Description("The time it takes the offset to adjust to a new value")]
        public string OffsetEdgeTimeFormula
        {
            get { return this._OffsetEdgeTimeFormula; }
        }
        [Category("Time")]
        [Description("")]
        public List<FrequencyInfo> Frequencies
        {
            get { return this.Parameters.GetFrequencies(); }
        }
        [Category("Time")]
        [Description("")]
        public List<RatioObject> DutyCycles
        {
            get { return this.Parameters.GetRatios(); }
        }
    }
    partial class StaticLoadSettings
    {
        /// <summary>
        /// Same parameter keys as the dynamic settings, filled by the same logic in the constructor
        /// below.
        /// </summary>
        private Dictionary<string, double> _Parameters = new Dictionary<string, double>();
            

        readonly ParameterSet _SocketSettings;

        /// <summary>
        /// MaxCurrentFormula names the IDD entry, so the maximum current follows the set's weight;
        /// the other formulas are the constant "0".
        /// </summary>
        private string _MinCurrentFormula = "0";
        private string _MaxCurrentFormula = "IDD";
        private string _StepCurrentFormula = "0";
        private string _DurationFormula = "0";
        private string _EdgeFormula = "0";

        public StaticLoadParameters Parameters = new StaticLoadParameters();

        public StaticLoadSettings(ParameterSet SocketSetings)
        {
            _SocketSettings = SocketSetings;

            // Same branching as the dynamic constructor: with no minimum, the description must
            // hold two separated numbers for the minimum average current and the slew steps.
            if (_SocketSettings.GetMinimum() == null)
            {
                var _sliipingparams = _SocketSettings.GetDescription()?.Split(new string[] { ", ", StringResolver.GetString(-1079744733) }, StringSplitOptions.RemoveEmptyEntries);
                _Parameters["MIN_AVERAGE_CURRENT"] = double.Parse(_sliipingparams[0]);
                _Parameters["SLEW_STEPS"] = double.Parse(_sliipingparams[1]);
            }
            else
            {
                _Parameters["MIN_AVERAGE_CURRENT"] = _SocketSettings.GetMinimum() ?? 0;
                _Parameters["SLEW_STEPS"] = _SocketSettings.GetMinimum() ?? 0;
            }

            _Parameters["IDD"] = _SocketSettings.GetWeight();
            _Parameters["EDC"] = _SocketSettings?.GetMaximum() ?? _SocketSettings.GetWeight();
            _Parameters["MAX_LOAD_STEP"] = _SocketSettings.GetOffset();
            _Parameters["MAX_LOAD_RELEASE"] = _SocketSettings.GetScale();


            // Re-applies the field defaults; unlike the dynamic constructor, this one seeds no
            // frequency or duty-cycle lists.
            _MinCurrentFormula = "0";
            _MaxCurrentFormula = "IDD";
            _StepCurrentFormula = "0";
            _DurationFormula = "0";
            _EdgeFormula = "0";
        }


        [Category("Voltage")]
        [Description("The voltages to run the test at")]
        public List<ElectricPotentialObject> VIDList
        {
            get { return this.Parameters.GetPotentials(); }
        }
        [Category("Voltage")]
        [Description("")]
        public List<byte> PSIList
        {
            get { return this.Parameters.GetBytes(); }
        }
        [Category("Current")]
        [Description("")]
        public string MinCurrentFormula
        {
            get { return this._MinCurrentFormula; }
        }
        [Category("Current")]
        [Description("")]
        public string MaxCurrentFormula
        {
            get { return this._MaxCurrentFormula; }
        }
        [Category("Current")]
        [Description("")]
        public string StepCurrentFormula
        {
            get { return this._StepCurrentFormula; }
        }
        [Category("Time")]
        [Description("The length of the waveform")]
        public string DurationFormula
        {
            get { return this._DurationFormula; }
        }
        [Category("Time")]
        [Description("The length of the waveform")]
        public string EdgeFormula
        {
            get { return this._EdgeFormula; }
        }
    }
}
