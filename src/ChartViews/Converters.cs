/*
 * Formats chart axis labels and wraps UnitsNet quantities for property editing. KiloLabelFormatter
 * divides each axis value by 1000 and adds a kilohertz suffix. ElectricPotentialObject and
 * FrequencyInfo hold UnitsNet values and mark them with TypeConverter attributes so they can be
 * edited as text. Implicit operators let a bare ElectricPotential and its wrapper stand in for
 * each other.
 */
using System;
using System.ComponentModel;
using DevExpress.Charts.Native;
using UnitsNet;
using DevExpress.Xpf.Charts;

namespace ChartViews
{
    public sealed class KiloLabelFormatter : IAxisLabelFormatter
    {
        public string GetAxisLabelText(object value)
        {
            // The cast unboxes, so the axis must supply boxed doubles or this throws; for example
            // 2500 becomes "2.5 KHz", with the decimal separator from the current culture.
            var newVal = Convert.ToString((double)value / 1000) + " KHz";
            return newVal;
        }
    }
 
}

namespace CalbeRen
{ 
    class ElectricPotentialObject
    {
        public ElectricPotentialObject()
        {
            Voltage = UnitsNet.ElectricPotential.Zero;
        }
        public ElectricPotentialObject(ElectricPotential Value)
        {
            Voltage = Value;

        }
        [TypeConverter(typeof(ElectricPotentialConverter))]
        public ElectricPotential Voltage { get; set; }

        public static implicit operator ElectricPotentialObject(ElectricPotential Value)
        {
            return new ElectricPotentialObject(Value);
        }
        public static implicit operator ElectricPotential(ElectricPotentialObject Value)
        {
            // A null wrapper throws NullReferenceException here, since Voltage is read without a
            // check.
            return Value.Voltage;
        }

        public override string ToString()
        {
            return Voltage.ToString();
        }
    }
    class FrequencyInfo
    {
        public FrequencyInfo()
        {
            Frequency = Frequency.Zero;
            // The parameterless constructor gives a one-microsecond edge time rather than zero.
            EdgeTime = Duration.FromMicroseconds(1);
        }
        public FrequencyInfo(Frequency Frequency, Duration EdgeTime)
        {
            this.Frequency = Frequency;
            this.EdgeTime = EdgeTime;
        }
        [TypeConverter(typeof(FrequencyConverter))]
        public Frequency Frequency { get; set; }
        [TypeConverter(typeof(DurationConverter))]
        public Duration EdgeTime { get; set; }
        public override string ToString()
        {
            // Both quantities print with their own UnitsNet ToString, giving text such as "F=…
            // Tair = …".
            return string.Format("F={0} Tair = {1}",Frequency,EdgeTime);
        }
     

    }
}
