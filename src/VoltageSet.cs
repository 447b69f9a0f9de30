using System.Collections.Generic;
using UnitsNet;

/// <summary>
/// Holds five electric potential values.
/// </summary>
internal sealed class VoltageSet
{
    /// <summary>
    /// Each reading is a UnitsNet quantity that keeps the unit it was set in. Readings can be held
    /// in different units, so convert them to one unit before comparing raw numbers.
    /// </summary>
    private ElectricPotential _potential1;
    private ElectricPotential _potential2;
    private ElectricPotential _potential3;
    private ElectricPotential _potential4;
    private ElectricPotential _potential5;
    private readonly Dictionary<string, double> _values;

    public ElectricPotential GetPotential1()
    {
        return _potential1;
    }

    public void SetPotential1(ElectricPotential value)
    {
        _potential1 = value;
    }

    public ElectricPotential GetPotential2()
    {
        return _potential2;
    }

    public void SetPotential2(ElectricPotential value)
    {
        _potential2 = value;
    }

    public ElectricPotential GetPotential3()
    {
        return _potential3;
    }

    public void SetPotential3(ElectricPotential value)
    {
        _potential3 = value;
    }

    public ElectricPotential GetPotential4()
    {
        return _potential4;
    }

    public void SetPotential4(ElectricPotential value)
    {
        _potential4 = value;
    }

    public ElectricPotential GetPotential5()
    {
        return _potential5;
    }

    public void SetPotential5(ElectricPotential value)
    {
        _potential5 = value;
    }
}
