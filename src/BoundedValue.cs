/*
 * Holds a comparable value with a minimum, maximum, precision and a SweepSettings unit, plus
 * caller-supplied delegates that read and write it in binary form. SetValue refuses changes while
 * the LockSource reports locked. Only when a LockSource is attached does it also reject values
 * outside the range. SetRange clamps the current value into a new range, and TryParseText turns
 * text into a value through unit-aware or plain conversion.
 */
using System;
using System.IO;

public class BoundedValue<T> : ITypeQuery where T : IComparable<T> {
	protected const decimal Tolerance = 0.000000001m;

	protected IDeviceCapabilities LockSource;
	private T value;
	private T maximum;
	private T minimum;
	public Func<BinaryReader, T> ReadValue;
	public Action<BinaryWriter, T> WriteValue;
	private SweepSettings unit;
	private uint precision = 10u;

	public BoundedValue() {
	}

	public BoundedValue(BoundedValue<T> source) {
		this.CopyFrom(source);
	}

	public T GetMaximum() => this.maximum;

	private void SetMaximum(T maximum) {
		this.maximum = maximum;
	}

	public T GetMinimum() => this.minimum;

	private void SetMinimum(T minimum) {
		this.minimum = minimum;
	}

	protected internal uint GetPrecision() => this.precision;

	protected void SetPrecision(uint precision) {
		this.precision = precision;
	}

	public SweepSettings Query() => this.unit;

	public void SetUnit(SweepSettings unit) {
		this.unit = unit;
	}

	public T GetValue() => this.value;
	public UnitsNet.Duration ToDuration() => (UnitsNet.Duration) (object) this.GetValue();

	/// <summary>
	/// Takes the value of another setting, and its sweep too when both are sweeps (CopyFrom).
	/// </summary>
	public void SetValue(BoundedValue<T> source) {
		this.SetValue(source.GetValue());
		(this as SweepParameter<T>)?.CopySweep(source);
	}

	public void SetValue(T newValue) {
		if (this.LockSource?.IsLocked() ?? false) {
			throw new InvalidOperationException(StringResolver.GetString(-1079744780));
		}

		if (this.LockSource != null) {
			// CompareTo returns an integer, so exceeding the tolerance means a positive result:
			// with range 0..10 the value 11 throws, while 0 and 10 pass.
			if ((decimal) this.GetMinimum().CompareTo(newValue) > Tolerance || (decimal) newValue.CompareTo(this.GetMaximum()) > Tolerance) {
				throw new ArgumentException(string.Format(StringResolver.GetString(-1079744854), typeof(T), this.GetMinimum(), this.GetMaximum()));
			}
		}

		this.value = newValue;
	}

	public Type ResultType() => typeof(T);

	/// <summary>
	/// Assigns the value field directly, so a copy skips the lock and range checks; LockSource,
	/// ReadValue and WriteValue are not copied and must be set before ReadFrom or WriteTo.
	/// </summary>
	public virtual void CopyFrom(BoundedValue<T> source) {
		this.SetUnit(source.Query());
		this.value = source.value;
		this.SetMaximum(source.GetMaximum());
		this.SetMinimum(source.GetMinimum());
		this.SetPrecision(source.GetPrecision());
	}

	public virtual void WriteNamedValue(string name, BinaryWriter writer) {
		writer.Write(name + StringResolver.GetString(-1079745010));
		writer.Write(this.GetValue().ToString());
	}

	/// <summary>
	/// Bounds are stored before clamping so SetValue checks against the new range: value 15 with
	/// range 0..10 becomes 10. Clamping goes through SetValue, so it throws while locked.
	/// </summary>
	public virtual void SetRange(T minimum, T maximum) {
		this.SetMinimum(minimum);
		this.SetMaximum(maximum);

		if (this.GetValue().CompareTo(this.GetMinimum()) < 0) {
			this.SetValue(minimum);
		}

		if (this.GetValue().CompareTo(this.GetMaximum()) > 0) {
			this.SetValue(maximum);
		}
	}

	public void SetLockSource(IDeviceCapabilities lockSource) {
		this.LockSource = lockSource;
	}

	public virtual void ReadFrom(BinaryReader reader) {
		if (reader == null) {
			throw new ArgumentNullException(StringResolver.GetString(-1079745023), StringResolver.GetString(-1079746376));
		}

		// Reads straight into the field, bypassing the lock and range checks.
		this.value = this.ReadValue(reader);
	}

	public virtual void WriteTo(BinaryWriter writer) {
		if (writer == null) {
			throw new ArgumentNullException(StringResolver.GetString(-1079745002), StringResolver.GetString(-1079746449));
		}

		this.WriteValue(writer, this.value);
	}

	/// <summary>
	/// Blank text returns true and leaves the value unchanged; exceptions thrown by SetValue are
	/// not caught here.
	/// </summary>
	public virtual bool TryParseText(string text) {
		if (string.IsNullOrWhiteSpace(text)) {
			return true;
		}

		if (!this.TryParseValue(text, out T parsed)) {
			return false;
		}

		this.SetValue(parsed);
		return true;
	}

	protected bool TryParseValue(string text, out T result) {
		try {
			// A quantity value is parsed against the current value's QuantityInfo; other types,
			// including a null current value, go through Convert.ChangeType. Any exception is
			// logged and reported as false.
			if (this.GetValue() is UnitsNet.IQuantity) {
				if (!UnitHelpers.TryParseQuantity(((UnitsNet.IQuantity) this.GetValue()).QuantityInfo, text, out UnitsNet.IQuantity quantity)) {
					result = default(T);
					return false;
				}
				result = (T) (object) quantity;
			} else {
				result = (T) Convert.ChangeType(text, typeof(T));
			}

			return true;
		} catch (Exception e) {
			result = default(T);
			Logger.IgnoreException(e);
			return false;
		}
	}

	public override string ToString() {
		return UnitHelpers.FormatQuantity((object) this.value);
	}
}
