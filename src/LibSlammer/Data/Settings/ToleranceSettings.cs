/*
 * Holds voltage tolerance formulas and margins read from a ToleranceSource. The constructor copies
 * the nominal and AC min/max strings directly and splits the DC string into a minimum and a
 * maximum. It then converts the load-line text into an ElectricResistance when it can and copies
 * the marginal settings. A null source leaves every property at its default, and the voltage,
 * current and marginal-voltage properties are plain settable values the constructor never touches.
 */
using System;
using IndexRange;
using UnitsNet;
using UnitsNet.Units;

namespace LibSlammer.Data.Settings
{
    class ToleranceSettings
    {
        readonly ToleranceSource _ToleranceSettings;

        public ToleranceSettings(ToleranceSource ToleranceSettings)
        {
            // With a null source the AC and DC formulas stay "0", NominalFormula stays null and
            // _ToleranceSettings stays null.
            if (ToleranceSettings == null)
                return;

            _ToleranceSettings = ToleranceSettings;

            this.NominalFormula = _ToleranceSettings.GetNominal();

            this.MinACFormula = _ToleranceSettings.GetAcMin();
            this.MaxACFormula = _ToleranceSettings.GetAcMax();

            // Splitting on ", -", which is tried before ", ", strips the sign from a negative
            // second value: "0.05, -0.03" and "0.05, 0.03" both give MinDCFormula "0.05" and
            // MaxDCFormula "0.03". The DC string needs at least two non-empty pieces.
            var _dcsplit = _ToleranceSettings.GetDc().Split(new string[] { ", -", ", " }, StringSplitOptions.RemoveEmptyEntries);
            this.MinDCFormula = _dcsplit[0];
            this.MaxDCFormula = _dcsplit[1];

            // The load line is normalized by converting it to a decimal and formatting it back
            // before ElectricResistance.Parse; if the conversion fails, LL_SLOPE keeps its default
            // value.
            if (UnitHelpers.TryConvertDecimal(ElectricResistance.Info, _ToleranceSettings.GetLoadLine(), out decimal value))
            {
                var loadslopestr = UnitHelpers.FormatDecimal(ElectricResistance.Info, value);
                this.LL_SLOPE = ElectricResistance.Parse(loadslopestr);
            }

            this.MarginalMax = _ToleranceSettings.marginalMax;
            this.MarginalMin = _ToleranceSettings.marginalMin;
            this.SymmetricalMargin = _ToleranceSettings.symmetricalMargin;
        }

        private string nominal;

        public string NominalFormula
        {
            get { return nominal; }
            set { nominal = value; }
        }

        private string _MinACFormula = "0";
        public string MinACFormula
        {
            get { return this._MinACFormula; }
            set { _MinACFormula = value; }
        }

        private string _MaxACFormula = "0";
        public string MaxACFormula
        {
            get { return this._MaxACFormula; }
            set { _MaxACFormula = value; }
        }

        private string _MinDCFormula = "0";
        public string MinDCFormula
        {
            get { return this._MinDCFormula; }
            set { _MinDCFormula = value; }
        }

        private string _MaxDCFormula = "0";
        public string MaxDCFormula
        {
            get { return this._MaxDCFormula; }
            set { _MaxDCFormula = value; }
        }

        private ElectricResistance loadline;
        public ElectricResistance LL_SLOPE
        {
            get { return this.loadline; }
            set { loadline = value; }
        }


        private double marginalmax = 0;
        public double MarginalMax
        {
            get { return this.marginalmax; }
            set { this.marginalmax = value; }
        }

        private double marginalmin = 0;
        public double MarginalMin
        {
            get { return this.marginalmin; }
            set { this.marginalmin = value; }
        }

        /// <summary>
        /// Not set by the constructor, so both marginal voltages start at 0 V until a caller
        /// assigns them.
        /// </summary>
        private ElectricPotential marginalmaxvoltage = ElectricPotential.FromVolts(0);
        public ElectricPotential MarginalMaxVoltage
        {
            get { return this.marginalmaxvoltage; }
            set { this.marginalmaxvoltage = value; }
        }

        private ElectricPotential marginalminvoltage = ElectricPotential.FromVolts(0);
        public ElectricPotential MarginalMinVoltage
        {
            get { return this.marginalminvoltage; }
            set { this.marginalminvoltage = value; }
        }

        private bool symmetricalmargin = false;
        public bool SymmetricalMargin
        {
            get { return this.symmetricalmargin; }
            set { this.symmetricalmargin = value; }
        }

        /// <summary>
        /// VID and IDD are not set by the constructor and start at their default values.
        /// </summary>
        ElectricPotential vid;
        public ElectricPotential VID
        {
            get { return this.vid; }
            set { this.vid = value; }
        }

        ElectricCurrent idd;
        public ElectricCurrent IDD
        {
            get { return this.idd; }
            set { this.idd = value; }
        }
    }
}
