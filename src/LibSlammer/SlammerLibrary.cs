/*
 * Wraps UnitsNet quantities in small mutable classes: electric potential, frequency with an edge
 * time, and ratio. Their properties carry TypeConverter attributes, so component-model code can
 * convert them to and from text. ElectricPotentialObject and RatioObject convert implicitly in
 * both directions with their quantity. Every class starts from a zero quantity when built without
 * arguments.
 */
using System;
using System.ComponentModel;
using UnitsNet;
using ElectricPotentialConverter = UnitsNet.QuantityTypeConverter<UnitsNet.ElectricPotential>;
using FrequencyConverter = UnitsNet.QuantityTypeConverter<UnitsNet.Frequency>;
using RatioConverter = UnitsNet.QuantityTypeConverter<UnitsNet.Ratio>;

namespace LibSlammer {

	internal class ElectricPotentialObject {

		private ElectricPotential potential;

		/// <summary>
		/// The attribute is found through the component model, so TypeDescriptor-based conversion
		/// of this property uses the quantity converter instead of the default for a struct.
		/// </summary>
		[TypeConverter(typeof(ElectricPotentialConverter))]
		public ElectricPotential Voltage {
			get {
				return this.potential;
			}
			set {
				this.potential = value;
			}
		}

		public ElectricPotentialObject() {
			this.Voltage = ElectricPotential.Zero;
		}

		public ElectricPotentialObject(ElectricPotential Value) {
			this.Voltage = Value;
		}

		public static implicit operator ElectricPotentialObject(ElectricPotential Value) {
			ElectricPotentialObject electricPotentialObject = new ElectricPotentialObject(Value);
			return electricPotentialObject;
		}

		/// <summary>
		/// The wrapper is dereferenced here, so converting a null ElectricPotentialObject throws
		/// NullReferenceException.
		/// </summary>
		public static implicit operator ElectricPotential(ElectricPotentialObject Value) {
			return Value.Voltage;
		}

		// Summary:
		//     Returns a string representation.
		public override string ToString() {
			return Voltage.ToString();
		}
	}

	internal class FrequencyInfo {

		private Frequency frq;

		private Duration egt;

		[TypeConverter(typeof(FrequencyConverter))]
		public Frequency Frequency {
			get { return this.frq; }
			set { this.frq = value; }
		}

		/// <summary>
		/// EdgeTime uses DurationConverter rather than one of the QuantityTypeConverter aliases
		/// declared above.
		/// </summary>
		[TypeConverter(typeof(DurationConverter))]
		public Duration EdgeTime {
			get { return this.egt; }
			set { this.egt = value; }
		}

		public FrequencyInfo() {
			this.Frequency = Frequency.Zero;
			// The default edge time is one microsecond, not zero, while the frequency starts at
			// zero.
			this.EdgeTime = Duration.FromMicroseconds(1);
		}

		public FrequencyInfo(Frequency Frequency, Duration EdgeTime) {
			this.Frequency = Frequency;
			this.EdgeTime = EdgeTime;
		}
		public override string ToString() {
			// String.Format is called without a provider, so both quantities are formatted with
			// the current culture.
			return System.String.Format("Frequency = {0}, EdgeTime = {1}", this.Frequency, this.EdgeTime);
		}
	}

	internal class RatioObject {
		Ratio ratio;

		[TypeConverter(typeof(RatioConverter))]
		public Ratio Ratio {
			get { return this.ratio; }
			set { this.ratio = value; }
		}

		public RatioObject() {
			this.Ratio = Ratio.Zero;
		}

		public RatioObject(Ratio Value) {
			this.Ratio = Value;
		}

		public static implicit operator RatioObject(Ratio Value) {
			RatioObject ratioObject = new RatioObject(Value);
			return ratioObject;
		}

		/// <summary>
		/// Like the voltage wrapper, converting a null RatioObject back to Ratio throws
		/// NullReferenceException.
		/// </summary>
		public static implicit operator Ratio(RatioObject Value) {
			return Value.Ratio;
		}

		// Summary:
		//     Returns a string representation.
		public override string ToString() {
			return Ratio.ToString();
		}
	}
}
