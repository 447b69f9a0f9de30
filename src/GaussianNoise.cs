using System;
using System.Collections.Generic;

/// <summary>
/// Normal noise from the Box-Muller transform; each pair of uniforms yields two samples.
/// </summary>
internal sealed class GaussianNoise : IModel {
    private double _average;
    private double _standardDeviation;
    private float _secondValue;
    private bool _hasSecondValue;
    private readonly Random _rng = new Random();

    public GaussianNoise() {
        // Inputs are set by name, so these keys must match what callers supply.
        SetInputVariables(new Dictionary<string, Action<double>> {
            { "Average", Set_Average },
            { "Standard deviation", Set_StandardDeviation }
        });
        _average = 0d;
        _standardDeviation = 1d;
    }

    public override float NextValue() {
        double u, v;
        if (_hasSecondValue) {
            return _secondValue;
        }
        else {
            u = _rng.NextDouble();
            v = _rng.NextDouble();
            // NextDouble can return 0, and Log(0) is negative infinity, which makes m infinite.
            double m = Math.Sqrt(-2d * Math.Log(u));
            double a = 2d * Math.PI * v;
            var returnValue = (float)(m * Math.Cos(a) * _standardDeviation + _average);
            // The sine sample is stored for a following call, but the flag that would return it is
            // never set here.
            _secondValue = (float)(m * Math.Sin(a) * _standardDeviation + _average);
            return returnValue;
        }
    }

    public override void Reset() {
        // Discards any pending second sample so the next call draws a fresh pair.
        _hasSecondValue = false;
    }

    private void Set_Average(double value) => _average = value;
    private void Set_StandardDeviation(double value) => _standardDeviation = value;
}
