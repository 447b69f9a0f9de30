using LibSlammer;
using SlamminGUI.Slamming;
using System;
using UnitsNet;

namespace SlamminGUI
{
    /// <summary>
    /// A class to hold settings for a slamming test with limited mode-specific features (i.e. cannot hold multi-tone, use DynamicResistance etc specific properties). Just a generic container for the shared settings that do not fit into the base <see cref="TestSettings"/> class
    /// </summary>
    public class GenericTestSettings
    {
        /// <summary>
        /// Not assigned here, so a new instance holds Guid.Empty until a caller sets an ID.
        /// </summary>
        public Guid ID;
        /// <summary>
        /// Null until assigned, so callers must check it before enumerating.
        /// </summary>
        public ITypeQuery[] Settings;

        public string Name { get => name; set => name = value; } string name;
        /// <summary>
        /// The operating mode this test is configured to perform
        /// </summary>
        public Slamming.TestMode Mode { get => mode; set => mode = value; } Slamming.TestMode mode;
        /// <value>The device this test is configured for/will run on</value>
        public LSDeviceType Device { get => device; set => device = value; } LSDeviceType device;
        /// <value>Pulse amplitude in amps</value>
        public SweepParameter<ElectricCurrent> Amplitude { get => amplitude; set => amplitude = value; } SweepParameter<ElectricCurrent> amplitude;
        /// <value>A DC current offset to apply to the pulses</value>
        public BoundedValue<ElectricCurrent> Offset { get => offset; set => offset = value; } BoundedValue<ElectricCurrent> offset;
        /// <summary>
        /// OnTime and OffTime are stored apart from Frequency and Duty. For 2 ms on and 8 ms off,
        /// the matching values would be 100 Hz and 20 %.
        /// </summary>
        public BoundedValue<Duration> OnTime { get => onTime; set => onTime = value; } BoundedValue<Duration> onTime;
        public BoundedValue<Duration> OffTime { get => offTime; set => offTime = value; } BoundedValue<Duration> offTime;
        public SweepParameter<Duration> EdgeTime { get => edgeTime; set => edgeTime = value; } SweepParameter<Duration> edgeTime;
        public SweepParameter<Frequency> Frequency { get => frequency; set => frequency = value; } SweepParameter<Frequency> frequency;
        public SweepParameter<Ratio> Duty { get => duty; set => duty = value; } SweepParameter<Ratio> duty;
        /// <summary>
        /// The ushort type limits the count to 0 through 65535.
        /// </summary>
        public BoundedValue<ushort> CaptureCount { get => captureCount; set => captureCount = value; } BoundedValue<ushort> captureCount;
    }
}
