/*
 * Converts boxed values to int and eases between two ints by a fractional amount through Easing.
 */
using System;

internal sealed class IntegerConverter : IObjectConverter {
    public Type GetTargetType() => typeof(int);

    public object Convert(object value) => (int)value;

    public object ConvertWith(object from, object to, double amount) {
        return Easing.Interpolate((int)from, (int)to, amount);
    }
}
